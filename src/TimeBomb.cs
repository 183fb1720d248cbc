/*
 * Counts a possibly randomized delay down each frame, then spawns each explosion prefab at the
 * object's position and rotation and destroys the object.
 */
using UnityEngine;

[AddComponentMenu("Solitaire/TimeBomb")]
public class TimeBomb : MonoBehaviour {

	public float time;
	public float timeRandomRange;
	public GameObject[] explosions;

	float timer;

	void Start () {
		timer = time;
		if (timeRandomRange > 0) {
			// With time 5 and range 1, the delay lands between 4 and 6 seconds.
			timer += Random.Range(-timeRandomRange, timeRandomRange);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		timer -= Time.deltaTime;
		if (timer <= 0) {
			if (explosions != null) {
				for (int i = 0; i < explosions.Length; i++) {
					Instantiate(explosions[i], transform.position, transform.rotation);
				}
			}

			Destroy(gameObject);	
		}

	}
}
