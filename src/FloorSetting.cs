/*
 * Places a floor object at the height of the first ARKit plane anchor when the user presses a
 * button, moves the camera's parent to that height and fades a canvas out. Update shows the button
 * once any plane anchor exists, and FloorSet reads anchor 0, so at least one anchor must exist
 * when it is called. Static fields keep the floor position and the camera parent's last x and z
 * across reloads, so a later Start restores them without asking again.
 */
using UnityEngine.XR.iOS;
using UnityEngine;
using UnityEngine.UI;

public class FloorSetting : MonoBehaviour {
    private static bool floorflag = false;
    private static Vector3 vecFloor = Vector3.zero;
    private static float floorX = 0;
    private static float floorZ = 0;
    private static Vector3 lastPos = Vector3.zero;

    [SerializeField] private GameObject objFloor;
    [SerializeField] private GameObject objButton;
    [SerializeField] private GameObject objCanvas;
    [SerializeField] private GameObject objImage;

    private bool flagFade;
    private bool flagFloorSet = true;


    private UnityARAnchorManager unityAnchor;
    private ARKitVRHeadTracking arHead;

    // Use this for initialization
    void Start() {
        if (!floorflag) {
            flagFade = false;
            this.GetComponent<CanvasGroup>().alpha = 1;

            objButton.SetActive(false);

            unityAnchor = new UnityARAnchorManager();
            arHead = new ARKitVRHeadTracking();
        } else {
            objFloor.transform.position = new Vector3(floorX, vecFloor.y, floorZ);
            Camera.main.transform.parent.transform.position = new Vector3(lastPos.x, 0, lastPos.z);
            objButton.SetActive(false);
            flagFade = true;
            TouchSceneMode.isStart = true;
        }
    }

    void OnDestroy() {
        // The y value is dropped here, and Start puts the camera parent back at y 0.
        lastPos = new Vector3(Camera.main.transform.parent.transform.position.x, 0.0f, Camera.main.transform.parent.transform.position.z);
    }

    // Update is called once per frame
    void Update() {
        // Start creates these only on the first run, so after a restore they are created here
        // instead.
        if (unityAnchor == null) {
            unityAnchor = new UnityARAnchorManager();
        }

        if (arHead == null) {
            arHead = new ARKitVRHeadTracking();
        }

        if (flagFade) {
            // Alpha drops by frame time, so a full fade from 1 takes about one second before the
            // image is hidden.
            if (objCanvas.GetComponent<CanvasGroup>().alpha > 0) {
                objCanvas.GetComponent<CanvasGroup>().alpha -= Time.deltaTime;
            } else {
                objImage.SetActive(false);
                flagFade = false;
            }
        }


        if (unityAnchor.GetCurrentPlaneAnchors().Count != 0 && flagFloorSet) {
            objButton.SetActive(true);
        }
    }

    public void FloorSet() {
        flagFloorSet = false;

        vecFloor = unityAnchor.GetCurrentPlaneAnchors()[0].gameObject.transform.position;
        // The floor is offset by -1.5 on x and +1.2 on z from the camera, at plane height. For
        // example, a camera at (0.2, 1.4, 0.5) with a plane y of -1.3 gives (-1.3, -1.3, 1.7).
        objFloor.transform.position = new Vector3(Camera.main.transform.position.x- 1.5f, vecFloor.y, Camera.main.transform.position.z+ 1.2f);
        floorX = objFloor.transform.position.x;
        floorZ = objFloor.transform.position.z;

        Camera.main.transform.parent.transform.position = new Vector3(0, vecFloor.y, 0);
        TouchSceneMode.isStart = true;
        flagFade = true;
        floorflag = true;
        Debug.Log("押した");
    }
}
