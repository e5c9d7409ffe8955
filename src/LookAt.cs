/*
 * Turns the object toward a target each frame but keeps only the Euler angles of the axes whose
 * flags are set. The other axes keep their earlier values.
 */
using UnityEngine;

public class LookAt: MonoBehaviour {

    [SerializeField] Transform lookTarget;

    [Header("Follow Angles")]
    [SerializeField] bool x = true;
    [SerializeField] bool y = true;
    [SerializeField] bool z = true;

    void Awake() {
    }

    void Start() {
    }

    void Update() {
        Vector3 origAngles = transform.eulerAngles;
        transform.LookAt(lookTarget);
        if (x) {
            origAngles = new Vector3(transform.eulerAngles.x, origAngles.y, origAngles.z);
        }
        if (y) {
            origAngles = new Vector3(origAngles.x, transform.eulerAngles.y, origAngles.z);
        }
        if (z) {
            origAngles = new Vector3(origAngles.x, origAngles.y, transform.eulerAngles.z);
        }
        // Rebuilding the rotation from the mixed angles undoes LookAt on the unflagged axes.
        transform.rotation = Quaternion.Euler(origAngles);

    }
}
