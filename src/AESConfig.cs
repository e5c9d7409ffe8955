using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.Callbacks;
#endif

public class AESConfig : ScriptableObject
{
    public string Password { get { return password; } }
    [SerializeField]
    string password = string.Empty;
    public string Salt { get { return salt; } }
    [SerializeField, Tooltip("Must over 8 chars.")]
    string salt = string.Empty;
}
