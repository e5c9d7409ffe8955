using UnityEngine;

/// <summary>
/// 鏡用カメラ
/// Sits on a sibling of the MirrorReflectionScript object, which is the mirror surface; the
/// surface's forward is the mirror's normal.
/// </summary>
public class MirrorCameraScript : MonoBehaviour
{
    private Camera mirrorCamera;
    private Transform mirror;

    void Start()
    {
        mirrorCamera = GetComponent<Camera>();
        // Drawn only through RenderMirror.
        mirrorCamera.enabled = false;
        mirror = transform.parent.GetComponentInChildren<MirrorReflectionScript>().transform;
    }

    /// <summary>
    /// メインカメラを鏡面で反転させた位置と向きからレンダリング
    /// </summary>
    public void RenderMirror()
    {
        Camera mainCamera = Camera.main;
        if (mainCamera == null || mirrorCamera == null)
        {
            return;
        }

        Vector3 normal = mirror.forward;
        Vector3 toCamera = mainCamera.transform.position - mirror.position;
        transform.position = mainCamera.transform.position - 2f * Vector3.Dot(toCamera, normal) * normal;
        transform.rotation = Quaternion.LookRotation(Vector3.Reflect(mainCamera.transform.forward, normal), Vector3.Reflect(mainCamera.transform.up, normal));

        mirrorCamera.Render();
    }
}
