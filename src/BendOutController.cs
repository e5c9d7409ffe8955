using UnityEngine;

//
// Reference
// Videos - Unreal Tournament 4 - Character Intro - High Detail & FOV Demo https://www.youtube.com/watch?v=Dw5Z9Hdxkl4
// Articles - Max Bending Angle https://answers.unrealengine.com/questions/13965/how-to-implement-a-max-bend-angle-on-a-ik-joint.html
//

[System.Serializable]
public class BendingSegment {
    public Transform firstTransform;        // We need to create another transform chain from firstTransform to lastTransform
    public Transform lastTransform;         // if the angle exceed the "thresholdAngleDifference" to improve quality
    public float bendingMultiplier = 0.6f;
    public float thresholdAngleDifference;
    public float maxAngleDifference = 30f;
    public float maxBendingAngle = 80f;
    public float responsiveness = 5f;

    /// <summary>
    /// Unity does not serialize internal fields, so these runtime values stay out of the Inspector
    /// and saved data.
    /// </summary>
    internal float angleH;
    internal float angleV;
    internal Vector3 dirUp;
    internal Vector3 referenceLookDir;
    internal Vector3 referenceUpDir;
    internal int chainLength;
    internal Quaternion[] origRotations;    // To store original rotations before applying new angles
}


[System.Serializable]
public class NonAffectedJoints {
    public Transform joint; //(乳首についていないボーンを設定)これらのジョイントはy字カーブとz字カーブで影響がない 、効果は0-1.0,
    public float effect;
}
