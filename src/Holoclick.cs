/*
 * Makes the tracked fingertip act as a grabber. Each frame this object and its collision sphere
 * follow HR.FingerPos[0], and a click gesture (mano_gesture_trigger equal to 1) emits one particle
 * there. While the sphere touches an item, a click parents the item to this object, and the next
 * click releases it. Items tagged itemGrv are also made kinematic while held and regain physics on
 * release. A shared coolTime, zeroed at each grab or release, blocks another toggle for 0.7
 * seconds. Touching an object tagged red, blue, yellow or green recolours the cube, but only when
 * nothing is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Holoclick : MonoBehaviour
{
    [SerializeField] HandTrackerManager HTM;
    [SerializeField] HandRepresentation HR;
    [SerializeField] GameObject colsphere;
    [SerializeField] ParticleSystem click;
    [SerializeField] GameObject cube;

    /// <summary>
    /// Seconds since the last grab or release; stops growing once it passes 10.
    /// </summary>
    float coolTime;
    /// <summary>
    /// True while an item is parented under this object.
    /// </summary>
    bool isCatch;

    // Start is called before the first frame update
    void Start()
    {
        isCatch = false;
        coolTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (coolTime < 10)
        {
            // Growth stops just past 10, which is far above the 0.7 threshold checked in
            // OnTriggerStay.
            coolTime += Time.deltaTime;
        }

        transform.position = HR.FingerPos[0];
        //colsphere position reset
        colsphere.transform.position = HR.FingerPos[0];

        if(HTM.GetManomotionGesture().mano_gesture_trigger == 1)
        {
            click.transform.position = HR.FingerPos[0];
            click.Emit(1);
        }
    }

    private void OnTriggerStay(Collider col)
    {
        // Debounce: coolTime is reset on every toggle, so a gesture that stays at 1 for several
        // frames cannot grab and then immediately release.
        if (coolTime >= 0.7f)
        {
            if (HTM.GetManomotionGesture().mano_gesture_trigger == 1)
            {
                // While an item is held, a click on any item releases the held one, child 0.
                if (isCatch && (col.gameObject.tag == "item" || col.gameObject.tag == "itemGrv"))
                {
                    col = transform.GetChild(0).GetComponent<Collider>();
                }
                //tag==item 인것
                if (col.gameObject.tag == "item")
                {
                    //잡기를 한 상태이면
                    if (isCatch)
                    {
                        // Assigning the parent through the property keeps the item's current world
                        // position, so it stays where the hand left it.
                        col.transform.parent = null;

                        coolTime = 0;

                        isCatch = !isCatch;
                    }
                    else
                    {
                        col.transform.parent = transform;
                        // Snaps the item onto the origin of this object, which is the fingertip
                        // position.
                        col.transform.localPosition = Vector3.zero;

                        coolTime = 0;
                        isCatch = !isCatch;
                    }
                }
                else if (col.gameObject.tag == "itemGrv")
                {
                    //잡기를 한 상태이면
                    if (isCatch)
                    {
                        //Rigidbody를 isKinematic을 false한다, 다시 중력이 적용됨
                        col.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                        // Starts the delayed restore of the sphere's trigger flag before detaching
                        // the item.
                        StartCoroutine("ResetTrigger");
                        col.transform.parent = null;

                        coolTime = 0;
                        isCatch = !isCatch;
                    }
                    else
                    {
                        // Kinematic stops gravity from pulling the item away while it is parented
                        // to the hand.
                        col.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                        //trigger가 false회면 Rigidbody가 다시 중력의 영향을 받아 움직임
                        //기법2, 일정 시간동안은 trigger를 무조건 true로 한다.
                        colsphere.GetComponent<SphereCollider>().isTrigger = true;

                        col.transform.parent = transform;
                        col.transform.localPosition = Vector3.zero;

                        coolTime = 0;
                        isCatch = !isCatch;
                    }
                }
            }
        }

        //잡은 물체가 없을때만 변색
        if(isCatch == false)
        {
            if (col.gameObject.tag == "red")
            {
                cube.GetComponent<Renderer>().material.color = Color.red;
            }
            else if (col.gameObject.tag == "blue")
            {
                cube.GetComponent<Renderer>().material.color = Color.blue;
            }
            else if (col.gameObject.tag == "yellow")
            {
                cube.GetComponent<Renderer>().material.color = Color.yellow;
            }
            else if (col.gameObject.tag == "green")
            {
                cube.GetComponent<Renderer>().material.color = Color.green;
            }
        }


    }

    /// <summary>
    /// Waits 0.68 seconds, just under the 0.7-second cooldown, then makes the sphere solid again.
    /// </summary>
    IEnumerator ResetTrigger()
    {
        yield return new WaitForSeconds(0.68f);
        colsphere.GetComponent<SphereCollider>().isTrigger = false;
    }
}
