// Stand-in for the AR plugin (a device): the host adds plane anchors.
using System.Collections.Generic;

namespace UnityEngine.XR.iOS
{
    public class ARPlaneAnchorGameObject
    {
        public GameObject gameObject;
    }

    public class UnityARAnchorManager
    {
        static readonly List<ARPlaneAnchorGameObject> anchors = new List<ARPlaneAnchorGameObject>();

        /// <summary>The device found a plane.</summary>
        public static void AddPlaneAnchor(GameObject plane) => anchors.Add(new ARPlaneAnchorGameObject { gameObject = plane });
        public static void ClearPlaneAnchors() => anchors.Clear();

        public List<ARPlaneAnchorGameObject> GetCurrentPlaneAnchors() => new List<ARPlaneAnchorGameObject>(anchors);
    }
}
