/*
 * Shows frames per second, averaged over each batch of 30 frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fps : MonoBehaviour
{
    public Text TextField;

    int frames;
    float timer;

    void Update()
    {
        frames++;
        timer += Time.unscaledDeltaTime;
        if (frames >= 30)
        {
            // Unscaled time keeps timeScale out of it. For example, 30 frames in 0.5 s show
            // "60.0".
            TextField.text = (frames / timer).ToString("N1");
            frames = 0;
            timer = 0;
        }
    }
}
