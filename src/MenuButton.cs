using UnityEngine;
using System.Collections;
using System;

[AddComponentMenu("Solitaire/Button")]
public class MenuButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate (MenuButton source);
	/// <summary>
	/// Holds the button pressed with lockAllOtherButtons; while set, every other button ignores
	/// input. Only the holder clears it, in Update once its own press has ended, and any button's
	/// Start resets it.
	/// </summary>
	private static GameObject GlobalLock = null;

	public string ____________MAIN_PROPERTIES______________________i;
	public bool targetFastResponse = false;			// false = respond to button up, true = respond to button down
	public bool launchAtRelease = false;		// true = wait for release, then launch target actions
	public bool lockAllOtherButtons = false;		// true = wait until the button is released
	public bool disabled = false;				// true = disable button and stuff
	public Control.SWIPES swipe_activate = Control.SWIPES.NONE;
	public bool blockWhenSwipe = false;
	public Camera viewCamera;

	public string	targetFunction				= string.Empty;
	public string	targetParameter				= string.Empty;

	public string ____________MATERIAL_______________________________i;
	public Transform buttonModel = null;		// Visible model to change material on (may be a null reference, depending
	public Material matNormal = null;			// Material to activate this button
	public Material matPush = null;				// Material when button pushed (may be right behind another)
	public Material matDisabled = null;			// Material for disable stuff.

	[Serializable]
	public class MaterialChanger {
		public GameObject model;
		public Material matNormal, matPush, matDisabled;
	};

	public MaterialChanger[] matChanger;	// multiple change material system (overbuilded future feature)
	public bool materialToggle = false;	// material is tipical only for 2 state (toggle pushing button)
	private int MATERIAL_NORMAL=0, MATERIAL_PUSH=1, MATERIAL_DISABLED=2;
	private Material material;				// Current material of the visible button (shortcut)
	private bool prev_disabled = false;
	private bool matToggle;

	public string ____________PARTICLE_EFFECT______________________i;
	public GameObject particle;
	public GameObject position;
	public bool linkToObject = false;

	public string ____________SINGLE_ANIMATION______________________i;
	public AudioClip buttonPushSound;
	public AnimationClip clipPush;

	public string ____________MULTI_ANIMATION_____________________i;

	[Serializable]
	public class selfAnimationStarter {
		public AnimationClip anim;
		public AudioClip sound;
	};

	[Serializable]
	public class AnimationStarter {
		public GameObject model;
		public selfAnimationStarter[] anims;
		public bool PlayRandom;
		public int PlayPos;
		public bool blockWhenPlay;
		[HideInInspector] public AnimationClip prevanim;	// for crossfade
	};

	public AnimationStarter[] multiAnim;		// if active, uses multi animation instead of single one
	public AnimationStarter[] idleAnim;
	public float crossFadeTime;

	private bool buttonDown = false;	// the button is now pushed (animation in process)
	/// <summary>
	/// Seconds left before a press ends; once negative with buttonDown set, Update restores the
	/// material and sends a deferred message.
	/// </summary>
	private float playtimer = 0;		// timer for remove overbutton or postbutton animation (synch)
	/// <summary>
	/// While positive, Update only counts both timers down and skips everything else, including
	/// lock release and deferred messages.
	/// </summary>
	private float blocktimer = 0;
	private int animpos = 0;
	private GameObject arrow = null;

	public string ____________TOGGLE_AND_RADIO________________________i;
	public MenuButton[] ArrowFriends;
	public ToggleMode ArrowTogglemode = ToggleMode.NoToggle;
	public enum ToggleMode {NoToggle, SingleToggle, RadioToggle};
	public string PreferenceValue = string.Empty;
	public bool FlippedToggleMode = false;
	/// <summary>
	/// Re-read from the stored preference every Update; Toggle writes only the preference, so this
	/// follows on the next Update.
	/// </summary>
	[HideInInspector] public bool toggled = false;
	public void SetBlocktimer(float bt) {blocktimer = bt;}

	public string ____________CODE_SETTINGS_____________________________i;
	public GameObject targetObject	= null;

// LIST OF ON AND OFF TRANSFORMS
	public string ____________ENABLE_DISABLE__________________________i;
	public Transform[] SwitchOnList = null;
	public Transform[] SwitchOffList = null;
	private bool releaseholder = false;
	public bool switchoff = false;

	/// <summary>
	/// A press still pending when the object was disabled is dropped here, with its deferred
	/// message, since Update never ran to end it.
	/// </summary>
	void OnEnable()
	{
		buttonDown = false;								// Reset the button state
	}

	// Set material channel, arg - index of material of this object
	void ChangeMaterial(int state)
	{
		// Only 0, 1 and 2 do anything. The main model keeps its material when the chosen one is
		// null; matChanger entries are set as given and each needs a model with a renderer.
		Material mat = null;
		if (state == MATERIAL_NORMAL) mat = matNormal;
		if (state == MATERIAL_PUSH) mat = matPush;
		if (state == MATERIAL_DISABLED) mat = matDisabled;

		// CHANGE NORMAL MATERIAL STYLE
		if (mat != null)
		{
			if (buttonModel == null)						// no visible model: just remember the material
				material = mat;
			else buttonModel.renderer.material = mat;
		}

		// CHANGE ADDITIONAL OTHER OBJECTS MATERIALS
		if (matChanger != null) {
			for (int i=0; i<matChanger.Length; i++) {
				if (state == MATERIAL_NORMAL) matChanger[i].model.renderer.material = matChanger[i].matNormal;
				if (state == MATERIAL_PUSH) matChanger[i].model.renderer.material = matChanger[i].matPush;
				if (state == MATERIAL_DISABLED) matChanger[i].model.renderer.material = matChanger[i].matDisabled;
			}
		}
	}

	void Start (){
		bool	addSourceForSounds = true;	// temporary true to add audio source force, use false to test behaviour

		GlobalLock = null;

		if (viewCamera == null){
			viewCamera = Camera.main;
		}

		// A BoxCollider added at runtime fits the renderer bounds; only its depth is then fixed at
		// 0.2.
		if (collider == null) {							// If there's no collider, add one matching the object bounds
			BoxCollider box = gameObject.AddComponent <BoxCollider>();
			Vector3 size = box.size;
			size.z = 0.2f;
			box.size = size;
		}

		// SOUND INITIALIZATION
		bool unsetDefaultSource = buttonPushSound != null && audio == null;

		// Need sound component only in buttons with sound effects.
		if (multiAnim.Length > 0) {						// Have sound effects for future multi animation?...
			foreach(AnimationStarter asItem in multiAnim) {
				foreach(selfAnimationStarter cur_asItem in asItem.anims)
					if (cur_asItem.sound != null) unsetDefaultSource |= addSourceForSounds;
			}
		}
			
		if (unsetDefaultSource) {
			AudioSource current_audio = gameObject.AddComponent<AudioSource>();
			current_audio.playOnAwake = false;
		}

		// MATERIAL INITIALIZATION
		ChangeMaterial(MATERIAL_NORMAL);

		playtimer = -1;									// Stop the push animation
		// PreferenceValue must be a PlayerPrefsM key, or reads log an error and give 0. Writing
		// the read value back stores it as 0 or 1.
		if (ArrowTogglemode != ToggleMode.NoToggle) Toggle (PlayerPrefsM.GetInt(PreferenceValue, 0) > 0);
		SetSwitchOff(transform, switchoff);
	}

	void PlaySound(AudioClip source) {
		if (audio && source && PlayerPrefsM.sound > 0)
			audio.PlayOneShot(source);				// Low-overhead sound
	}

	public void buttakt() {
		ChangeMaterial(MATERIAL_PUSH);				// Show the button push material for this button
	}

	public void buttinakt() {
		ChangeMaterial(MATERIAL_NORMAL);			// Show the button normal material for this button
	}

	public void Toggle(bool val) {
		if (PreferenceValue != null && PreferenceValue.Length > 0)
			PlayerPrefsM.SetInt(PreferenceValue, val?1:0);
	}

	/// <summary>
	/// Recurses over the whole subtree; switchoff stops a button reacting to touch, but Push still
	/// works.
	/// </summary>
	public void SetSwitchOff(Transform root, bool swoff) {
		MenuButton mb = root.GetComponent<MenuButton>();
		if (mb != null) mb.switchoff = swoff;
		for (int i=0; i<root.childCount; i++)
			SetSwitchOff(root.GetChild(i), swoff);
	}


	// DETECT A BUTTON (and other actions) PRESSING
	private IEnumerator coHandleButtonPress (int fingerId) {	// Manage push animation, sound, and action
		buttonDown = true;							// Set button state

		// Set objects which not accessible in fingers concurce (mechcontrol hand part) to unactive
		foreach(Transform ws_item in SwitchOffList)
			SetSwitchOff(ws_item, true);

		// Runs after SwitchOffList, so a transform in both lists ends switched on.
		foreach(Transform ws_item in SwitchOnList)
			SetSwitchOff(ws_item, false);

		// Special switch for locking button 
		if (lockAllOtherButtons)
			GlobalLock = gameObject;

		// Sound effects only work in single animations, thus
		// we may do a sound instead of animation cycling effect
		if (multiAnim.Length <= 0)
			PlaySound(buttonPushSound);

		// Flips per press and Update never restores it, so push and normal materials alternate
		// between presses.
		if (materialToggle) {
			matToggle = !matToggle;
			ChangeMaterial (matToggle ? MATERIAL_PUSH : MATERIAL_NORMAL);
		} else ChangeMaterial(MATERIAL_PUSH);

		if (ArrowTogglemode == ToggleMode.SingleToggle) Toggle (!toggled);

		// ArrowFriends must not include this button, or its own selection is switched back off.
		if (ArrowTogglemode == ToggleMode.RadioToggle){
			Toggle (true);																// Switch on my selection
			if (ArrowFriends != null)
				foreach(MenuButton ArrowFriend in ArrowFriends)
					ArrowFriend.Toggle(false);
		}																				// Switch off every friend
		
		// If the button responds immediately, send message now
		if (targetFastResponse && targetObject)
			targetObject.SendMessage(targetFunction, targetParameter);

		// Make the button visibly respond in any event
		if (multiAnim.Length > 0) {						// Multipart animation button?...
			for (int i=0; i<multiAnim.Length; i++) {
				AnimationStarter asItem = multiAnim[i];

				// Without PlayRandom, PlayPos cycles: with 3 clips and PlayPos 2, clip 2 plays and
				// PlayPos becomes 0.
				if (asItem.PlayRandom) asItem.PlayPos = UnityEngine.Random.Range(0, asItem.anims.Length);
				AnimationClip anim = asItem.anims[asItem.PlayPos].anim;

				if (crossFadeTime > 0 && asItem.prevanim != anim) asItem.model.animation.CrossFade(anim.name, crossFadeTime);
				else asItem.model.animation.Play(anim.name);

				// Among press animations only the first entry can extend the hold, never shorten
				// it. Otherwise playtimer stays as it was, normally already negative, so the press
				// ends on the next Update.
				if (i==0 && asItem.blockWhenPlay) {
					if (playtimer < anim.length) playtimer = anim.length;	// additional block for press button sound play (for drawcard_BUTTON)
				}		 

				PlaySound(asItem.anims[asItem.PlayPos].sound);	// Play sound
				asItem.PlayPos = (asItem.PlayPos+1)%asItem.anims.Length;	// Clamped skip to next (choosed or random)

				MenuButton subButton = (MenuButton)asItem.model.GetComponent("MenuButton");	// Lock sub buttons, if no - allow multitouch
				if (subButton && asItem.blockWhenPlay)
					subButton.SetBlocktimer(anim.length);

				asItem.prevanim = anim;
			}
		} else if (animation && clipPush != null) {		// No multipart animation - use single additional animation
			animation.Rewind(clipPush.name);
			animation.Play(clipPush.name);
			playtimer = clipPush.length;
		} else playtimer = 0.5f;

		if (particle) {
			if (position) {								
				GameObject instParticle = (GameObject)Instantiate(particle, position.transform.position, position.transform.rotation);
				if (linkToObject && instParticle != null)
					instParticle.transform.parent = position.transform;
			} else {
				GameObject instParticle = (GameObject)Instantiate(particle, transform.position, transform.rotation);
				if (linkToObject && instParticle != null)
					instParticle.transform.parent = transform;
			}
		}
		yield return 0;
	}

	/// <summary>
	/// Checks t's direct children first, then each child's subtree in order, returning the first
	/// match.
	/// </summary>
	private Transform SearchArrow(Transform t) {
		Transform res =  t.FindChild("arrow");
		if (res!=null) return res;
		for (int i=0; i<t.childCount; i++) {
			res = SearchArrow(t.GetChild(i));
			if (res!=null) return res;
		}
		return null;
	}




	// BUTTON PRESSED (NOT FROM TOUCHING SENSOR SCREEN, EXTERNAL CALL, LIKE FORCE BishHit())
	public void Push() {
		// Skips the disabled, switchoff, lock and buttonDown checks Update makes; StartCoroutine
		// needs an active object.
		if(this.gameObject.activeInHierarchy) StartCoroutine (coHandleButtonPress (-1));
	}

	public void RewindAnimations () {
		// Play, zero time, Sample, Stop poses the model at its first frame and leaves it stopped.
		if (animation && animation.clip != null) {
			animation.Play();
			animation[animation.clip.name].time = 0;
			animation.Sample();
			animation.Stop();
		}

		if (multiAnim.Length > 0) {
			for (int i=0; i<multiAnim.Length; i++) {
				AnimationStarter asItem = multiAnim[i];
				for (int j=0; j<asItem.anims.Length; j++) {
					asItem.model.animation.Play(asItem.anims[j].anim.name);
					asItem.model.animation[asItem.anims[j].anim.name].time = 0;
					asItem.model.animation.Sample();
					asItem.model.animation.Stop(asItem.anims[j].anim.name);
				}
			}
		}
	}

	void Update () {
		if (UnityAd.instance != null && UnityAd.instance.isShowing())
			return;
	
		if (idleAnim != null && idleAnim.Length > 0) {
			for (int i=0; i<idleAnim.Length; i++) {
				AnimationStarter asItem = idleAnim[i];
				// An idle clip starts whenever the model's animation stops, so a press animation
				// on the same model holds idle off until it ends.
				if (!asItem.model.animation.isPlaying) {
					if (asItem.PlayRandom) asItem.PlayPos = UnityEngine.Random.Range(0, asItem.anims.Length);
					AnimationClip anim = asItem.anims[asItem.PlayPos].anim;
	
					if (crossFadeTime > 0 && asItem.prevanim != anim) asItem.model.animation.CrossFade(anim.name, crossFadeTime);
					else asItem.model.animation.Play (anim.name);
	
					asItem.model.animation[anim.name].speed = 1;
					if (i==0 && asItem.blockWhenPlay) playtimer = anim.length;
	
					PlaySound(asItem.anims[asItem.PlayPos].sound);	// Play sound
					asItem.PlayPos = (asItem.PlayPos+1)%asItem.anims.Length;	// Clamped skip to next (choosed or random)
	
					MenuButton subButton = (MenuButton)asItem.model.GetComponent("MenuButton");	// Lock sub buttons, if no - allow multitouch
					if (subButton && asItem.blockWhenPlay)
						subButton.SetBlocktimer(anim.length);
	
					asItem.prevanim = anim;
				}
			}
		}

		if (blocktimer > 0) {							// During idle time on the button
			blocktimer -= Time.deltaTime;
			playtimer -= Time.deltaTime;
			return;
		}

		if (GlobalLock == gameObject && !buttonDown)
			GlobalLock = null;

		// Arrow is shown when toggled differs from FlippedToggleMode: toggled true and flipped
		// true hides it. A missing arrow is searched for and logged every frame.
		if (ArrowTogglemode != ToggleMode.NoToggle) {
			if (PreferenceValue != null && PreferenceValue.Length > 0)
				toggled = PlayerPrefsM.GetInt(PreferenceValue, 0) > 0;
			if (arrow == null) {
				Transform arrowTransform = SearchArrow(transform);
				if (arrowTransform != null) arrow = arrowTransform.gameObject;
				if(arrow == null)Debug.LogError("HAVE NO ARROW FOR THIS OBJECT: " + transform.name);
			} else arrow.SetActive(toggled ^ FlippedToggleMode);
		}

		if (buttonDown && playtimer < 0) {				// If it's time to deactivate the button
			buttonDown = false;
			if (!materialToggle) ChangeMaterial (MATERIAL_NORMAL);		// Restore the normal material

			// Respond to a button-press if the response is deferred until the push animation concludes
			if (!targetFastResponse && targetObject)
				targetObject.SendMessage(targetFunction, targetParameter);
		} else playtimer -= Time.deltaTime;

		// Checked after the release step, so a press already in progress still completes while
		// disabled; no new input is taken.
		if (disabled) {									// Add disable button locker after this code..
			if (prev_disabled!=disabled) {
				ChangeMaterial(MATERIAL_DISABLED);
				prev_disabled = disabled;
			}
			return;
		} else if (prev_disabled!=disabled) {
			ChangeMaterial(MATERIAL_NORMAL);
			prev_disabled = disabled;
		}

		// sync hand press position change
		if (releaseholder) ChangeMaterial(MATERIAL_PUSH);
		
		if (buttonDown) return;							// Can't respond to touches while the button is active
		if (ArrowTogglemode == ToggleMode.RadioToggle && toggled) return;	// Radio group can autoswitch only one after other
		if (switchoff) return;
		if (GlobalLock != null) return;

		// SWIPE REACTION via touch release in screen
		if (Control.touch_rel && swipe_activate != Control.SWIPES.NONE && Control.swipe == swipe_activate) {
			// A matching swipe on release fires before the collider test and needs no touch on
			// this button.
			StartCoroutine (coHandleButtonPress (-1));
			releaseholder = false;
			return;
		} 

		// BLOCKWHENSWIPE AND MAKE SOMETHING ELSE
		if (blockWhenSwipe && Control.swipe != Control.SWIPES.NONE) {
			releaseholder = false;
			return;
		}

		// COLLIDER-AREA TOUCHING
		if (releaseholder) {
			// Press arms, release over this button fires; sliding off cancels and restores the
			// normal material.
			if (Control.touching == this.gameObject) {
				if (Control.touch_rel) {
					StartCoroutine (coHandleButtonPress (-1));
					releaseholder = false;
				}
			} else {
				releaseholder = false;
				ChangeMaterial(MATERIAL_NORMAL);
			}
		} else if (Control.touch_press && Control.touching == this.gameObject) {
			if (launchAtRelease) releaseholder = true;
			else StartCoroutine (coHandleButtonPress (-1));
		}
	}
};
