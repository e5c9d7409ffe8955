using UnityEngine;

public class OutArea : MonoBehaviour
{
    public Transform setPosition;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerStay(Collider col)
    {
        // Each itemGrv item inside this trigger is moved to 1 unit above setPosition.
        if (col.gameObject.tag == "itemGrv")
        {
            // Needs a Rigidbody on every item with this tag.
            col.gameObject.GetComponent<Rigidbody>().isKinematic = true;
            col.gameObject.transform.position = new Vector3(setPosition.position.x, setPosition.position.y + 1, setPosition.position.z);
            col.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        }
    }
}
