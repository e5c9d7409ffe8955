/*
 * Drives the title screen. On wake it forces landscape-left orientation and turns off screen
 * sleep; on start it seeds the "TCVR", "Manomotion" and "CardBoard" PlayerPrefs keys with matching
 * status sprites. Each frame it watches the logo Animator and fires DLComplete once the
 * "AssetCheck" state nearly ends. Button handlers skip logo stages, pause the logo animation while
 * settings are open, toggle the two settings between 0 and 1 with their sprites, and play sound
 * effects by index. srcImg[0] marks a setting stored as 1 and srcImg[1] one stored as 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Title Canvas Objects and Settings
/// </summary>
public class ProtoTitle : MonoBehaviour {

	// Logo
	[SerializeField] [Header ("Canvas:Logo")]
	private Animator animLogo;  // Logo Animation
	/// <summary>
	/// Read from Animator layer 1 while isComplete is set and from layer 0 once DLComplete clears
	/// it.
	/// </summary>
	private AnimatorStateInfo stateLogo;  // Logo Animation State
	[SerializeField]
	private Button btnLogoSkip; // Logo Skip Panel


	// Setting
	[SerializeField] [Header ("Canvas:Setting")]
	private GameObject objSetting;        // Settings Panel(Parent)
	[SerializeField]
	private Text txtManomotion;           // Settings Text
	[SerializeField]
	private Text txtCardBoard;            // Settings Text
	[SerializeField]
	private Image imgCardBoard;           // Settings Status Image
	[SerializeField]
	private Image imgManomotion;          // Settings Status Image
	[SerializeField]
	private Sprite[] srcImg;              // Settings Images


	// Audio
	[SerializeField][Header("Audio")]
	private AudioSource AdS;              // Audio Component
	[SerializeField]
	private AudioClip[] clips;            // Audio Clips

	/*
	 ##############################
				システム
	 ##############################
	*/


	// Download Complete Flag
	private bool isComplete;

	// Load Flag
	private bool canLoad;


	/*
	 ##############################
			Initializers
	 ##############################
	*/


	private void Awake() {
		// Aspect ratio setting
		switch (Screen.orientation) {
			// Landscape
			case ScreenOrientation.Portrait:
				// All four cases end at LandscapeLeft; any other orientation value is left as it
				// is.
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;

			// Landscape
			case ScreenOrientation.PortraitUpsideDown:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;

			// Landscape
			case ScreenOrientation.LandscapeLeft:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;

			// Landscape
			case ScreenOrientation.LandscapeRight:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;


		}
		//自動的にスリープ状態にならないようにする
		if (Screen.sleepTimeout != SleepTimeout.NeverSleep){
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}


	private void Start() {
		// PlayerPrefabs initialization
		if (!PlayerPrefs.HasKey ("TCVR") || 2 != PlayerPrefs.GetInt ("TCVR")) {
			// Rewritten to 2 whenever the key is missing or holds any other value.
			PlayerPrefs.SetInt ("TCVR", 2);
		}

		if (!PlayerPrefs.HasKey ("Manomotion")) {
			// A missing key defaults Manomotion to off (0) and CardBoard below to on (1), each
			// with the sprite for that value.
			PlayerPrefs.SetInt ("Manomotion", 0);
			imgManomotion.sprite = srcImg[1];
		} else if (PlayerPrefs.GetInt ("Manomotion") == 1) {
			imgManomotion.sprite = srcImg[0];
		} else {
			imgManomotion.sprite = srcImg[1];
		}

		if (!PlayerPrefs.HasKey ("CardBoard")) {
			PlayerPrefs.SetInt ("CardBoard", 1);
			imgCardBoard.sprite = srcImg[0];
		} else if (1 == PlayerPrefs.GetInt ("CardBoard")) {
			imgCardBoard.sprite = srcImg[0];
		} else {
			imgCardBoard.sprite = srcImg[1];
		}

		// Flag Initialization
		isComplete = true;
		canLoad = true;
	}

	// Update is called once per frame
	void Update () {
		// Current Animation State
		if (isComplete) {
			stateLogo = animLogo.GetCurrentAnimatorStateInfo (1);
		} else {
			stateLogo = animLogo.GetCurrentAnimatorStateInfo (0);
		}


		// Attention is Complete
		if (stateLogo.IsName ("AssetCheck") && stateLogo.normalizedTime > 0.95f) {
			// This runs on every frame the state is past 95%, but isComplete lets the trigger fire
			// only on the first.
			DLComplete ();
		}

		// Prepare loading
		if (stateLogo.IsName ("LoadScene") && stateLogo.normalizedTime > 0.9f && canLoad) {
			canLoad = false;
		}
	}
	
	// Skip Scene
	public void Skip () {
		// Only layer 0 is checked; a state other than these three sets no trigger.
		if (animLogo.GetCurrentAnimatorStateInfo (0).IsName ("Velmeren")) {
			animLogo.SetTrigger ("Logo1");
		} else if (animLogo.GetCurrentAnimatorStateInfo (0).IsName ("OneRoomTitle")) {
			animLogo.SetTrigger ("Logo2");
		} else if (animLogo.GetCurrentAnimatorStateInfo (0).IsName ("Attention")) {
			animLogo.SetTrigger ("Attention");
		}
	}

	// Download Complete
	public void DLComplete () {
		if (isComplete) {
			animLogo.SetTrigger ("DLComplete");
			isComplete = false;
		}
	}

	// Open Setting
	public void OpenSetting () {
		objSetting.SetActive (true);
		// Speed 0 freezes the logo so its states cannot advance while settings are open;
		// CloseSetting restores speed 1.
		animLogo.speed = 0;
	}

	// Close Setting
	public void CloseSetting () {
		animLogo.speed = 1;
		objSetting.SetActive (false);
	}

	// Switch Manomotion
	public void SetManomotion () {
		// Any stored value other than 1, including a missing key read as 0, switches the setting
		// on.
		if (PlayerPrefs.GetInt ("Manomotion") == 1) {
			PlayerPrefs.SetInt ("Manomotion", 0);
			imgManomotion.sprite = srcImg[1];
		} else {
			PlayerPrefs.SetInt ("Manomotion", 1);
			imgManomotion.sprite = srcImg[0];
		}
	}

	// Switch CardBoard
	public void SetCardBoard () {
		if (PlayerPrefs.GetInt ("CardBoard") == 1) {
			PlayerPrefs.SetInt ("CardBoard", 0);
			imgCardBoard.sprite = srcImg[1];
		} else {
			PlayerPrefs.SetInt ("CardBoard", 1);
			imgCardBoard.sprite = srcImg[0];
		}
	}

	// Play SE by number
	public void PlaySe (int num) {
		// An index outside clips is logged, not thrown; with three clips, num 3 logs an error and
		// plays nothing.
		if(0 <= num && num < clips.Length){
			AdS.clip = clips [num];
			AdS.Play ();
		} else {
			Debug.LogError ("Out Of Range (clips)");
		}
	}
}
