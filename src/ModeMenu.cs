/*
 * Mode-select screen: keeps two on/off settings, Manomotion and CardBoard, as 0/1 ints in
 * PlayerPrefs, shows them on button labels, toggles a settings panel and starts the TouchMode
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// プレイモード選択
/// </summary>
public class ModeMenu : MonoBehaviour
{
    [SerializeField]
    private Text txtManomotion;
    [SerializeField]
    private Text txtCardBoard;
    [SerializeField]
    private GameObject objSeting;

    bool canLoad = true;

    // Use this for initialization
    void Start()
    {
        // On first run only the default is stored (Manomotion off, CardBoard on) and the label
        // keeps its text from the scene; later runs write the label from the saved value.
        if (!PlayerPrefs.HasKey("Manomotion"))
        {
            PlayerPrefs.SetInt("Manomotion", 0);
        }
        else
        {
            if (PlayerPrefs.GetInt("Manomotion") == 1)
            {
                txtManomotion.text = "Manomotion\nON";
            }
            else
            {
                txtManomotion.text = "Manomotion\nOFF";
            }
        }

        if (!PlayerPrefs.HasKey("CardBoard"))
        {
            PlayerPrefs.SetInt("CardBoard", 1);
        }
        else
        {
            if (PlayerPrefs.GetInt("CardBoard") == 1)
            {
                txtCardBoard.text = "CardBoard\nON";
            }
            else
            {
                txtCardBoard.text = "CardBoard\nOFF";
            }
        }
        canLoad = true;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 撮影モード
    /// </summary>
    public void SceneStart()
    {
        // canLoad lets only the first tap start the async load, so repeated taps while loading do
        // not request the scene again.
        if (canLoad)
        {
            SceneManager.LoadSceneAsync("TouchMode");
            canLoad = false;
        }
    }
    /// <summary>
    /// Manomotionボタン
    /// </summary>
    public void SetManomotion()
    {
        // A missing key reads as 0, so the first press turns Manomotion on; the saved value and
        // the label always change together.
        if (PlayerPrefs.GetInt("Manomotion") == 1)
        {
            PlayerPrefs.SetInt("Manomotion", 0);
            txtManomotion.text = "Manomotion\nOFF";
        }
        else
        {
            PlayerPrefs.SetInt("Manomotion", 1);
            txtManomotion.text = "Manomotion\nON";
        }
    }
    /// <summary>
    /// Cardboardボタン
    /// </summary>
    public void SetCardBoard()
    {
        if (PlayerPrefs.GetInt("CardBoard") == 1)
        {
            PlayerPrefs.SetInt("CardBoard", 0);
            txtCardBoard.text = "CardBoard\nOFF";
        }
        else
        {
            PlayerPrefs.SetInt("CardBoard", 1);
            txtCardBoard.text = "CardBoard\nON";
        }
    }
    /// <summary>
    /// 設定
    /// </summary>
    public void SettingPanel()
    {
        // Each call flips the panel's visibility.
        if (objSeting.activeSelf)
        {
            objSeting.SetActive(false);
        }
        else
        {
            objSeting.SetActive(true);
        }
    }
}
