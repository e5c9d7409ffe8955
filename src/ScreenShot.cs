using UnityEngine;

public class ScreenShot : MonoBehaviour
{
    int count;
    public int scaleSize = 1;
    void Start()
    {
        count = 0;
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Files are named img_0.png, img_1.png and so on. count restarts at 0 each run.
            // scaleSize multiplies the resolution, so 2 doubles width and height.
            ScreenCapture.CaptureScreenshot("img_" + count + ".png", scaleSize);
            count++;
        }
    }
}
