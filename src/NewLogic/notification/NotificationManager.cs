/*
 * Schedules a daily local reminder through an Android plugin, but only when the remote config's
 * notificationOn is set; otherwise Init does nothing.
 */
using Config;
using RenteNor.Config;
using UnityEngine;

namespace NewLogic.notification
{
    /// <summary>
    /// 本地通知：远程配置打开 notificationOn 时，通过安卓插件定一个每日提醒
    /// </summary>
    public class NotificationManager
    {
        public static readonly NotificationManager Instance = new NotificationManager();

        private const int REMINDER_ID = 1;
        private const string REMINDER_TITLE = "士兵们在等你";
        private const string REMINDER_TEXT = "今天的每日任务已刷新，快来合成士兵、打下一关吧！";
        /// <summary>
        /// Hour passed to the plugin's scheduleDaily together with the id, title and text.
        /// </summary>
        private const int REMINDER_HOUR = 20;

        public void Init()
        {
            if (!ConfigManager<ArmyClashConfig>.Instance.GetConfig().notificationOn)
            {
                return;
            }

            // The current Unity activity is handed to the plugin as its context; these Java calls
            // only work on Android.
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass plugin = new AndroidJavaClass("cn.jalrorio.game.android.notification.NotificationPlugin");
            plugin.CallStatic("scheduleDaily", activity, REMINDER_ID, REMINDER_TITLE, REMINDER_TEXT, REMINDER_HOUR);
        }
    }
}
