/*
 * The native bridge of the game's own prompts: the review prompt and the update prompt are shown
 * by the Android game plugin.
 */
using UnityEngine;

public class GamePlugin
{
    private static AndroidJavaClass Plugin()
    {
        return new AndroidJavaClass("cn.jalrorio.game.android.GamePlugin");
    }

    public static void showCommentPrompt()
    {
        Plugin().CallStatic("showCommentPrompt");
    }

    public static void showUpdatePrompt(bool forceUpdate, string title, string desc, string url)
    {
        Plugin().CallStatic("showUpdatePrompt", forceUpdate, title, desc, url);
    }
}
