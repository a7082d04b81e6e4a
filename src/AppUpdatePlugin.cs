/*
 * Bridges app update checks to native code. On Android, the singleton wraps a Java update plugin
 * object that the constructor obtains once. Init then hands that object the current Unity
 * activity, and CheckUpdate passes it a request URL; off Android there is no such object and both
 * do nothing. On iOS, a coroutine downloads a JSON settings file into IosUpdateConfig. It opens the
 * native update prompt when updates are on and the remote version is newer.
 */
using RenteNor.Singleton;
using RenteNor.Utils;
using UnityEngine;

[System.Serializable]
public class IosUpdateConfig
{
    /// <summary>
    /// JsonUtility only overwrites fields present in the JSON, so a file without updateOn leaves it
    /// false and no prompt is shown.
    /// </summary>
    public bool updateOn;
    public bool forceUpdate;
    public string newVersion = "0.0";
    public string updateTitle = "更新版本";
    public string updateDesc = "发现新版本，是否更新?";
    public string updateURL = "";
}

/**
 * 安卓版本热更新插件
 */
public class AppUpdatePlugin : SingletonMonoBehaviour<AppUpdatePlugin>
{
    private AndroidJavaObject _javaPlugin = null;

    /**
     * 获取实例对象
     */
    public static AppUpdatePlugin GetInstance()
    {
        return Instance;
    }

    /**
     * 构造函数
     */
    private AppUpdatePlugin()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaClass pluginClass = new AndroidJavaClass("cn.jalrorio.game.android.appupdate.AppUpdatePlugin");
        _javaPlugin = pluginClass.CallStatic<AndroidJavaObject>("GetInstance");
#endif
    }

    /**
     * 初始化
     */
    public void Init(bool isGooglePlay)
    {
        AndroidJavaClass jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jClass.GetStatic<AndroidJavaObject>("currentActivity");
        _javaPlugin?.Call("init", jo, isGooglePlay);
    }

    /**
     * 检测更新并自动更新
     */
    public void CheckUpdate(string updateUrl)
    {
        // Fills the {0} placeholder with the current time in milliseconds; a URL without
        // placeholders passes through unchanged.
        updateUrl = string.Format(updateUrl, GameUtils.CurrentTimeMillis());
        _javaPlugin?.Call("checkUpdate", updateUrl);
    }

    //检测IOS是否有更新
    private System.Collections.IEnumerator CheckIosUpdate(string updateUrl)
    {
        WWW www = new WWW(updateUrl);
        Debug.Log("update url:" + updateUrl);

        yield return www;

        // A network error ends the coroutine after logging, without prompting.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("fetch update url fail:" + www.error);
            yield break;
        }

        try
        {
            Debug.Log(www.text);
            IosUpdateConfig config = JsonUtility.FromJson<IosUpdateConfig>(www.text);
            if (
                config.updateOn == true &&
                GameUtils.compareVersion(config.newVersion, Application.version) > 0)
            {
                Debug.Log("found update: oldVersion:" + Application.version + ", newVersion:" + config.newVersion);
                GamePlugin.showUpdatePrompt(config.forceUpdate, config.updateTitle, config.updateDesc, config.updateURL);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }
}
