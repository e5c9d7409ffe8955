/*
 * Holds a tracking camera and a shared eye height. On Start it raises the camera's parent to that
 * height and turns off automatic XR tracking of the camera, either at once or after the VR device
 * controller reports ready.
 */
using UnityEngine;
using UnityEngine.XR;

public class MobileVRTracker : MonoBehaviour {
    [SerializeField] private Camera trackingCamera;

    private static MobileVRTracker instance = null;

    private static bool initialized;

    private static float eyeHeight;

    public static MobileVRTracker Instance {
        get {
            return instance;
        }
    }

    public Transform TrackingCamera {
        get {
            return trackingCamera.transform;
        }
    }

    public float EyeHeight {
        get {
            return eyeHeight;
        }
        set {
            eyeHeight = value;
        }
    }

    void Awake() {
        Destroy (this);
    }

    void Start() {
        if (trackingCamera == null) {
            trackingCamera = Camera.main;
        }
        // eyeHeight is static, so a value set through EyeHeight on any instance is used here; it
        // starts at 0.
        trackingCamera.transform.parent.localPosition = new Vector3 (0f, eyeHeight, 0f);

        // Waits for onReady only when VR mode is off and the CardBoard preference is 1; every
        // other case disables tracking now.
        if (!VRDeviceController.Instance.VRModeEnabled && PlayerPrefs.GetInt ("CardBoard") == 1) {
            Debug.Log ("双眼設定 @ MobileVRTracker");
            VRDeviceController.Instance.onReady += new VRDeviceController.OnReady (OnCameraActivate);
        } else {
            Debug.Log ("単眼設定 @ MobileVRTracker");
            XRDevice.DisableAutoXRCameraTracking(trackingCamera, true);
        }
    }

    void Update() {
    }

    private void OnCameraActivate(bool vrModeEnabled = true) {
        XRDevice.DisableAutoXRCameraTracking(trackingCamera, true);
        // A new delegate for the same method and target equals the subscribed one, so this
        // unsubscribes it and the handler runs once.
        VRDeviceController.Instance.onReady -= new VRDeviceController.OnReady (OnCameraActivate);
    }
}
