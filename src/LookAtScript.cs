using UnityEngine;

/// <summary>
/// Turns this object every frame so its forward axis points at the target.
/// </summary>
public class LookAtScript : MonoBehaviour
{
    [SerializeField]
    Transform tfLookTarget;

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.LookAt(tfLookTarget);
    }
}
