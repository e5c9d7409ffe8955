/*
 * Finds a MirrorCameraScript under this object's parent and has it render the mirror whenever a
 * camera is about to render this object.
 */
using UnityEngine;

public class MirrorReflectionScript : MonoBehaviour {

    private MirrorCameraScript childScript;

    void Start() {
        //カメラを持ってきて
        childScript = gameObject.transform.parent.gameObject.GetComponentInChildren<MirrorCameraScript> ();
        if (childScript == null) {
            Debug.LogError ("Child script (MirrorCameraScript) should be in sibling object");
        }
    }

    void OnWillRenderObject() {
        //カメラをレンダリング
        childScript.RenderMirror ();
    }

}
