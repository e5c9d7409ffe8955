/*
 * Asset that holds scene GameObject references through auto-properties. Unity does not serialize
 * properties, so the values exist only after runtime code assigns them.
 */
using UnityEngine;

/// <summary>
/// シーン参照保持用ScriptAbleObject
/// </summary>
[CreateAssetMenu(menuName = "Expose Scene Property/3D")]
public class Expose3DScene : ScriptableObject
{
    public GameObject manomotionObject { get; set; }

    public GameObject roomObject { get; set; }

    /// <summary>
    /// VR挨拶シーンのキャッチオブジェクト2つ
    /// </summary>
    public GameObject catchObject { get; set; }
    public GameObject catchObjectMano { get; set; }
}
