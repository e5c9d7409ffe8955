/*
 * Loops the sprites on this object's Image at one frame every 0.08 s, wrapping to the first after
 * the last, and hides the Image while the component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TCVRTutorialSpriteAnimation : MonoBehaviour
{
    [SerializeField]
    Sprite[] sprites;
    Image img;
    float spentTime;
    float interval = 0.08f;
    int currentNum;

    private void Awake()
    {
        img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // Forces the Image on every frame while this component runs.
        if (!img.enabled)
        {
            img.enabled = true;
        }

        spentTime += Time.deltaTime;
        if(interval <= spentTime)
        {
            spentTime = 0f;
            // currentNum advances before use, so the first swap shows index 1; sprites needs at
            // least one entry.
            currentNum++;
            if(sprites.Length <= currentNum)
            {
                currentNum = 0;
            }

            img.sprite = sprites[currentNum];
        }
    }

    private void OnDisable()
    {
        img.enabled = false;
    }

    private void OnEnable()
    {
        img.enabled = true;
    }
}
