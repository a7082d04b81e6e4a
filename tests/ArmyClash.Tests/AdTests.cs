/*
 * Drives the game's ads end to end through the GameTest harness. Each test starts the app with
 * Launch, steers it with Run commands such as wait, call and screen, and checks the screen text,
 * the saved PlayerPrefs and the lines Unity logged. Launch hooks Application.logMessageReceived so
 * that each log text lands in _log, and Logged counts exact matches there. The cases cover the
 * double-coins timer and its survival across a restart, ad start-up and show events from the
 * config, reward payouts, reward preloading, interstitial frequency and skips, and
 * QueueAdAdapter's placement order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Data;
using DefaultNamespace;
using RenteNor.ad;
using UnityEngine;
using Xunit;
using static DefaultNamespace.PlayAdManager;

namespace ArmyClash.Tests
{
    public class AdTests : GameTest
    {
        /// <summary>
        /// PlayerPrefs key under which the double-coins start is stored as a date and time string.
        /// The tests read it to see that a claim was recorded, and write it to fake a start some
        /// seconds back.
        /// </summary>
        const string DoubleCoinsStartKey = "<#DOUBLE_COINS_LAST_START_TIME_KEY#>";

        /// <summary>
        /// Log texts in arrival order, shared by Launch, Logged and the queue test's own filtered
        /// handler. xUnit builds a new instance for each test, so it starts empty every time.
        /// </summary>
        readonly List<string> _log = new List<string>();

        // A start of the app that keeps what it logs.
        void Launch(Action prepareSave = null) => Start(() =>
        {
            // The handler is added inside the start action, so the start-up lines that the config
            // test checks are caught too.
            Application.logMessageReceived += (text, stack, type) => _log.Add(text);
            prepareSave?.Invoke();
        });

        /// <summary>
        /// Counts only lines equal to the text, so a line with anything extra is not counted.
        /// </summary>
        int Logged(string text) => _log.FindAll(line => line == text).Count;

        static int WatchAdsCount => PlayerDataManager.Instance.PlayerData.watchAdsCount;

        // Double coins by a reward ad.
        [Fact]
        public void DoubleCoinsAdStartsFiveMinutesThatSurviveARestart()
        {
            // A save file of this test's own in the temp folder, named with a new GUID so that
            // runs don't share it. The finally block deletes it even when an assert fails.
            string save = Path.Combine(Path.GetTempPath(), "armyclash-ads-" + Guid.NewGuid() + ".json");
            try
            {
                // Both launches point PlayerPrefs at the same file, which is what lets the second
                // launch see the claimed timer.
                Launch(() => PlayerPrefs.FilePath = save);
                Run("wait 5");
                Assert.Equal(1, Global.Instance.doubleCoins);
                Run("call MainUi DoubleCoins");
                Assert.Contains("DoubleCoinsDialog", Run("screen"));
                Run("call DoubleCoinsDialog Claim");
                Run("wait 1");
                Assert.Equal(2, Global.Instance.doubleCoins);
                var screen = Run("screen");
                // Minutes and seconds left: about a second after a five-minute start the timer
                // reads 04:5x, so the pattern accepts 04 or 05 minutes.
                Assert.Matches(@"double_coins/timer/time_text: 0[45]:\d\d", screen);
                Assert.DoesNotContain("DoubleCoinsDialog", screen);
                Assert.NotEqual("", PlayerPrefs.GetString(DoubleCoinsStartKey));

                // The second launch claims nothing, so a doubleCoins of 2 and a running timer can
                // only come from the saved start.
                Launch(() => PlayerPrefs.FilePath = save);
                Run("wait 2");
                Assert.Equal(2, Global.Instance.doubleCoins);
                Assert.Matches(@"double_coins/timer/time_text: 0[45]:\d\d", Run("screen"));
            }
            finally
            {
                File.Delete(save);
            }
        }

        // The countdown runs on the device clock from the saved start: over at a restart after five minutes,
        // and at its end while the game runs.
        [Fact]
        public void DoubleCoinsEndAfterFiveMinutes()
        {
            // Writes a start some seconds back in local time, using the short date plus long time
            // form, then launches. For example, 301 puts the start one second past the five-minute
            // end.
            void StartedSecondsAgo(int seconds) => Launch(() =>
            {
                var start = DateTime.Now.AddSeconds(-seconds);
                PlayerPrefs.SetString(DoubleCoinsStartKey, start.ToShortDateString() + " " + start.ToLongTimeString());
            });

            // 301 s ago is one second past 300 s, so the game must come up with the boost already
            // over: factor 1 and no timer.
            StartedSecondsAgo(301);
            Run("wait 1");
            Assert.Equal(1, Global.Instance.doubleCoins);
            Assert.DoesNotContain("time_text", Run("screen"));

            // 298 s ago leaves about two seconds. The end listener is registered after this
            // launch, so it sees only this countdown's end.
            StartedSecondsAgo(298);
            int ends = 0;
            TimeCounterManager.Instance.RegisterEndEvent(TimeCounterManager.EndTimeType.DoubleCoins, () => ends++);
            Run("wait 1");
            Assert.Equal(2, Global.Instance.doubleCoins);
            Assert.Contains("time_text: 00:0", Run("screen"));
            // Real sleeps are needed because the countdown follows the device clock. Each wait 0.1
            // lets frames run so the game notices the end, and the 6 s deadline stops a countdown
            // that never ends from hanging the test.
            var deadline = DateTime.UtcNow.AddSeconds(6);
            while (Global.Instance.doubleCoins == 2 && DateTime.UtcNow < deadline)
            {
                System.Threading.Thread.Sleep(100);
                Run("wait 0.1");
            }
            Assert.Equal(1, Global.Instance.doubleCoins);
            Assert.DoesNotContain("time_text", Run("screen"));
            Run("wait 1");
            Assert.Equal(1, ends);                                                // once, not every frame after

            StartedSecondsAgo(240);                                               // claimed again while it runs: five minutes afresh
            Run("wait 5");
            Run("call MainUi DoubleCoins");
            Run("call DoubleCoinsDialog Claim");
            Run("wait 1");
            // Without a fresh start the timer would read about 00:59; after the new claim it must
            // read 04 or 05 minutes.
            Assert.Matches(@"time_text: 0[45]:\d\d", Run("screen"));
        }

        // Ads from the config through the Uparpu adapter and the SDK.
        [Fact]
        public void AdsRunFromTheConfigThroughUparpuAndTheSdk()
        {
            Launch();
            Run("wait 5");
            // Exact lines from the stub SDK with the ids and the banner's place and size taken
            // from the config, so any change in these strings fails the test.
            Assert.Contains("Initialize Ad:uparpu", _log);
            Assert.Contains("[AnyThink] init stub_app", _log);
            Assert.Contains("[AnyThink] show banner stub_banner at 380,1870 320x50", _log);
            Assert.True(AdManager.Instance.canShowInterstitialAd());
            Assert.True(AdManager.Instance.isRewardReady());

            // Returning to the foreground reaches exactly one listener and logs one interstitial
            // show tagged Comeback.
            Assert.Contains("foreground: 1 listener(s)", Run("foreground"));
            Assert.Equal(1, Logged("[Umeng] event Uparpu_Interstitial_Show {position=Comeback}"));

            Run("call MainUi DoubleCoins");
            Run("call DoubleCoinsDialog Claim");
            // The claim plays the reward ad at once. The count reads 1 both in memory and in the
            // saved JSON, so it was written to the save as well.
            Assert.Equal(1, Logged("[Umeng] event Uparpu_RewardedVideo_Show {position=MainUiDoubleCoinsRewardAd}"));
            Assert.Equal(1, WatchAdsCount);
            Assert.Contains("\"watchAdsCount\":1", PlayerPrefs.GetString(PlayerDataManager.PLAYER_DATA_KEY));
        }

        [Fact]
        public void RewardPaysOnlyWhenTheViewWasRewarded()
        {
            Launch();
            Run("wait 1");
            // Reaches the composite adapter through AdManager's private adAdapterInstance by
            // reflection, then takes the adapter registered as uparpu. A renamed field fails only
            // at run time.
            var composite = (CompositeAdAdapter)typeof(AdManager)
                .GetField("adAdapterInstance", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AdManager.Instance);
            var adapter = (UparpuAdAdapter)composite.GetAdAdapter("uparpu");
            int paid = 0;

            PlayAdManager.Instance.PlayRewardAd(AdTag.FreeZoneRewardAd, () => paid++);
            Assert.Equal(0, paid); // the close reaches the main thread on the next frame
            Engine.Step();
            Assert.Equal(1, paid);

            // the SDK's callbacks for the next view of the same listener: closed early, then rewarded before the close
            var sdk = new UparpuRewardCallback(adapter);
            // A close with no onReward before it leaves paid and WatchAdsCount at 1, so a close
            // alone pays nothing.
            sdk.onRewardedVideoAdPlayClosed("stub_reward", false);
            Engine.Step();
            Assert.Equal((1, 1), (paid, WatchAdsCount));
            // onReward then close steps both counters by one to 2: one payment for one rewarded
            // view.
            sdk.onReward("stub_reward");
            sdk.onRewardedVideoAdPlayClosed("stub_reward", false);
            Engine.Step();
            Assert.Equal((2, 2), (paid, WatchAdsCount));
        }

        [Fact]
        public void RewardPreloadSkipsAReadyAdAndOneStillShowing()
        {
            Launch();
            Run("wait 1");
            // Playing takes the loaded reward, so the next interval's preload has to request a new
            // one.
            PlayAdManager.Instance.PlayRewardAd(AdTag.FreeZoneRewardAd, null);
            const string load = "[AnyThink] load reward stub_reward";
            // The baseline includes the loads made during start-up, so only later loads are
            // counted.
            int loads = Logged(load);
            Run("wait 10"); // adLoadInterval
            Assert.Equal(loads + 1, Logged(load));
            Run("wait 10");
            Assert.Equal(loads + 1, Logged(load)); // ready: the interval's preload loads nothing
            loads++;

            PlayAdManager.Instance.PlayRewardAd(AdTag.FreeZoneRewardAd, null);
            AdManager.Instance.preloadRewardAd(); // before its close reaches the main thread: busy
            Assert.Equal(loads, Logged(load));
            Engine.Step();
            // Once the close is handled the ad is spent and not yet reloaded. The next 10 s
            // interval loads it, and it is ready again.
            Assert.False(AdManager.Instance.isRewardReady());
            Run("wait 10"); // adLoadInterval
            Assert.Equal(loads + 1, Logged(load));
            Assert.True(AdManager.Instance.isRewardReady());
        }

        [Fact]
        public void InterstitialsFollowTheFrequencyAndAreSkippedAfterTripleCoinsAndNoAds()
        {
            Launch();
            Run("wait 1");
            var ads = PlayAdManager.Instance;
            int closed = 0;
            // Shown reads the count of shown interstitials from PlayerPrefs, while closed counts
            // every callback, including those for calls that show nothing.
            int Shown() => PlayerPrefs.GetInt("InterstitialShowCount");
            void Play() => ads.PlayInterstitialAd(AdTag.BattleEnd, () => closed++);

            Play();
            Assert.Equal((0, 1), (Shown(), closed)); // interstitialAdFrequency 2: every second call shows
            Play();
            Assert.Equal((1, 2), (Shown(), closed));
            Run("wait 10");

            // After a reward ad from the triple-coins button, two calls show nothing, although the
            // frequency would show one of them; both still call back.
            ads.RecordRewardAdIsPlayedByThreeButton();
            Play();
            Play();
            Assert.Equal((1, 4), (Shown(), closed));

            // With the flag cleared, buying the NoAds item (shop row 1) again stops both calls
            // from showing, so Shown stays at 1.
            ads.ResetRewardAdPlayedFlag();
            Run("call MainUi Shop");
            Run("wait 1");
            Run("call ShopUi BuyButtonClick 1"); // NoAds
            Play();
            Play();
            Assert.Equal((1, 6), (Shown(), closed));
        }

        [Fact]
        public void QueueAdAdapterRotatesPlacementsThroughUparpu()
        {
            // This test never launches the game, so it adds its own handler and keeps only reward
            // and interstitial load lines.
            Application.logMessageReceived += (text, stack, type) =>
            {
                if (text.StartsWith("[AnyThink] load r") || text.StartsWith("[AnyThink] load i")) _log.Add(text);
            };
            // Placements are given as reward, interstitial, reward. Each preload takes the next
            // placement of its type, so the second reward preload loads queue_reward_2, not
            // queue_reward_1 again.
            var queue = new QueueAdAdapter();
            queue.init(1, 1, new List<AdPlacementConfig>
            {
                new AdPlacementConfig { adID = "uparpu", placementID = "queue_reward_1", type = AdType.REWARD_AD },
                new AdPlacementConfig { adID = "uparpu", placementID = "queue_interstitial", type = AdType.INTERSTETIAL_AD },
                new AdPlacementConfig { adID = "uparpu", placementID = "queue_reward_2", type = AdType.REWARD_AD }
            });
            queue.preloadRewardVideoAd(true, null);
            queue.preloadInterstitialAd(1080, 1920, true, null);
            queue.preloadRewardVideoAd(true, null);
            Assert.Equal(new[]
            {
                "[AnyThink] load reward queue_reward_1",
                "[AnyThink] load interstitial queue_interstitial",
                "[AnyThink] load reward queue_reward_2"
            }, _log);
        }
    }
}
