/*
 * Provides a lazily built, persistent singleton that fades a full-screen overlay, swaps scenes
 * behind it and fades looping background music. The Instance getter builds the manager object with
 * its AudioSource, a depth-only camera that draws only the "Fade" layer, and a camera-space canvas
 * holding a stretched black Image. Every fade and volume change runs through ContinuationAction,
 * which feeds a 0-to-1 rate to a lambda each frame and then runs a callback. Scene loads run
 * through WaitAction, which holds activation until progress reaches 0.9. The static isFade flag is
 * set by the fade-out and load entry points and cleared by Awake, FadeIn, EndPrefabFade and
 * FadeInLoadedScene, so a new transition is ignored while one is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// シーン遷移用のクラス
/// </summary>
public class ScreenFadeManager : MonoBehaviour {
	/// <summary>
	/// Set true as soon as either AudioPlay starts, and false only when AudioStop's fade-out
	/// finishes.
	/// </summary>
	public static bool isPlaying = false;

	/// <summary>
	/// フェード演出に使用するカメラの有効状態
	/// </summary>
	private static bool isScreenCamera = false;

	/// <summary>
	/// シーンの遷移中かどうか(フェード演出中かどうか)
	/// </summary>
	public static bool isFade = false;
	/// <summary>
	/// 遷移先のシーン名(配列としてシーン名を確保しているが必要括変更可)
	/// </summary>
	public static string[] nextSceneName = new string[2];

	/// <summary>
	/// 現在のシーン名(配列としてシーン名を確保しているが必要括変更可)
	/// </summary>
	public static string[] currentSceneName = new string[2];

	public static int modeNum = 0;

	/// <summary>
	/// Assigned only inside Instance, which also creates the shared statics FadeCanvas,
	/// AudioManager and fadeColor; the fade methods dereference those, so Instance must have run
	/// first.
	/// </summary>
	private static ScreenFadeManager fadeManager = null;
	/// <summary>
	/// シーン遷移用の演出を格納するシーン
	/// </summary>
	private static GameObject FadeCanvas = null;
	private static AudioSource AudioManager = null;

	private static Image fadeColor = null;
	/// <summary>
	/// Per-instance handle for the panel that Loading creates and destroys.
	/// </summary>
	private GameObject LoadingPanel = null;

	//常にスクリーンに表示しておくレイヤー
	private const string layer = "Fade";

	public GameObject ItemSet;
	private GameObject CharactorSet;
	/// <summary>
	/// Holds the last fade-out coroutine so that AudioPlay can end it before it stops the new
	/// music.
	/// </summary>
	private Coroutine audioStopRoutine = null;


	public ScreenFadeManager() {
	}

	/// <summary>
	/// シーン遷移用のSingletonシーンを作成するプロパティ
	/// </summary>
	public static ScreenFadeManager Instance {
		get {
			//サグルトンインスタンスが無い場合
			if (fadeManager == null) {

				//サグルトン空オブジェクト
				GameObject screenFadeManagerObj = new GameObject("ScreenFadeManager");
				// AddComponent runs Awake at once on this active object, which resets isFade to
				// false.
				fadeManager = screenFadeManagerObj.AddComponent<ScreenFadeManager>();
				screenFadeManagerObj.AddComponent <AudioSource>();
				screenFadeManagerObj.GetComponent<AudioSource> ().playOnAwake = false;
				screenFadeManagerObj.GetComponent<AudioSource> ().loop = true;
				// Starting at volume 0 lets AudioPlay's 1.5-second ramp bring the music in from
				// silence.
				screenFadeManagerObj.GetComponent<AudioSource> ().volume = 0;
				AudioManager = screenFadeManagerObj.GetComponent<AudioSource> ();

				Debug.Log("Create Singleton Instance.");

				//フェード演出用のキャンバスを生成
				GameObject fadeCanvas = new GameObject("FadeCanvas");

				//フェードの演出を常に表示するレイヤーを適用
				fadeCanvas.layer = LayerMask.NameToLayer(layer);
				//キャンバスの関連のコンポーネント追加
				fadeCanvas.AddComponent<Canvas>();
				// The canvas, image and camera mask all use the "Fade" layer, so only the fade
				// camera draws the overlay.
				fadeCanvas.AddComponent<CanvasScaler>();
				fadeCanvas.AddComponent<CanvasGroup>();

				//常に常に全体で表示させるカメラを作る
				GameObject fadeCamera = new GameObject("FadeCamera");
				fadeCamera.transform.SetParent(screenFadeManagerObj.transform);
				fadeCamera.AddComponent<Camera>();
				//深度のみをクリアして下のカメラの描画に重ねる
				fadeCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
				//極力細かく設定するために設定
				fadeCamera.GetComponent<Camera>().nearClipPlane = 0.3f;
				//表示するカメラのレイヤーを設定
				fadeCamera.GetComponent<Camera>().cullingMask = LayerMask.GetMask(layer);
				//カメラの描画順を設定
				fadeCamera.GetComponent<Camera>().depth = 10;

				//RenderModeをカメラ依存で描画する用に設定
				fadeCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
				// The canvas sits 0.5 in front of the fade camera, beyond its 0.3 near plane, so
				// it is not clipped.
				fadeCanvas.GetComponent<Canvas>().worldCamera = fadeCamera.GetComponent<Camera>();
				//GameCanvasのMainCameraとの距離を指定(ESCの表示などが出来る)
				fadeCanvas.GetComponent<Canvas>().planeDistance = 0.5f;
				//フェード用カメラが使用されているフラグを立てる
				isScreenCamera = true;
				fadeCanvas.GetComponent<Canvas>().sortingOrder = 999;

				//画面サイズが変更しても描画されるように設定
				fadeCanvas.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;

				//Alphaの値を0にして透明にしておく
				fadeCanvas.GetComponent<CanvasGroup>().alpha = 0;

				//黒塗りのImageを作って、フェード演出を表示する
				GameObject fadeImage = new GameObject("FadeImage");
				fadeImage.transform.SetParent(fadeCanvas.transform);
				fadeImage.layer = LayerMask.NameToLayer(layer);
				fadeImage.AddComponent<CanvasRenderer>();
				fadeImage.AddComponent<Image>();

				fadeImage.GetComponent<RectTransform>().anchorMin = Vector2.zero;
				fadeImage.GetComponent<RectTransform>().anchorMax = Vector2.one;
				fadeImage.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
				// Stretched anchors with zero offsets fill the canvas, and the scale of 3 enlarges
				// the image past its edges.
				fadeImage.GetComponent<RectTransform>().localScale = new Vector3(3, 3, 3);
				fadeImage.GetComponent<RectTransform>().offsetMin = Vector2.zero;
				fadeImage.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				fadeImage.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

				//フェード演出の背景を黒塗りする
				fadeImage.GetComponent<Image>().color = Color.black;
				// Cached so that the color overloads can tint the fade; FadeIn and FadeInLoadedScene
				// reset it to black.
				fadeColor = fadeImage.GetComponent<Image>();

				fadeCanvas.transform.SetParent(screenFadeManagerObj.transform);
				FadeCanvas = fadeCanvas;
					
				// Only the root is marked; the camera and canvas are its children and persist with
				// it.
				DontDestroyOnLoad(screenFadeManagerObj);
					
				if (FadeCanvas != null) {
					Debug.Log("Create FadeCanvas.");
				}

			}
			return fadeManager;
		}
	}

	//初期化
	private void Awake () {
		// Clears the flag whenever a ScreenFadeManager wakes, including the one Instance creates.
		isFade = false;
	}

	public void AudioPlay () {
		// A stop still fading out is ended, so it doesn't stop the music started here.
		if (audioStopRoutine != null) StopCoroutine (audioStopRoutine);
		// StartCoroutine runs the first step at once, so the volume is 0 before Play; it then
		// rises to 1 over 1.5 seconds, about 0.5 at 0.75 seconds.
		StartCoroutine (ContinuationAction (rate => {
			AudioManager.volume = Mathf.Lerp (0, 1f, rate);
		}, 1.5f));
		AudioManager.Play ();
		isPlaying = true;
	}

	/// <summary>
	/// Same ramp as AudioPlay(), but the clip is swapped in before Play.
	/// </summary>
	public void AudioPlay (AudioClip clip){
		if (audioStopRoutine != null) StopCoroutine (audioStopRoutine);
		StartCoroutine (ContinuationAction (rate => {
			AudioManager.volume = Mathf.Lerp (0, 1f, rate);
		}, 1.5f));
		AudioManager.clip = clip;
		AudioManager.Play ();
		isPlaying = true;
	}
	public void AudioStop () {
		// Over 1 second the volume goes from 1 to 0; only then does Stop run and isPlaying clear.
		audioStopRoutine = StartCoroutine (ContinuationAction (rate => {
			AudioManager.volume = Mathf.Lerp (1f, 0, rate);
		}, 1f, () => {
			isPlaying = false;
			AudioManager.Stop ();
		}));
	}

	/// <summary>
	/// 通常時の画面演出　黒フェードアウト実装
	/// </summary>
	public void FadeOut(float times = 2, UnityAction action = null) {
		
		//遷移中の場合はフェード演出を行わない
		if (isFade) {
			return;
		}

		//処理がこれ以上通らないようにフラグをオンにしておく
		isFade = true;
		//フェード演出中は再表示しないように事前に制御する
		FadeCanvas.SetActive(true);
		// With times 2, alpha goes 0 to 0.5 at 1 second and reaches 1 at the end.
		StartCoroutine(ContinuationAction(rate => {
			FadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, rate);
		}, times, () => {
			// The callback runs with the overlay opaque and isFade still set; a later FadeIn is
			// what hides it and clears the flag.
			if(action != null){
				action();
			}
		}));
	}

	public void FadeOut(Color color, float times = 2, UnityAction action = null) {
		
		//遷移中の場合はフェード演出を行わない
		if (isFade) {
			return;
		}

		//処理がこれ以上通らないようにフラグをオンにしておく
		isFade = true;
		fadeColor.color = color;
		//フェード演出中は再表示しないように事前に制御する
		FadeCanvas.SetActive(true);
		StartCoroutine(ContinuationAction(rate => {
			FadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, rate);
		}, times, () => {
			if(action != null){
				action();
			}
		}));
	}

	/// <summary>
	/// 通常時の画面演出　黒フェードイン実装
	/// </summary>
	public void FadeIn(float times = 2, UnityAction action = null) {

		// No isFade guard here, so this runs whenever called, taking alpha from 1 to 0 and then
		// hiding the canvas.
		StartCoroutine(ContinuationAction(rate => {
			FadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, rate);
		}, times, () => {
			FadeCanvas.SetActive(false);
			isFade = false;
			fadeColor.color = Color.black;
			if(action != null){
				action();
			}
		}));
	}
		


		/*
	 ##############################
	 ##############################
	         プレファブの遷移
	 ##############################
	 ##############################
	*/

	/// <summary>
	/// Prefabを読み込むときのフェード演出
	/// </summary>
	public void LoadPrefabFade(string situation , float times = 2, UnityAction action = null) {
	
		//遷移中の場合はフェード演出を行わない
		if(isFade) {
			return;
		}

		//処理がこれ以上通らないようにフラグをオンにしておく
		isFade = true;
		//フェード演出中は再表示しないように事前に制御する
		FadeCanvas.SetActive(true);


		// Same fade-out as FadeOut; the overlay stays up until EndPrefabFade runs.
		StartCoroutine(ContinuationAction(rate => {
			FadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, rate);
		}, times, () => {
			if(action != null){
				action();
			}
		}));
	}

	/// <summary>
	/// Unlike FadeIn, this leaves the fade color as it is after clearing isFade.
	/// </summary>
	public void EndPrefabFade(float times = 2) {

		StartCoroutine(ContinuationAction(rate => {
			FadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, rate);
		}, times, () =>{
			FadeCanvas.SetActive(false);
			isFade = false;
		}));


	}


		/*
	 ##############################
	 ##############################
	         シーンの遷移
	 ##############################
	 ##############################
	*/

	/// <summary>
	/// フェードイン・アウトを合わせた実際にシーンを変移させる関数
	/// </summary>
	public void LoadSceneFade(string name, float times = 2) {

		//遷移中の場合はシーン遷移演出を行わない
		if (isFade) {
			return;
		}

		//処理がこれ以上通らないようにフラグをオンにしておく
		isFade = true;
		//フェード演出中は再表示しないように事前に制御する
		FadeCanvas.SetActive(true);
		StartCoroutine(ContinuationAction(rate => {
			FadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, rate);
		}, times, () => {
			// Loading(true) runs after LoadScene starts the load, so the panel appears while the
			// scene is still loading.
			nextSceneName[0] = name;
			//指定の時間の間フェード演出を行う。フェード演出後は指定のシーンへ遷移。
			LoadScene (name, times);
			Loading(true);
		}));
	}

	public void LoadSceneFade(string name, Color color, float times = 2) {

		//遷移中の場合はシーン遷移演出を行わない
		if (isFade) {
			return;
		}

		//処理がこれ以上通らないようにフラグをオンにしておく
		isFade = true;
		fadeColor.color = color;
		//フェード演出中は再表示しないように事前に制御する
		FadeCanvas.SetActive(true);
			StartCoroutine(ContinuationAction(rate => {
			FadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, rate);
		}, times, () => {
			nextSceneName[0] = name;
			//指定の時間の間フェード演出を行う。フェード演出後は指定のシーンへ遷移。
			LoadScene (name, times);
			Loading(true);
		}));
	}

	/// <summary>
	/// Both scenes load additively on top of those already open, and no loading panel is shown on
	/// this path.
	/// </summary>
	public void LoadSceneFade(string name, string add , float times = 2, bool unload = false) {

		//遷移中の場合はシーン遷移演出を行わない
		if (isFade) {
			return;
		}

		//処理がこれ以上通らないようにフラグをオンにしておく
		isFade = true;
		//フェード演出中は再表示しないように事前に制御する
		FadeCanvas.SetActive(true);
		StartCoroutine(ContinuationAction(rate => {
			FadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, rate);
		}, times, () => {
			nextSceneName[0] = name;
			nextSceneName[1] = add;
			//指定の時間の間フェード演出を行う。フェード演出後は指定のシーンへ遷移。
			LoadScene (name, add, times, unload);
		}));
	}

	/// <summary>
	/// The base scene loads in Single mode, and item and chara load additively after it; only item
	/// and chara are recorded, so currentSceneName tracks those two.
	/// </summary>
	public void LoadSceneFade(string name, string item, string chara, float times = 2, bool unload = false) {

		//遷移中の場合はシーン遷移演出を行わない
		if (isFade) {
			return;
		}

		//処理がこれ以上通らないようにフラグをオンにしておく
		isFade = true;
		//フェード演出中は再表示しないように事前に制御する
		FadeCanvas.SetActive(true);
		StartCoroutine(ContinuationAction(rate => {
			FadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, rate);
		}, times, () => {
			nextSceneName[0] = item;
			nextSceneName[1] = chara;
			//指定の時間の間フェード演出を行う。フェード演出後は指定のシーンへ遷移。
			LoadScene (name, item, chara, times, unload);
		}));
	}
		/*
	 ##############################
	          遷移の種類
	 ##############################
	*/
	/// <summary>
	/// 指定したシーンを読み込む。
	/// </summary>
	/// <param name="name">Name.</param>
	private void LoadScene(string name, float times) {
		// Single mode replaces every loaded scene; the manager survives through DontDestroyOnLoad.
		AsyncOperation async = SceneManager.LoadSceneAsync(name, LoadSceneMode.Single);
		// With activation held, load progress stops at 0.9, which is why each wait below checks
		// for 0.9 rather than 1.
		async.allowSceneActivation = false;

		//シーンが読み込み完了するまで待機
		StartCoroutine(WaitAction(() => {
			async.allowSceneActivation = true;
			currentSceneName[0] = nextSceneName[0];
			// The fade-in starts in the same frame activation is allowed, without waiting for
			// activation to finish.
			FadeInLoadedScene(times);
			// Destroys the panel that Loading(true) created after the fade-out.
			Loading(false);
		}, () => {
			// シーンの読み込み進捗率が 90% 未満の場合は待機
			if (async.progress < 0.9f) {
				return true;
			}
			return false;
		}));
	}

	private void LoadScene(string name, string add, float times, bool unload = false) {
		AsyncOperation async = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
		AsyncOperation asyncTwo = SceneManager.LoadSceneAsync(add, LoadSceneMode.Additive);
		async.allowSceneActivation = false;
		asyncTwo.allowSceneActivation = false;

		//シーンが読み込み完了するまで待機
		StartCoroutine(WaitAction(() => {
			if (unload) {
				// The unload uses names from the previous transition; on a first call these
				// entries are still null, so only a scene still loaded is unloaded.
				if (SceneManager.GetSceneByName (currentSceneName[0]).isLoaded) SceneManager.UnloadSceneAsync (currentSceneName[0]);
				if (SceneManager.GetSceneByName (currentSceneName[1]).isLoaded) SceneManager.UnloadSceneAsync (currentSceneName[1]);
			}
			async.allowSceneActivation = true;
			asyncTwo.allowSceneActivation = true;
			currentSceneName[0] = nextSceneName[0];
			currentSceneName[1] = nextSceneName[1];
			FadeInLoadedScene(times);
		}, () => {
			// シーンの読み込み進捗率が 90% 未満の場合は待機
			if (async.progress < 0.9f && asyncTwo.progress < 0.9f) {
				return true;
			}
			return false;
		}));
	}

	private void LoadScene(string name, string item, string chara, float times, bool unload){
		AsyncOperation asyncOne = SceneManager.LoadSceneAsync (name, LoadSceneMode.Single);
		asyncOne.allowSceneActivation = false;

		//シーンが読み込み完了するまで待機
		StartCoroutine(WaitAction(() => {
			asyncOne.allowSceneActivation = true;

			// item and chara only begin loading after the base scene has been allowed to activate.
			AsyncOperation async = SceneManager.LoadSceneAsync(item, LoadSceneMode.Additive);
			AsyncOperation asyncTwo = SceneManager.LoadSceneAsync(chara, LoadSceneMode.Additive);
			async.allowSceneActivation = false;
			asyncTwo.allowSceneActivation = false;
			StartCoroutine(WaitAction(() => {
				if (unload) {
					// The Single load of the base scene may already have removed them.
					if (SceneManager.GetSceneByName (currentSceneName[0]).isLoaded) SceneManager.UnloadSceneAsync (currentSceneName[0]);
					if (SceneManager.GetSceneByName (currentSceneName[1]).isLoaded) SceneManager.UnloadSceneAsync (currentSceneName[1]);
				}
				async.allowSceneActivation = true;
				asyncTwo.allowSceneActivation = true;
				currentSceneName[0] = nextSceneName[0];
				currentSceneName[1] = nextSceneName[1];
				FadeInLoadedScene(times);
			}, () => {
				// シーンの読み込み進捗率が 90% 未満の場合は待機
				if (async.progress < 0.9f && asyncTwo.progress < 0.9f) {
					return true;
				}
				return false;
			}));
		}, () => {
			// シーンの読み込み進捗率が 90% 未満の場合は待機
			if (asyncOne.progress < 0.9f) {
				return true;
			}
			return false;
		}));
	}

	/// <summary>
	/// シーン読み込み後のフェードイン演出
	/// </summary>
	/// <param name="times">Times.</param>
	private void FadeInLoadedScene(float times) {
		//指定シーンへ移動完了したら指定の時間の間フェード演出を行う。
		StartCoroutine(ContinuationAction(rate => {
			// The rate runs from 0 to 1, so the overlay goes from opaque to clear over times
			// seconds.
			FadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, rate);
		}, times, () => {
			isFade = false;
			fadeColor.color = Color.black;
			//フェード演出中じゃなくなったので再び表示しないようにする
			FadeCanvas.SetActive(false);
		}));
	}


	/*
	 ##############################
	 ##############################
	      ローディング演出実装
	 ##############################
	 ##############################
	*/

	public void Loading(bool flag) {
		// With true this toggles: an existing panel is destroyed, otherwise
		// "Loading/Canvas_Loading" is instantiated from Resources; false only destroys.
		if (flag) {
			if (LoadingPanel != null) {
				GameObject.Destroy(LoadingPanel);
				LoadingPanel = null;
			} else {
				LoadingPanel = GameObject.Instantiate<GameObject> (Resources.Load("Loading/Canvas_Loading") as GameObject);
			}
		} else {
			if (LoadingPanel != null) {
				GameObject.Destroy(LoadingPanel);
				LoadingPanel = null;
			}
		}
	}




	/*
	 ##############################
	 ##############################
	       注目したイベントの実装
	 ##############################
	 ##############################
	*/
	/// <summary>
	/// 条件を満たさなくなるまで待機してから処理を実行する
	/// </summary>
	/// <param name="action">Action.</param>
	public IEnumerator WaitAction(UnityAction action, System.Func<bool> conditions){
		// WaitWhile re-checks conditions every frame, and the action runs on the first frame they
		// return false.
		yield return new WaitWhile(conditions);
		action();
	}

	/// <summary>
	/// 一定の時間の間処理を繰り返す。処理終了時に呼び出される処理も込。
	/// </summary>
	/// <returns>The action.</returns>
	/// <param name="repetition">Repetition.</param>
	/// <param name="endTime">End time.</param>
	/// <param name="callback">Callback.</param>
	public IEnumerator ContinuationAction(UnityAction<float> repetition, float endTime = 0.3f, UnityAction callback = null) {
		// elTime grows by Time.deltaTime, so the length follows scaled time; with timeScale at 0
		// the loop does not advance.
		float elTime = 0;
		while (elTime < endTime) {
			// rate runs from 0 up to just under 1 here; the final value 1 is passed in after the
			// loop, so with endTime 0 or less only that call and the callback run.
			repetition(elTime / endTime);
			elTime += Time.deltaTime;
			yield return null;
		}
		repetition(1f);
		if (callback != null) {
			callback();
		}
	}
}
