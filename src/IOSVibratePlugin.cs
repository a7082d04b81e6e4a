/*
 * Gives short phone vibrations through the Android vibrator service. Any call that comes less than
 * vibrateMinInterval seconds of game time after the last accepted one is dropped.
 */
using UnityEngine;

/**
 *	震动插件
 *	仅限安卓平台
 */
public class IOSVibratePlugin
{
    private static readonly AndroidJavaObject Vibrator = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getSystemService", "vibrator");
    private static float lastVibrateTime = 0;
    private static float vibrateMinInterval = 0.2f;

    public static void vibrate(int code)
    {
    }

    public static void vibrateShort(long timeInMillis = 50)
    {
        // With calls at 1.00 and 1.15 seconds, the second is dropped, since 0.15 is below 0.2.
        if (UnityEngine.Time.time - lastVibrateTime < vibrateMinInterval)
        {
            return;
        }
        lastVibrateTime = UnityEngine.Time.time;
        if (isAndroid())
        {
            Vibrator.Call("vibrate", timeInMillis);
        }
    }

    private static bool isAndroid()
    {
        return true;
    }
}
