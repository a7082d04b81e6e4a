/*
 * Shows the average frame rate on the Text component of its own GameObject, refreshed every
 * updateInterval seconds of real time. Update counts frames and, once the interval has passed,
 * divides the count by the elapsed time. For example, 30 frames over 0.51 seconds gives about
 * 58.8, shown as "FPS：58" because the cast truncates.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Timing uses realtimeSinceStartup, so Time.timeScale does not change the shown value. The Text
/// component is looked up once, in Start.
/// </summary>
public class FpsDisplay : MonoBehaviour
{
    // Update this number in the inspector to change how frequently the display changes.
    public float updateInterval = 0.5f;

    // Reference to UI Text object to use for updates
    private Text text;

    // The time right now
    // used to determine how much time has passed since the last update.
    double lastInterval;

    // Amount of frames since last update
    int frames = 0;

    // Current FPS
    float fps;

    void Awake()
    {
    }

    // Start is called before the first frame
    void Start()
    {
        // Get the Text component on this object
        text = GetComponent<Text>();
        // Get current time
        lastInterval = Time.realtimeSinceStartup;
        // We haven't drawn any frames
        frames = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Count this frame
        ++frames;

        // Get current time
        float timeNow = Time.realtimeSinceStartup;

        // If time since we updated fps is bigger than the update period,
        // recalculate the fps and update the text.
        if (timeNow > lastInterval + updateInterval)
        {
            // Calculate fps
            fps = (float)(frames / (timeNow - lastInterval));
            // Update text, round to an int
            text.text = "FPS：" + (int)fps;
            // Wipe the frame counter
            frames = 0;
            // Save this update time
            lastInterval = timeNow;
        }
    }
}
