/*
 * Pulls the follower toward the target each frame with a velocity that grows with distance times
 * speed and is damped by attenuation. That velocity is stored back already scaled by frame time.
 */
using UnityEngine;

public class FollowingObject : MonoBehaviour
{
    public Transform followerObject;  //追従対象
    public Transform targetObject;
    public float speed = 10.0f;
    public float attenuation = 0.5f;

    private Vector3 velocity; //移動量

    void Awake() {
    }

    void Start() {  
    }

    void Update() {

        velocity += (targetObject.position - followerObject.position) * speed;
        velocity *= attenuation;
        followerObject.transform.position += velocity = velocity * Time.deltaTime;
    }
}
