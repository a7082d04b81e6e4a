/*
 * Plays whole fights through the GameTest harness and checks what follows: the aim judge and its
 * accuracy, the win or loss panel, coins from kills, the triple-coins ad with its ad level, level
 * progress, interstitials and the daily tasks. Save and Tasks write PlayerData and the task model
 * into PlayerPrefs inside the action given to Start. The tests then issue call, wait and screen
 * commands and read results from the screen text, the scene and the saves through SavedPlayer and
 * SavedTasks. FightToEnd is the shared path from the shot to the result panel.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Battle.Controller;
using Data;
using Model;
using UI.UiControllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ArmyClash.Tests
{
    /// <summary>Fighting a level, collecting after it, tripling the coins by an ad, and the daily tasks.</summary>
    public class FightTests : GameTest
    {
        /// <summary>
        /// Path of the triple-coins button. It is passed to ThriceButtonClick and looked up to
        /// check that the button is locked after use.
        /// </summary>
        const string ThreeButton = "UI/FightUi/daily_objectives/ads_level/three_button";

        /// <summary>A save at that level with these squads (row, col, squadId, level) on open grids.</summary>
        static void Save(int level, int fightAdLevel = 1, int adCount = 0, params (int row, int col, int squad, int lv)[] squads)
        {
            // Coins are fixed at 300 so tests can add the fight's coins to that; every cell starts
            // closed, and only cells given a squad are opened.
            var data = new PlayerData { currentLevel = level, coin = 300, fightAdLevel = fightAdLevel, currentFightAdCount = adCount };
            data.playerGridDatas = Enumerable.Range(0, Global.GRID_ROWS * Global.GRID_COLS).Select(i => new PlayerGridData { row = i / Global.GRID_COLS, col = i % Global.GRID_COLS }).ToArray();
            // With no squads given, the save holds the two level-1 blades on (3, 3) and (2, 3).
            if (squads.Length == 0) squads = new[] { (3, 3, 100, 1), (2, 3, 100, 1) };
            foreach (var (row, col, squad, lv) in squads)
            {
                var grid = data.GetGrid(row, col);
                grid.opened = true;
                grid.squadId = squad;
                grid.level = lv;
            }
            PlayerPrefs.SetString(PlayerDataManager.PLAYER_DATA_KEY, JsonUtility.ToJson(data));
        }

        /// <summary>Today's tasks (describe, number, process) as drawn earlier the same day.</summary>
        static void Tasks(DateTime day, params (int describe, float number, float process)[] tasks)
        {
            // Task i gets a reward of 100 << i, so 100, 200 and 400 for three tasks, and the title
            // "task " plus its describe id; both show on the result panel.
            var model = new DailyTaskModel
            {
                tasks = tasks.Select((t, i) => new DailyTaskItemModel
                    { describe = t.describe, number = t.number, process = t.process, rewards = 100 << i, taskTitle = "task " + t.describe }).ToArray()
            };
            PlayerPrefs.SetString(Global.DAILY_TASK_KEY, JsonUtility.ToJson(model));
            // The same model also goes under the _REC suffix, which tests read to see counted
            // progress. The last-play date set to day decides whether these count as today's
            // tasks.
            PlayerPrefs.SetString(Global.DAILY_TASK_KEY + "_REC", JsonUtility.ToJson(model));
            PlayerPrefs.SetString(Global.LAST_PLAY_GAME_TIME_KEY, day.ToShortDateString());
        }

        static DailyTaskModel SavedTasks(string suffix = "") =>
            JsonUtility.FromJson<DailyTaskModel>(PlayerPrefs.GetString(Global.DAILY_TASK_KEY + suffix));

        static PlayerData SavedPlayer() =>
            JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString(PlayerDataManager.PLAYER_DATA_KEY));

        /// <summary>
        /// Takes the first number after the coin label's path. If the label is missing, int.Parse
        /// gets an empty string and throws, which fails the test.
        /// </summary>
        static int FightCoins(string screen) =>
            int.Parse(Regex.Match(screen, @"coin_text/count_text: (\d+)").Groups[1].Value);

        /// <summary>Shoots, lets both troops fight it out, and returns the screen once the result panel is up.</summary>
        string FightToEnd()
        {
            Run("call MainUi Fight");
            Run("wait 2");
            // Waits up to 120 s while Fighting holds, and the assert then fails a fight that never
            // ends instead of looping on.
            for (int i = 0; i < 120 && BattleController.Instance.Fighting; i++) Run("wait 1");
            Assert.False(BattleController.Instance.Fighting);
            // Another 8 s lets the result panel and its coin count settle before the screen is
            // read.
            Run("wait 8");
            return Run("screen");
        }

        [Fact]
        public void LevelOneIsWonWithTheDefaultSquadsAndKillsPayThroughTheResultPanel()
        {
            // Three of today's tasks. The victory counts the first, describe 103, to 1/3, and the
            // second shows a reward of 200 from 100 << 1.
            Start(() => Tasks(DateTime.Today, (103, 3, 0), (102, 4, 0), (101, 6, 0)));
            Run("wait 3");
            Run("call MainUi Fight");
            Run("wait 1");
            Assert.Matches("UI/judge_tips/text: (完美出击|很好|哎呀)", Run("screen"));
            Run("wait 1");
            Assert.Equal(1.3f, BattleController.Instance.PlayerTroop.Accuracy);     // level 1 always fights perfect

            var screen = FightToEnd();
            Assert.True(BattleController.Instance.PlayerTroop.OpponentTroop.IsAllDead());
            Assert.Contains("ui: FightUi", screen);
            var title = GameObject.Find("UI/FightUi/title").GetComponent<Image>();
            Assert.Equal("title_victory", title.sprite.name);
            Assert.All(Global.Instance.victoryEffects, e => Assert.True(e.activeSelf));
            // four level-1 blades at 10 coins each, times the rolled score multiplier
            var coins = FightCoins(screen);
            // Multipliers of 1, 2 or 3 give 40, 80 or 120. Above 40 the label shows coins / 40, so
            // 120 shows x3.
            Assert.Contains(coins, new[] { 40, 80, 120 });
            if (coins > 40) Assert.Contains("multiplier_text: x" + coins / 40, screen);
            Assert.Contains("daily_objectives/task_1/describe: task 103", screen);
            Assert.Contains("daily_objectives/task_1/progress/progress_text: 1/3", screen);
            Assert.Contains("daily_objectives/task_2/reward/reward_text: 200", screen);
            Assert.Contains("daily_objectives/next_button/text: 下一关", screen);
        }

        [Fact]
        public void EverySoldierKindFightsAsItsClassSays()
        {
            // One level-1 squad of each kind, id 100 to 700, along row 3 in columns 0 to 6; k = 3
            // puts id 300 in column 2.
            Start(() => Save(5, squads: Enumerable.Range(1, 7).Select(k => (3, k - 1, k * 100, 1)).ToArray()));
            Run("wait 3");
            Run("call MainUi Fight");
            Run("wait 2");
            var seen = new System.Collections.Generic.HashSet<string>();
            // Samples every 0.05 s for up to 60 s of game time. It records the weapon types on the
            // player's side and whether a bomb or spell effect exists at that moment.
            for (int i = 0; i < 1200 && BattleController.Instance.Fighting; i++)
            {
                Run("wait 0.05");
                foreach (var weapon in UnityEngine.Object.FindObjectsOfType<Battle.Soldier.Weapon.BaseWeapon>())
                    if (weapon.attachingSoldier.Troop.IsPlayer) seen.Add(weapon.GetType().Name);
                foreach (var fx in new[] { "bomb_fx(Clone)", "magician_fx(Clone)" })
                    if (GameObject.Find(fx) != null) seen.Add(fx);                // where a bomb or a spell landed
            }
            // archers' arrows, bombers' bombs and magicians' spells fly and land; blades, spears, hammers and
            // shields strike hand to hand, and together they beat the level
            Assert.Equal(new[] { "ArcherArrow", "Bomb", "Magician", "bomb_fx(Clone)", "magician_fx(Clone)" }, seen.OrderBy(x => x, StringComparer.Ordinal));
            Assert.True(BattleController.Instance.PlayerTroop.OpponentTroop.IsAllDead());
        }

        [Fact]
        public void MuchStrongerLevelIsLostAndNextKeepsTheLevel()
        {
            // Level 30 against only the two default blades: the player's troop loses.
            Start(() => Save(30));
            Run("wait 3");
            var screen = FightToEnd();
            Assert.True(BattleController.Instance.PlayerTroop.IsAllDead());
            Assert.Equal("title_failure", GameObject.Find("UI/FightUi/title").GetComponent<Image>().sprite.name);
            Assert.False(Global.Instance.victoryEffects[0].activeSelf);
            Assert.Contains("daily_objectives/next_button/text: 再 战 ！", screen);
            var coins = FightCoins(screen);

            // Next after a loss keeps level 30 and still adds the fight's coins, both on screen
            // and in the save.
            Run("call FightUi NextButtonClick");
            Run("wait 3");
            screen = Run("screen");
            Assert.Contains("UI/MainUi/title/count: 30", screen);
            Assert.Contains("UI/MainUi/coins/coins_count: " + (300 + coins), screen);
            Assert.Equal(30, SavedPlayer().currentLevel);
        }

        [Theory]
        [InlineData(0, "完美出击", 1.2f, 1.3f, 1)]
        [InlineData(0.2, "很好", 0.5f, 1.2f, 0)]
        [InlineData(0.45, "哎呀", 0f, 0.5f, 0)]
        public void JudgeArrowAngleGivesTheAccuracyBand(double wait, string tip, float min, float max, int perfects)
        {
            // Task 0 has describe 105, and its process counts perfect shots. Only the 0 s wait, a
            // perfect, raises it to 1.
            Start(() =>
            {
                Save(3);
                Tasks(DateTime.Today, (105, 4, 0), (103, 3, 0), (101, 6, 0));
            });
            Run("wait 3");
            Run("call JudgeController ResetAngle");                        // the arrow at the centre
            // The invariant culture keeps the decimal point, so 0.2 is never sent as 0,2.
            Run("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Run("call MainUi Fight");
            Run("wait 1");
            Assert.Contains("UI/judge_tips/text: " + tip, Run("screen"));
            Run("wait 1");
            var accuracy = BattleController.Instance.PlayerTroop.Accuracy;   // above maxPerfectAttack the shot counts
            Assert.InRange(accuracy, min, max);
            Assert.Equal(perfects, SavedTasks("_REC").tasks[0].process);
        }

        [Fact]
        public void ARatingShownAgainTakesThePlaceOfTheOneShowing()
        {
            Start();
            Run("wait 3");
            var tips = UI.GlobalUiTipsManager.Instance;
            // The second rating comes 0.3 s into the first. At 0.7 s the second's label shows and
            // the first's effect is gone, so it replaced the first rather than queueing; a second
            // later its own effect is gone too.
            tips.ShowJudgeTips("很好", 1);
            Run("wait 0.3");
            tips.ShowJudgeTips("完美出击", 0);
            Run("wait 0.4");                                               // the first label would have faded by now
            Assert.Contains("UI/judge_tips/text: 完美出击", Run("screen"));
            Assert.Null(GameObject.Find("judge_good_fx(Clone)"));          // the first rating's effect went with it
            Run("wait 1");
            Assert.Null(GameObject.Find("judge_perfect_fx(Clone)"));
        }

        [Fact]
        public void AnArrowThatReachesTheGroundAsItTouchesItHitsOnce()
        {
            // One level-1 archer (id 200) on (3, 3).
            Start(() => Save(5, squads: new[] { (3, 3, 200, 1) }));
            Run("wait 3");
            var archer = UnityEngine.Object.FindObjectOfType<Battle.Soldier.ArcherSoldier>();
            var enemy = archer.Troop.OpponentTroop.RandomSoldier();
            float EnemyHp() => UnityEngine.Object.FindObjectsOfType<Battle.Soldier.BaseSoldier>().Where(s => !s.Troop.IsPlayer).Sum(s => s.hp);
            float hp = EnemyHp();
            // The arrow is made 0.05 below an enemy's position with a range of 1.5, so it already
            // touches its target when it appears.
            var arrow = UnityEngine.Object.Instantiate(Global.Instance.archerArrow, enemy.transform.position + Vector3.down * 0.05f, Quaternion.identity)
                .AddComponent<Battle.Soldier.Weapon.ArcherArrow>();
            arrow.attachingSoldier = archer;
            arrow.attackRange = 1.5f;
            Run("wait 0.1");
            // One hit only: the enemy side's total hp falls by exactly ceil(attackPower ×
            // Accuracy). For example, a power of 10 at accuracy 1.25 would take 13.
            Assert.Equal(hp - (float)Math.Ceiling(archer.attackPower * archer.Troop.Accuracy), EnemyHp());
        }

        [Fact]
        public void KillRewardsAreDoubledWhileDoubleCoinsRuns()
        {
            Start();
            Run("wait 3");
            // Starts the double-coins time directly, then fights level 1 in 0.1 s steps so the
            // coin label is read before the multiplier roll ends.
            Run("call TimeCounterManager StartDoubleCoinsTime");
            Run("call MainUi Fight");
            Run("wait 2");
            for (int i = 0; i < 120 && BattleController.Instance.Fighting; i++) Run("wait 0.1");
            Run("wait 1");                                                 // the last coin label lands, the roll has not ended
            // 40 coins from kills, doubled to 80 by the running boost.
            Assert.Equal(80, FightCoins(Run("screen")));
        }

        [Fact]
        public void NextAfterVictoryCreditsTheCoinsAndSetsUpTheNextLevel()
        {
            Start();
            Run("wait 3");
            var coins = FightCoins(FightToEnd());
            Run("call FightUi NextButtonClick");
            Run("wait 3");
            var screen = Run("screen");
            Assert.Contains("ui: MainUi", screen);
            Assert.Contains("UI/MainUi/title/count: 2", screen);
            Assert.Contains("UI/MainUi/coins/coins_count: " + (300 + coins), screen);
            var saved = SavedPlayer();
            Assert.Equal(2, saved.currentLevel);
            Assert.Equal(300 + coins, saved.coin);
            // The expected enemy count comes from level 2's own squad file under Resources, so it
            // follows the data.
            var level2 = JsonUtility.FromJson<SquadModel>(Resources.Load<TextAsset>("Data/Squads/Enemy/2").text);
            Assert.Equal(level2.soldiers.Length, BattleController.Instance.PlayerTroop.OpponentTroop.soldiers.Count);
            Assert.False(BattleController.Instance.PlayerTroop.IsAllDead());
        }

        [Theory]
        [InlineData(5, 6)]
        [InlineData(30, 30)]                                               // the last enemy level file
        public void PassingALevelStopsAtTheLastLevel(int level, int next)
        {
            Start(() => Save(level));
            Run("wait 3");
            // Called directly without a fight, so only the step to the next level is tested.
            Run("call LevelManager CurrentLevelPassed");
            Assert.Equal(next, SavedPlayer().currentLevel);
        }

        [Theory]
        [InlineData(3, false)]
        [InlineData(4, true)]
        public void LeavingFightsShowsInterstitialsOnlyAboveTheMinimumLevel(int level, bool shown)
        {
            Start(() => Save(level));
            Run("wait 3");
            // The text Printed returns is searched for the show line. Two rounds of Fight then
            // Back make the second call, the one the frequency shows.
            var printed = Printed(() =>
            {
                for (int i = 0; i < 2; i++)                                // every second call shows one
                {
                    Run("call MainUi Fight");
                    Run("wait 2");
                    Run("call FightUi Back");
                    Run("wait 3");
                }
            });
            Assert.Equal(shown, printed.Contains("show interstitial"));
            // Leaving by Back keeps the level.
            Assert.Contains("UI/MainUi/title/count: " + level, Run("screen"));
        }

        [Fact]
        public void WinningIntoTheCommentLevelAsksForAReview()
        {
            // Nine level-5 blades fill the open cells and win level 9. The step to level 10 brings
            // the review prompt instead of an interstitial.
            Start(() => Save(9, squads: Enumerable.Range(0, 9).Select(i => (2 + i / 3, 2 + i % 3, 100, 5)).ToArray()));
            Run("wait 3");
            FightToEnd();
            var printed = Printed(() =>
            {
                Run("call FightUi NextButtonClick");
                Run("wait 3");
            });
            Assert.Contains("GamePlugin.showCommentPrompt()", printed);
            Assert.DoesNotContain("show interstitial", printed);
            Assert.Equal(10, SavedPlayer().currentLevel);
        }

        [Fact]
        public void ThriceMultipliesTheFightCoinsByTheAdLevelAndSavesItsProgress()
        {
            Start();
            Run("wait 3");
            var coins = FightCoins(FightToEnd());
            Run("call FightUi ThriceButtonClick " + ThreeButton);
            var screen = Run("screen");
            Assert.Equal(coins * 3, FightCoins(screen));                     // AdsLevel 1: x3
            // Progress toward the next ad level after this ad: one of three.
            Assert.Contains("ads_level/ProgressBar/progress_text: 1/3", screen);
            // The button is locked after one use.
            Assert.False(GameObject.Find(ThreeButton).GetComponent<Button>().interactable);
            Run("call FightUi NextButtonClick");
            // The ad count is saved as 1, and the coins as 300 plus the tripled amount.
            Assert.Equal(1, SavedPlayer().currentFightAdCount);
            Assert.Equal(300 + coins * 3, SavedPlayer().coin);
        }

        [Theory]
        [InlineData(1, 2, 2, "0/5")]                                        // the target reached: next level
        [InlineData(4, 11, 5, "已满级")]
        [InlineData(5, 0, 5, "已满级")]                                       // never past the fifth
        public void AdLevelStepsUpAtItsTargetAndStopsAtFive(int adLevel, int count, int nextLevel, string progress)
        {
            // The last two values go in as fightAdLevel and currentFightAdCount. Level 1 at count
            // 2 plus this ad reaches its target and steps to level 2 at 0/5; level 4 at count 11
            // steps to 5, and 5 stays 5. In every case the count is reset to 0.
            Start(() => Save(1, adLevel, count));
            Run("wait 3");
            FightToEnd();
            Run("call FightUi ThriceButtonClick " + ThreeButton);
            var saved = SavedPlayer();
            Assert.Equal(nextLevel, saved.fightAdLevel);
            Assert.Equal(0, saved.currentFightAdCount);
            Assert.Contains("ads_level/ProgressBar/progress_text: " + progress, Run("screen"));
        }

        [Fact]
        public void DailyTasksAreDrawnOnFirstPlayAndShownAfterTheFight()
        {
            Start();
            Run("wait 3");
            var tasks = SavedTasks().tasks;
            Assert.Equal(new[] { 100, 200, 400 }, tasks.Select(t => t.rewards));   // one per difficulty
            Assert.Equal(3, tasks.Select(t => t.describe).Distinct().Count());   // distinct types
            var screen = FightToEnd();
            for (int i = 0; i < 3; i++)
            {
                Assert.Contains("task_" + (i + 1) + "/describe: " + tasks[i].taskTitle, screen);
                var progress = tasks[i].describe == 103 ? 1 : 0;              // the victory counted
                Assert.Contains("task_" + (i + 1) + "/progress/progress_text: " + progress + "/" + tasks[i].number, screen);
            }
        }

        [Theory]
        [InlineData(0, 2)]                                                  // the same day: kept
        [InlineData(-1, 0)]                                                 // a later day: drawn anew
        public void DailyTasksAreKeptForTheDayAndRedrawnTheNext(int daysAgo, int process)
        {
            // Saved tasks all sit at process 2. Dated today they are kept, and dated yesterday
            // they are drawn anew at process 0.
            Start(() => Tasks(DateTime.Today.AddDays(daysAgo), (101, 3, 2), (102, 2, 2), (104, 5, 2)));
            Run("wait 1");
            Assert.All(SavedTasks().tasks, t => Assert.Equal(process, t.process));
        }

        [Fact]
        public void CompletedTaskProgressStaysAtItsNumberAndPaysOnce()
        {
            // Task 103 is already at 1 of 1. The win must not push it past 1/1 or pay its reward
            // again, so the coins are kills only: 40, 80 or 120.
            Start(() => Tasks(DateTime.Today, (103, 1, 1), (102, 4, 0), (101, 6, 0)));
            Run("wait 3");
            var screen = FightToEnd();
            Assert.Contains("task_1/progress/progress_text: 1/1", screen);
            Assert.Equal(1, SavedTasks("_REC").tasks[0].process);
            Assert.Contains(FightCoins(screen), new[] { 40, 80, 120 });     // kills only: no second task reward
        }
    }
}
