/*
 * Debug helper: pressing P when the particle system has no live particles starts a coroutine that
 * emits one particle per frame for loop frames; the live count is logged every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class ParticleManager : MonoBehaviour
{
    [SerializeField] private ParticleSystem _ps;

    [SerializeField, Range(10, 20)]
    private int loop = 10;

    bool isRunning;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            if(_ps.particleCount > 0)
            {
                return;
            }
            StartCoroutine(Emit());
        }
        UnityEngine.Debug.Log(_ps.particleCount);
    }

    IEnumerator Emit(int count = 1)
    {
        // isRunning drops a second start while one is emitting.
        if (isRunning) yield break;
        isRunning = true;

        for (int i = 0; i < loop; i++)
        {
            _ps.Emit(1);
            yield return 0;
        }
        isRunning = false;
    }

}
