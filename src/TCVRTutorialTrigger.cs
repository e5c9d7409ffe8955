/*
 * Forwards any collider's trigger entry to the scene's TCVRTutorial. With clearEffectTraget set,
 * it plays the clear effect, whose callback advances the tutorial; otherwise it advances directly.
 */
using UnityEngine;

public class TCVRTutorialTrigger : MonoBehaviour
{
    [SerializeField]
    Transform clearEffectTraget;
    [SerializeField]
    bool isClear;

    TCVRTutorial tutorial;

    // Use this for initialization
    void Awake()
    {
        // Finds the tutorial once at wake; a scene without one leaves tutorial null.
        tutorial = FindObjectOfType<TCVRTutorial>();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if(clearEffectTraget != null)
        {
            tutorial.ClearEffect(clearEffectTraget, isClear);
        }
        else
        {
            tutorial.OnProcess();
        }
    }
}
