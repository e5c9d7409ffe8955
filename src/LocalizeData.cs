/*
 * Asset that holds text entries, each a descriptive comment plus an array of multi-line strings.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Localize File")]
public class LocalizeData : ScriptableObject
{
    public TextData[] LocalizeText;

    [System.Serializable]
    public class TextData
    {
        public string comment;

        [TextArea()]
        public string[] txt;
    }
}
