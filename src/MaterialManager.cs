/*
 * Fades a blend parameter on selected materials. ValTest adds a step to _Mix_BlendTexture on every
 * material of the go objects that uses shader sh, and ValTest2 returns them all to 0. sampleValue
 * mirrors the value last written.
 */
using UnityEngine;

public class MaterialManager : MonoBehaviour
{
    [SerializeField]
    private Shader sh;
    [SerializeField]
    private Animator anim;
    /// <summary>
    /// Holds the value of the last matching material processed, not of every material.
    /// </summary>
    public float sampleValue;
    [SerializeField]
    private GameObject[] go = new GameObject[2];

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void ValTest(float val)
    {
        for (int i = 0; i < go.Length; i++)
        {
            // Each object in go needs a Renderer.
            for (int index = 0; index < go[i].GetComponent<Renderer>().materials.Length; index++)
            {
                if (go[i].GetComponent<Renderer>().materials[index].shader == sh)
                {
                    // The check happens before adding, so a value can pass 1 for one call: 0.9
                    // plus 0.3 gives 1.2, and the next call sets it to 1.
                    if (go[i].GetComponent<Renderer>().materials[index].GetFloat("_Mix_BlendTexture") < 1)
                    {
                        float blend = go[i].GetComponent<Renderer>().materials[index].GetFloat("_Mix_BlendTexture");
                        go[i].GetComponent<Renderer>().materials[index].SetFloat("_Mix_BlendTexture", blend + val);
                        sampleValue = go[i].GetComponent<Renderer>().materials[index].GetFloat("_Mix_BlendTexture");
                    }
                    else
                    {
                        go[i].GetComponent<Renderer>().materials[index].SetFloat("_Mix_BlendTexture", 1);
                        sampleValue = 1;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Resets only materials that use sh, but sampleValue becomes 0 even when none matched.
    /// </summary>
    public void ValTest2()
    {
        for (int i = 0; i < go.Length; i++)
        {
            for (int index = 0; index < go[i].GetComponent<Renderer>().materials.Length; index++)
            {
                if (go[i].GetComponent<Renderer>().materials[index].shader == sh)
                {
                    go[i].GetComponent<Renderer>().materials[index].SetFloat("_Mix_BlendTexture", 0);
                }
            }
        }
        sampleValue = 0;
    }
}
