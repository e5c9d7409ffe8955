/*
 * Defines serializable calibration data, a raycast hit and a height, and a UnityEvent that passes
 * that data to listeners.
 */
using UnityEngine;
using UnityEngine.XR.iOS;
using UnityEngine.Events;
using System;

[Serializable()]
public class CalibrationData {
    public RaycastHit hitPlaneInfo;
    public float height;
}

[Serializable()]
public class CalibrationUpdateEvent : UnityEvent <CalibrationData> {}
