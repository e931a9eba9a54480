using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class FPS : MonoBehaviour
{
    // Attach this to a GUIText to make a frames/second indicator.
    //
    // It calculates frames/second over each updateInterval,
    // so the display does not keep changing wildly.
    public float updateInterval = 0.5f;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    public virtual void Start()
    {
        // Disables the component rather than failing every frame when no GUIText is present.
        if (!this.guiText)
        {
            print("FramesPerSecond needs a GUIText component!");
            this.enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    public virtual void Update()
    {
        timeleft -= Time.deltaTime;
        // Time.timeScale over deltaTime gives this frame's rate scaled by game speed; at timeScale
        // 1 and deltaTime 0.02 it adds 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0f)
        {
            // display two fractional digits (f2 format)
            this.guiText.text = RuntimeServices.op_Addition("", ((float)(accum / frames)).ToString("f2"));
            // Resetting all three together keeps accum and frames covering the same span, so accum
            // / frames stays an average per frame.
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }

    public virtual void Main()
    {
    }
}
