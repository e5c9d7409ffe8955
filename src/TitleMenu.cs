/*
 * Title screen: forces landscape-left orientation when it wakes and loads the ModeMenu scene on
 * the first start click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// タイトル
/// </summary>
public class TitleMenu : MonoBehaviour
{
    bool canLoad = true;

    private void Awake()
    {
        // Each of the four listed orientations becomes LandscapeLeft; any other value, such as
        // AutoRotation, is left as it is.
        switch (Screen.orientation)
        {
            case ScreenOrientation.Portrait:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
            case ScreenOrientation.PortraitUpsideDown:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
            case ScreenOrientation.LandscapeLeft:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
            case ScreenOrientation.LandscapeRight:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
        }
    }

    // Use this for initialization
    void Start()
    {
        canLoad = true;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// プレーモード選択
    /// </summary>
    public void ClickStart()
    {
        // canLoad keeps repeated clicks from starting the load again.
        if (canLoad)
        {
            SceneManager.LoadSceneAsync("ModeMenu");
            canLoad = false;
        }
    }
}
