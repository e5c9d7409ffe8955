/*
 * Casts a ray from shotObject's position along its forward axis, hitting only layers in _layer.
 */
using UnityEngine;

public class RayTest : MonoBehaviour {
    [SerializeField]
    LayerMask _layer;
    [SerializeField]
    GameObject shotObject;
    [SerializeField]
    float _range = 3f;

    GameObject go;
    Animator anim;
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Ray()
    {
        //レイ生成
        Ray ray = new Ray(shotObject.transform.position, shotObject.transform.forward);//発射ベクトル

        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, _range, _layer))
        {
        }
    }

    /// <summary>
    /// Returns whether anything is hit within the given range; SampleEvents uses 1.5 for the water
    /// gun and 1 for the yoghurt.
    /// </summary>
    public bool Ray(float range)
    {
        //レイ生成
        Ray ray = new Ray(shotObject.transform.position, shotObject.transform.forward);//発射ベクトル

        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, range, _layer))
        {
            return true;
        }
        return false;
    }
}
