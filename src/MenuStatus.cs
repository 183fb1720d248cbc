/*
 * Writes the current hint and undo counts into their text meshes, only on frames when a count has
 * changed.
 */
using UnityEngine;

public class MenuStatus : MonoBehaviour {
	public TextMesh[] txt_hint;
	public TextMesh[] txt_undo;
	
	/// <summary>
	/// Starting at -1 makes the first frame write the texts, unless the count is itself -1.
	/// </summary>
	int prev_hint = -1;
	int prev_undo = -1;
	void Update ()
    {
        if (prev_hint!=PlayerPrefsM.hint) {
            prev_hint = PlayerPrefsM.hint;	
		
            for(int i =0;i<txt_hint.Length;++i) {
                txt_hint[i].text = ""+PlayerPrefsM.hint;
            }
        }

        if (prev_undo!=PlayerPrefsM.undo) {
            prev_undo = PlayerPrefsM.undo;	
		
            for(int i =0;i<txt_undo.Length;++i) {
                txt_undo[i].text = ""+PlayerPrefsM.undo;
            }
        }
    }
}
