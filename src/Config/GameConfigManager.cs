/*
 * Boots analytics and remote config. Init registers an Umeng data tracker, initializes tracking
 * with the app config, then asks the config manager to load ArmyClashConfig from the localized
 * config URL. When loading completes, OnConfigLoaded sets up ads and notifications and, if
 * updateOn is set, checks for an app update.
 */
using RenteNor.BuildTools.Config;
using RenteNor.Config;
using RenteNor.ad;
using RenteNor.Singleton;
using RenteNor.Tracking;
using NewLogic.notification;

namespace Config
{
    public class GameConfigManager: SingletonMonoBehaviour<GameConfigManager>
    {
        protected override void AwakeValidly()
        {
            base.AwakeValidly();
        }

        public void Init()
        {
            LocalizedConfig localizedConfig = AppConfig.Instance.GetLocalizedConfig();
            ThirdPartyConfigLoader configLoader = null;

            DataTracker dataTracker = new UmengDataTracker("UMENG_APP_KEY");
            SingletonMonoBehaviour<DataTrackingManager>.Instance.RegisterTracker(dataTracker);
            SingletonMonoBehaviour<DataTrackingManager>.Instance.Init(AppConfig.Instance);
            ConfigManager<ArmyClashConfig>.Instance.Init(this, localizedConfig.configURL, this.OnConfigLoaded, null,
                configLoader);
        }
        
        /// <summary>
        /// Runs only as the load callback passed in Init, so ads, notifications and the update
        /// check all wait for the remote config.
        /// </summary>
        private void OnConfigLoaded(ArmyClashConfig config)
        {
            SingletonMonoBehaviour<AdManager>.Instance.InitAd(config.adConfigs, config);
            NotificationManager.Instance.Init();
            
            if (config.updateOn)
            {
                SingletonMonoBehaviour<AppUpdatePlugin>.Instance.CheckUpdate(config.updateUrl);
            }
        }
    }
}
