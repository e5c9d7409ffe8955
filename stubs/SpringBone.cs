// Stand-in for the spring-bone asset: fields.
using UnityEngine;

namespace FUnit
{
    public class SpringBone : MonoBehaviour
    {
        public Vector3 springForce;
    }

    public class SpringManager : MonoBehaviour
    {
        public SpringBone[] springBones = new SpringBone[0];
    }
}
