/*
 * Declares an empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;
using UnityEngine.XR.iOS;

public class ARKitVRHeadTracking : MonoBehaviour {
}
