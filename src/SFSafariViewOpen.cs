/*
 * Opens URLs with Application.OpenURL: OnClick uses s_sampleUrl, and OpenURL takes any string.
 */
using UnityEngine;

public class SFSafariViewOpen : MonoBehaviour {
    public static readonly string s_sampleUrl = "https://www.google.co.jp/";
    public void OnClick(){
        Application.OpenURL(s_sampleUrl);
    }

    public static void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
