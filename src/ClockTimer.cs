using UnityEngine;
using DG.Tweening;

public class ClockTimer : MonoBehaviour
{
    [SerializeField]
    private Transform HourHand;
    [SerializeField]
    private Transform MinuteHand;

    private float hour;
    private float minute;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Timer();
    }

    private void Timer()
    {
        // Hour hand turns 30° per hour plus 0.5° per minute. At 14:30 that is 420 + 15 = 435°,
        // which lands on the same angle as 2:30.
        hour = System.DateTime.Now.Hour * 60 * 0.5f + System.DateTime.Now.Minute * 0.5f;
        HourHand.localRotation = Quaternion.Euler(0, 0, hour + 60);

        // Minute hand turns 6° per minute plus 0.1° per second, so 10:15:30 gives 90 + 3 = 93°.
        minute = (System.DateTime.Now.Minute * 6) + (System.DateTime.Now.Second * 0.1f);
        MinuteHand.localRotation = Quaternion.Euler(0, 0, minute - 60);
    }
}
