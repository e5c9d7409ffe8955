// Stand-in for the thumb-controller VR SDK (a device): flags and fields that the host sets;
// Instance finds the one in the scene; TCVRBlink.Blink waits, calls back, waits, calls back.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class TCVRBehaviour : MonoBehaviour
{
    public enum TouchPoint { FREE, MOVE, ROTATE, TELEPORT }
    public static TCVRBehaviour Instance => FindObjectOfType<TCVRBehaviour>();
    public Transform targetPlayer;
    public Camera playerCamera;
    public TouchPoint touchPoint = TouchPoint.FREE;
    public bool TeleportEnabled, HeadRotationEnabled, VerticalMoveEnabled, HorizontalMoveEnabled;
    public bool ThumbConEnabled = true, UseMoveMode;
}

public class TCVRBlink : MonoBehaviour
{
    public static TCVRBlink Instance => FindObjectOfType<TCVRBlink>();

    /// <summary>Closes for closeTime, calls onClosed, opens for openTime, calls onOpened.</summary>
    public void Blink(float closeTime, float openTime, Color color, Action onClosed, Action onOpened) =>
        StartCoroutine(Run(closeTime, openTime, onClosed, onOpened));

    IEnumerator Run(float closeTime, float openTime, Action onClosed, Action onOpened)
    {
        yield return new WaitForSeconds(closeTime);
        onClosed?.Invoke();
        yield return new WaitForSeconds(openTime);
        onOpened?.Invoke();
    }
}

public class VRDeviceController : MonoBehaviour
{
    public delegate void OnReady(bool vrModeEnabled);
    public static VRDeviceController Instance => FindObjectOfType<VRDeviceController>();
    public bool VRModeEnabled;
    public event OnReady onReady;
}

public class VRBaseRaycaster : MonoBehaviour
{
    public static bool isCatch;
    public LayerMask targetLayer, catchedlayer;
    public bool raycastEnabled = true;
}

public class VRBaseEventTrigger : MonoBehaviour
{
    public UnityEvent OnProcess = new UnityEvent();
}
