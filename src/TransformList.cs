/*
 * Asset of setup tables: poses by name for the player, characters and menu, plus breath rates,
 * animator keys, head positions, body light angles, eye-closed flags and teleport points.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TransformLists")]
public class TransformList : ScriptableObject
{
    public TransformData[] PlayerData;

    public TransformData[] ChatacterData;

    public BreathRate[] BreathData;

    public string[] AnimatorKey;

    public TransformData[] MenuData;

    public Vector3[] HeadPosition3DoF;

    /// <summary>
    /// Defaults to one entry, (21, -180, 18); EyeClose likewise starts with a single false entry.
    /// </summary>
    public Vector3[] BodyLight = new Vector3[] { new Vector3(21,-180,18) };

    public bool[] EyeClose = new bool[1];

    public TeleportData[] TeleportTransform;

    [System.Serializable]
    public class TransformData
    {
        public string name;

        public Vector3 position;
        public Vector3 rotation;
    }

    [System.Serializable]
    public class BreathRate
    {
        public float durationRate;
        public float effectRate;
    }

    [System.Serializable]
    // テレポートポイントを決める
    public class TeleportData
    {
        public string name;
        // positionいれるのでポジションポイントで指定した分だけ変わる
        // キャラクターに影響は与えない
        public Vector3[] position;
        public Vector3[] rotation;
    }

}
