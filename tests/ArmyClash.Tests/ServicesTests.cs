/*
 * Checks the game's services end to end through the scene that GameTest builds: sound and shake
 * settings, the buy-coins dialog, the debug panel, the tutorial, fetching and choosing the remote
 * config, event tracking, the reminder and update check, and error reporting. Saved prefs go to a
 * JSON file in a per-test temporary directory, so a second Start acts as a restart on the same
 * save. The remote config is read from local files by pointing configURL at them, and Dispose
 * restores the URL and deletes the directory. Much of the evidence is what the game prints to
 * standard output, captured with Printed and matched with regular expressions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AlroZa;
using Config;
using DefaultNamespace;
using RenteNor.BuildTools.Config;
using RenteNor.Config;
using UnityEngine;
using Xunit;

namespace ArmyClash.Tests
{
    /// <summary>Settings, buy-coins, debug panel, tutorial, remote config, tracking and services.</summary>
    public class ServicesTests : GameTest, IDisposable
    {
        // ErrorReport posts to ERROR_REPORT_URL: in this test process a port of this machine, never the code's own server
        static readonly int ReportPort = FreePort();

        /// <summary>
        /// A module initializer runs when the test assembly loads, before any test. Every
        /// ErrorReport created later therefore finds this local address in the environment.
        /// </summary>
        [ModuleInitializer]
        internal static void ReportToThisMachine() =>
            Environment.SetEnvironmentVariable("ERROR_REPORT_URL", "http://127.0.0.1:" + ReportPort + "/report");

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// directory and the configURL as it was before that test changed it.
        /// </summary>
        readonly string _dir = Directory.CreateTempSubdirectory("armyclash-services").FullName;
        readonly string _configUrl = AppConfig.Instance.GetLocalizedConfig().configURL;

        /// <summary>
        /// Hides GameTest.Dispose. Because the class lists IDisposable again, xUnit calls this
        /// method, which first resets the engine and then restores the URL and removes the
        /// directory.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            AppConfig.Instance.GetLocalizedConfig().configURL = _configUrl;
            Directory.Delete(_dir, true);
        }

        // ---------------------------------------------------------------- settings and feedback

        [Fact]
        public void SoundAndShakeSwitchesAreSavedMuteThePooledSourcesAndSurviveARestart()
        {
            // Start's delegate sets the path before the scene is built, so the game loads and
            // writes its prefs in this file.
            string save = Path.Combine(_dir, "save.json");
            Start(() => PlayerPrefs.FilePath = save);
            Run("wait 1");
            // By default the music plays looped at volume 0.25. The calls that follow switch sound
            // and shake off and request a click sound while muted.
            var music = Sources().Single(s => s.clip.name == "music");
            Assert.True(music.loop && music.isPlaying);
            Assert.Equal(0.25f, music.volume);
            Run("call MainUi Sound");
            Run("call MainUi Shake");
            Run("call ButtonClickPlaySound OnPointerDown");
            Assert.All(Sources(), s => Assert.Equal(0f, s.volume));          // muted while sound is off

            Start(() => PlayerPrefs.FilePath = save);                         // a restart on the saved prefs
            Run("wait 1");
            // The "_close" objects show that both switches came back off from the saved prefs.
            Assert.NotNull(GameObject.Find("UI/MainUi/sound/sound_close"));
            Assert.NotNull(GameObject.Find("UI/MainUi/shake/shake_close"));
            Assert.False(SoundsAndShakeManager.Instance.ShakeIsOpen);
            music = Sources().Single(s => s.clip.name == "music");
            Assert.Equal(0f, music.volume);
            // Switching sound on again restores the music to 0.25.
            Run("call MainUi Sound");
            Assert.Null(GameObject.Find("UI/MainUi/sound/sound_close"));
            Assert.Equal(0.25f, music.volume);

            Run("call ButtonClickPlaySound OnPointerDown");
            var click = Sources().Single(s => s.clip.name == "button");
            Run("wait 1.5");                                                  // the clip ended: back in the pool
            Assert.False(click.gameObject.activeSelf);
            // A second click reuses the pooled source instead of adding one, which leaves exactly
            // two sources: music and the button sound.
            Run("call ButtonClickPlaySound OnPointerDown");
            Assert.True(click.isPlaying);
            Assert.Equal(2, Sources().Length);
        }

        [Fact]
        public void ClosedMusicStaysOffOverARestartUntilOpened()
        {
            string save = Path.Combine(_dir, "save.json");
            Start(() => PlayerPrefs.FilePath = save);
            // CloseMusic is checked to persist on its own: after the restart the music stays off
            // until OpenMusic is called.
            Run("call SoundsAndShakeManager CloseMusic");
            Assert.DoesNotContain(Sources(), s => s.clip.name == "music" && s.isPlaying);
            Start(() => PlayerPrefs.FilePath = save);
            Run("wait 1");
            Assert.DoesNotContain(Sources(), s => s.clip.name == "music" && s.isPlaying);
            Run("call SoundsAndShakeManager OpenMusic");
            Assert.Contains(Sources(), s => s.clip.name == "music" && s.isPlaying);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HitsVibrateThroughTheAndroidVibratorOnlyWhileShakeIsOn(bool shakeOn)
        {
            Start();
            Run("wait 1");
            // With shake off, a 25 s fight must print no vibrate call; with it on, the fight must
            // print at least one. The victory event proves hits happened in both runs.
            if (!shakeOn) Run("call MainUi Shake");
            string output = Printed(() =>
            {
                Run("call MainUi Fight");
                Run("wait 25");
            });
            Assert.Contains("[Umeng] event Victory", output);                 // soldiers did hit each other
            // Counts only the printed platform vibrate calls with argument 50; all other output is
            // ignored.
            int vibrations = Regex.Matches(output, @"\[android\] \S+getSystemService\.vibrate\(50\)").Count;
            if (shakeOn) Assert.True(vibrations > 0);
            else Assert.Equal(0, vibrations);
        }

        // ---------------------------------------------------------------- buy coins

        [Fact]
        public void BuyCoinsDialogLogsPriceAndAmountAndCloses()
        {
            Start();
            Run("wait 1");
            // Opening the dialog hides the fight button. Buying item 2 prints its price and
            // amount, closes the dialog, shows the button again and leaves 300 coins on screen.
            Run("call MainUi BuyCoin");
            Assert.Contains("BuyCoinsDialog", Run("screen"));
            Assert.Null(GameObject.Find("UI/MainUi/startFightButton"));
            string output = Printed(() => Run("call BuyCoinsDialog BuyCoin 2"));
            Assert.Contains("花费 48    获得 100000 金币", output);
            var screen = Run("screen");
            Assert.DoesNotContain("BuyCoinsDialog", screen);
            Assert.Contains("UI/MainUi/coins/coins_count: 300", screen);
            Assert.NotNull(GameObject.Find("UI/MainUi/startFightButton"));
        }

        // ---------------------------------------------------------------- debug panel

        [Fact]
        public void DebugPanelAppliesAndSavesTypedLevelAndCoinsAndRefusesANonNumber()
        {
            string save = Path.Combine(_dir, "save.json");
            Start(() => PlayerPrefs.FilePath = save);
            Run("wait 1");
            // ClickCoins opens the debug panel. Level 3 and 500 coins are applied, then the typed
            // word makes integer parsing throw, which the host reports as "exception:
            // FormatException".
            Run("call MainUi ClickCoins");
            Run("type DebugUi.levelInput 3");
            Run("call DebugUi jumpLevel");
            Run("type DebugUi.moneyInput 500");
            Run("call DebugUi giveMoney");
            Run("type DebugUi.moneyInput many");
            Assert.Contains("exception: FormatException", Run("call DebugUi giveMoney"));
            Run("call DebugUi hide");
            // A second hide finds no active panel, which shows that the first hide closed it.
            Assert.Contains("no active DebugUi", Run("call DebugUi hide"));

            // After a restart on the same save, the screen shows level 3 and 800 coins: the 300 on
            // screen at start plus the 500 typed.
            Start(() => PlayerPrefs.FilePath = save);
            Run("wait 1");
            var screen = Run("screen");
            Assert.Contains("UI/MainUi/title/count: 3", screen);
            Assert.Contains("UI/MainUi/coins/coins_count: 800", screen);
        }

        // ---------------------------------------------------------------- tutorial

        [Fact]
        public void TutorialShowsItsStepsOnePerTapThenHides()
        {
            Start();
            Run("wait 1");
            // The tips in display order; each tap on the guide advances one step, and after the
            // last the mask is gone. The verbatim strings keep a backslash followed by n, so the
            // screen dump must print a line break inside a text in that escaped form.
            foreach (var tip in new[] { @"让指针停在中\n心加强军队", "点击按钮进攻", "点击这里购买士兵", @"拖拽同等级的\n士兵来升级" })
            {
                Assert.Contains("UI/Guide/mask/tips: " + tip + "\n", Run("screen").Replace("\r", ""));
                Run("call Guide OnPointerDown");
            }
            Assert.DoesNotContain("UI/Guide/mask", Run("screen"));
        }

        [Fact]
        public void TutorialStaysOffAtLevelOneOnceTheConfigSaysNoGuide()
        {
            string save = Path.Combine(_dir, "save.json");
            UseConfig(Config(configs => configs[0]["needGuide"] = false));
            Start(() => PlayerPrefs.FilePath = save);
            Run("wait 1");
            Assert.Contains("UI/Guide/mask/tips", Run("screen"));            // set up before the config came: the default (on)
            // Saves a level past the first before the restart, so the next start is not at level
            // 1.
            JumpLevel(2);

            UseConfig(Config(configs => configs[0]["needGuide"] = false));
            Start(() => PlayerPrefs.FilePath = save);                         // level 2: no tutorial
            Run("wait 1");
            // Returning to level 1 through the debug panel, then fighting and going back, sets
            // level 1 up again with the config already loaded. The guide must then stay hidden.
            JumpLevel(1);
            Run("call MainUi Fight");
            Run("wait 3");
            Run("call FightUi Back");                                         // level 1 set up again, the config loaded
            Run("wait 3");
            var screen = Run("screen");
            Assert.Contains("UI/MainUi/title/count: 1", screen);
            Assert.DoesNotContain("UI/Guide/mask", screen);
        }

        // ---------------------------------------------------------------- remote config

        [Fact]
        public void FailedConfigFetchRetriesEveryFiveSecondsWithDefaultsUntilLoadedThenSavesTheLabel()
        {
            string file = Path.Combine(_dir, "config.json");                 // nothing there yet
            // With no file at that path every fetch fails, so the game keeps its default config
            // and retries.
            UseConfig(null, file);
            string output = Printed(() =>
            {
                Start();
                Run("wait 11");
            });
            Assert.Equal(3, Regex.Matches(output, "config url:").Count);      // at 0, 5 and 10 s
            // No user label is saved while no config has loaded.
            Assert.Equal("", PlayerPrefs.GetString("userLabel"));
            Run("call MainUi ClickCoins");                                    // defaults: debugOn is off
            Assert.Contains("no active DebugUi", Run("call DebugUi hide"));

            File.WriteAllText(file, "not a config");                        // fetched but not parsed: retried too
            Run("wait 5");
            Assert.Equal("", PlayerPrefs.GetString("userLabel"));
            // Two configs: A with ratio 0 and debugOn off, and B with ratio 100 whose debugOn
            // comes unchanged from the file, because it was cloned before A was edited. B is drawn
            // and saved, and its debugOn lets the panel open.
            File.WriteAllText(file, Config(configs =>
            {
                configs.Add(configs[0].DeepClone());
                configs[0]["userLabel"] = "A";
                configs[0]["labelRatio"] = 0;
                configs[0]["debugOn"] = false;
                configs[1]["userLabel"] = "B";
                configs[1]["labelRatio"] = 100;
            }));
            Run("wait 5");
            Assert.Equal("B", PlayerPrefs.GetString("userLabel"));           // chosen by labelRatio, saved
            Run("call MainUi ClickCoins");                                    // B's debugOn
            Assert.DoesNotContain("error", Run("call DebugUi hide"));
        }

        [Theory]
        [InlineData("A", 0, 100, "A")]     // the saved label wins
        [InlineData("", 0, 100, "B")]      // no label: drawn by labelRatio
        [InlineData("", 0, 0, "A")]        // ratios that never reach the draw: the first config
        public void ConfigIsChosenByUserLabelElseByLabelRatio(string label, int ratioA, int ratioB, string expected)
        {
            var group = new GameConfigGroup<ArmyClashConfig>
            {
                configs = new[]
                {
                    new ArmyClashConfig { userLabel = "A", labelRatio = ratioA },
                    new ArmyClashConfig { userLabel = "B", labelRatio = ratioB }
                }
            };
            // Calls the chooser directly with no scene, so only the label and the two ratios
            // decide the result.
            Assert.Equal(expected, group.GetConfigByLabel(label).userLabel);
        }

        // ---------------------------------------------------------------- tracking

        [Fact]
        public void GameEventsAndLevelsReachUmengThroughDataTrackingManager()
        {
            Start();
            Run("wait 1");
            // Opening the shop and starting a fight must print the shop event with an empty
            // parameter map, the battle start with its level, and a level-start line for level 1.
            string output = Printed(() =>
            {
                Run("call MainUi Shop");
                Run("wait 1");
                Run("call ShopUi Back");
                Run("wait 1");
                Run("call MainUi Fight");
            });
            Assert.Contains("[Umeng] event OpenShop {}", output);
            Assert.Contains("[Umeng] event BattleStart {level=1}", output);
            Assert.Contains("[Umeng] startLevel 1", output);
        }

        [Theory]
        [InlineData("BattleStart", "[Umeng] startLevel 4")]
        [InlineData("BattleFinish", "[Umeng] finishLevel 4")]
        [InlineData("BattleFail", "[Umeng] failLevel 4")]
        [InlineData("Other", "")]
        public void UmengTrackerSendsTheThreeBattleLevelTypesOnly(string type, string sent)
        {
            // Built without a scene. Only the three battle types print a level line carrying the
            // level text, and any other type prints nothing.
            var tracker = new UmengDataTracker("key");
            Assert.Equal(sent, Printed(() => tracker.trackLevel(type, "4")).Trim());
        }

        // ---------------------------------------------------------------- services

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LoadedConfigSchedulesTheReminderAndHandsTheUpdateCheckToAndroidWhenOn(bool on)
        {
            // Both switches are set together, so each run expects either both the daily reminder
            // and the update check, once each within a second of play, or neither. The update
            // address must carry a 13-digit t parameter.
            UseConfig(Config(configs =>
            {
                configs[0]["notificationOn"] = on;
                configs[0]["updateOn"] = on;
            }));
            Start();
            string output = Printed(() => Run("wait 1"));
            Assert.Equal(on ? 1 : 0, Regex.Matches(output,
                @"NotificationPlugin\.scheduleDaily\(com\.unity3d\.player\.UnityPlayer\.currentActivity, 1, ""士兵们在等你"", ""[^""]+"", 20\)").Count);
            Assert.Equal(on ? 1 : 0, Regex.Matches(output,
                @"AppUpdatePlugin\.GetInstance\.checkUpdate\(""https://example\.com/armyclash/update\?t=\d{13}""\)").Count);
        }

        [Fact]
        public void ALoggedErrorIsFramedAndPostedOnceToTheReportAddress()
        {
            // The listener's loop collects request bodies here; TryTake with a timeout waits up to
            // 5 s for the game's post.
            var posts = new BlockingCollection<byte[]>();
            int port = FreePort();                                            // its own: no other test's late report lands here
            Environment.SetEnvironmentVariable("ERROR_REPORT_URL", "http://127.0.0.1:" + port + "/report");
            using var listener = Listen(port, posts);
            Start();
            Run("wait 1");
            Run("call MainUi ClickCoins");
            Run("type DebugUi.moneyInput many");
            Run("call DebugUi giveMoney");                                    // int.Parse throws: logged as an exception
            Assert.True(posts.TryTake(out var body, 5000));
            // Body layout from the asserts: two bytes holding the whole body length big-endian,
            // then the UTF-8 message, then two trailing bytes left out of the message. A 300-byte
            // body would start 0x01 0x2C.
            string message = Encoding.UTF8.GetString(body, 2, body.Length - 4);
            Assert.Equal(body.Length, (body[0] << 8) | body[1]);              // big-endian length first
            Assert.StartsWith("APPIdentifier:com.armyclash.game\nTime:", message);
            Assert.Contains("\nErrorCondition:FormatException: The input string 'many' was not in a correct format.\nErrorStackTrace", message);

            // Waits out the gap between reports. The second error within 0.1 s and the repeated
            // FormatException are not posted, so exactly one more body arrives and none follows
            // within a second.
            Thread.Sleep(200);
            Debug.LogError("first of a burst");
            Debug.LogError("second of the burst");                            // within 0.1 s: skipped
            Thread.Sleep(200);
            Run("call DebugUi giveMoney");                                    // the same error again: skipped
            Assert.True(posts.TryTake(out body, 5000));
            Assert.Contains("ErrorCondition:first of a burst\n", Encoding.UTF8.GetString(body));
            Assert.False(posts.TryTake(out _, 1000));
        }

        // ---------------------------------------------------------------- helpers

        static AudioSource[] Sources() => SoundsAndShakeManager.Instance.GetComponentsInChildren<AudioSource>(true);

        /// <summary>
        /// Sets the level through the debug panel and closes it; the debug panel test shows that a
        /// level applied this way is saved for the next Start.
        /// </summary>
        void JumpLevel(int level)
        {
            Run("call MainUi ClickCoins");
            Run("type DebugUi.levelInput " + level);
            Run("call DebugUi jumpLevel");
            Run("call DebugUi hide");
        }

        /// <summary>The config stand-in's file with its configs changed.</summary>
        static string Config(Action<JsonArray> change)
        {
            // Reads the config file copied next to the test binaries, lets the caller edit its
            // configs array, and returns the edited JSON as text.
            var group = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "stubs/config/ArmyClash.json")));
            change(group["configs"].AsArray());
            return group.ToJsonString();
        }

        /// <summary>The game's next start fetches its remote config afresh from this file (written now when json is given).</summary>
        void UseConfig(string json, string file = null)
        {
            // A fresh file name per call, so a later start never reads a config written for an
            // earlier one. The "file:" address points the game's fetch at the local path.
            file ??= Path.Combine(_dir, Guid.NewGuid() + ".json");
            if (json != null) File.WriteAllText(file, json);
            AppConfig.Instance.GetLocalizedConfig().configURL = "file:" + file;
        }

        static int FreePort()
        {
            // Port 0 lets the operating system pick a free loopback port. The socket is then
            // stopped so the caller can bind that port next.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        /// <summary>An HTTP listener on 127.0.0.1 that keeps each request's body and answers "ok".</summary>
        static HttpListener Listen(int port, BlockingCollection<byte[]> bodies)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The loop runs on a thread-pool task while the listener is listening. It copies each
            // request body in full, stores it, and answers "ok".
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    bodies.Add(body.ToArray());
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("ok"));
                    context.Response.Close();
                }
            });
            return listener;
        }
    }
}
