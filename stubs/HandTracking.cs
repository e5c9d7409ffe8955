// Stand-in for the hand-tracking SDK (a device): the host sets the gesture and the finger
// positions.
using UnityEngine;

public class ManoGestureInfo
{
    public int mano_gesture_trigger;
}

public class HandTrackerManager : MonoBehaviour
{
    public ManoGestureInfo gesture = new ManoGestureInfo();
    public ManoGestureInfo GetManomotionGesture() => gesture;
}

public class HandRepresentation : MonoBehaviour
{
    public Vector3[] FingerPos = new Vector3[5];
}

public class HandTrackerARKit : MonoBehaviour { }

public class adjustToScreen : MonoBehaviour { }
