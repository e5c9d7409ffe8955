/*
 * Asset, created from the asset menu, that holds named groups of Vector3 offset arrays (center,
 * right, left, back and middle sets). Each array starts with one entry: zero for the centers, and
 * ±0.15 on x for the sides.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "BoneTargetLists")]
public class BoneTargetList : ScriptableObject
{
    public Targets[] targetList;

    [System.Serializable]
    public class Targets
    {
        public string name;

        public Vector3[] center = new Vector3[] { Vector3.zero };
        public Vector3[] right = new Vector3[] { new Vector3(0.15f, 0, 0) };
        public Vector3[] left = new Vector3[] { new Vector3(-0.15f, 0, 0) };

        public Vector3[] centerBack = new Vector3[] { Vector3.zero };
        public Vector3[] rightBakc = new Vector3[] { new Vector3(0.15f, 0, 0) };
        public Vector3[] leftBack = new Vector3[] { new Vector3(-0.15f, 0, 0) };

        public Vector3[] rightMiddle = new Vector3[] { new Vector3(0.15f, 0, 0) };
        public Vector3[] leftMiddle = new Vector3[] { new Vector3(-0.15f, 0, 0) };
    }
}
