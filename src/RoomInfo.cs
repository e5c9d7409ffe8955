using UnityEngine;

public class RoomInfo : MonoBehaviour
{
    /// <summary>
    /// Static, so the RoomInfo whose Start runs last sets the value every scene reads.
    /// </summary>
    private static Transform RoomData = null;
    [SerializeField]
    private Transform transformRoom;
    private static bool canSet;

    //ゲッター
    public static Transform GetRoomInfo
    {
        get
        {
            return RoomData;
        }
    }
    /// <summary>
    /// Takes effect in the next Update of an active RoomInfo.
    /// </summary>
    public static void ResetTransform()
    {
        canSet = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        RoomData = transformRoom;
        canSet = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(canSet)
        {
            RoomData = transformRoom;
            canSet = false;
        }
    }
}
