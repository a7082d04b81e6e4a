/*
 * Drives the game through the test host's Run commands to check the shop. It covers goods bought
 * with BuyButtonClick, the three daily best goods and free zone items claimed by reward ad, their
 * countdowns, and attribute gains earned by every third ad. Each test calls OpenShop, which starts
 * the game, optionally after a callback writes PlayerPrefs, then waits for the main screen and
 * opens the shop. Results are read back from the saved PlayerData JSON, PlayerPrefs keys, screen
 * and tree text dumps, and the PlayerBattleSquad objects on the field. The starting save has 300
 * coins and two squads on the field, so most counts here add to those.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Battle.Squad;
using Data;
using DefaultNamespace;
using Model;
using UnityEngine;
using Xunit;

namespace ArmyClash.Tests
{
    /// <summary>The shop, daily best goods, free zone and the soldier attributes by ads.</summary>
    public class ShopTests : GameTest
    {
        /// <summary>
        /// PlayerPrefs keys holding start times in the Stamp format; tests overwrite them before
        /// start to move the free zone and daily best goods timers into the past.
        /// </summary>
        const string FreeZoneFirstStart = "<#FREE_ZONE_FIRST_LAST_START_TIME_KEY#>";
        const string FreeZoneSecondStart = "<#FREE_ZONE_SECOND_LAST_START_TIME_KEY#>";
        const string BestGoodsStart = "<#DAILY_BEST_GOODS_LAST_START_TIME_KEY#>";
        const string BestGoodsCdStart = "<CD_BEST_GOODS_TIME#>";
        // after a reward ad the next is loaded only some seconds later
        const string AdReload = "wait 12";

        /// <summary>
        /// Reads the save back from PlayerPrefs on each call, so checks see what the game has
        /// written there.
        /// </summary>
        static PlayerData Saved() => JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString(PlayerDataManager.PLAYER_DATA_KEY));

        /// <summary>
        /// A squadId of 0 marks an empty grid, which EmptyGrids counts instead; only opened grids
        /// are looked at.
        /// </summary>
        static PlayerGridData[] Squads() => Saved().playerGridDatas.Where(g => g.opened && g.squadId != 0).ToArray();

        static int EmptyGrids() => Saved().playerGridDatas.Count(g => g.opened && g.squadId == 0);

        /// <summary>
        /// Counts player squads actually spawned on the field, which for newly granted squads only
        /// happens after leaving the shop with Back.
        /// </summary>
        static int FieldSquads() => UnityEngine.Object.FindObjectsOfType<PlayerBattleSquad>().Length;

        /// <summary>
        /// Single throws unless exactly one player squad stands at the given row and column, so a
        /// wrong cell fails the test instead of picking some squad.
        /// </summary>
        static float[] Hp(int row, int col) => UnityEngine.Object.FindObjectsOfType<PlayerBattleSquad>()
            .Single(s => s.BattleGrid.row == row && s.BattleGrid.col == col)._soldiers.Select(s => s.hp).ToArray();

        // the form TimeCounterManager saves a start time in
        static string Stamp(DateTime t) => t.ToShortDateString() + " " + t.ToLongTimeString();

        /// <summary>
        /// prepareSave goes to Start so tests can write PlayerPrefs before the game reads them; the
        /// five-second wait lets the main screen come up before the shop opens.
        /// </summary>
        void OpenShop(Action prepareSave = null)
        {
            Start(prepareSave);
            Run("wait 5");
            Run("call MainUi Shop");
            Run("wait 1");
        }

        [Fact]
        public void ShopGoodsGrantSquadsCoinsAndNoAdsAndTheSquadsStandOnTheField()
        {
            OpenShop();
            Assert.Contains("ui: ShopUi", Run("screen"));

            // Goods 1 turns off interstitials: both calls below run their close callback at once
            // and the show counter stays 0.
            Run("call ShopUi BuyButtonClick 1");
            int closed = 0;
            for (int i = 0; i < 2; i++) PlayAdManager.Instance.PlayInterstitialAd(PlayAdManager.AdTag.BattleEnd, () => closed++);
            Assert.Equal(2, closed);
            Assert.Equal(0, PlayerPrefs.GetInt("InterstitialShowCount"));

            Run("call ShopUi BuyButtonClick 2");
            // 300 starting coins plus the 150000 from goods 2, which also brings squad 600 at
            // level 5 and one level-3 squad.
            Assert.Equal(150300, Saved().coin);
            Assert.Contains(Squads(), g => g.squadId == 600 && g.level == 5);
            Assert.Single(Squads(), g => g.level == 3);
            Run("call ShopUi BuyButtonClick 3");
            // Goods 3 adds two more level-5 squads, so with the one from goods 2 the count is 3.
            Assert.Equal(3, Squads().Count(g => g.level == 5));

            Run("call ShopUi Back");
            Run("wait 2");
            Assert.Contains("ui: MainUi", Run("screen"));
            Assert.Contains("coins_count: 150300", Run("screen"));
            // 2 starting squads + 2 from goods 2 + 2 from goods 3 = 6, placed only once the main
            // screen is back.
            Assert.Equal(6, FieldSquads());
        }

        [Fact]
        public void GoodsNeedAnEmptyGridForEachOfTheirSquads()
        {
            OpenShop();
            Run("call ShopUi BuyButtonClick 3");
            Run("call ShopUi BuyButtonClick 3");
            // Two buys of goods 3 take four grids, leaving 3 empty.
            Assert.Equal(3, EmptyGrids());

            Run("call ShopUi BuyButtonClick 4");        // three squads on exactly three empty grids
            Assert.Equal(0, EmptyGrids());
            Assert.Equal(3, Squads().Count(g => g.level == 3));

            Run("call ShopUi BuyButtonClick 2");        // two squads and coins: nothing of it is given
            Assert.Contains("阵位不足，请合成士兵或购买新阵位", Run("screen"));
            // Coins stay at the starting 300 and squads at 2 + 2 + 2 + 3 = 9, so a refused buy
            // grants none of its parts.
            Assert.Equal(300, Saved().coin);
            Assert.Equal(9, Squads().Length);
        }

        [Fact]
        public void DailyBestGoodsGiveTheSquadByRewardAdThenCoolDown()
        {
            OpenShop();
            Assert.Equal(8 * 60 * 60, Global.Instance.bestGoodTimeInit);           // the first draw starts a full 8 h
            // The squad expected from the second best good, read from the saved list before it is
            // claimed.
            int id = JsonUtility.FromJson<GoodsList>(PlayerPrefs.GetString(Global.DAILY_BEST_GOODS_LIST_KEY)).goods[1].goodsModels[0].infos[2];

            Run("call ShopUIDailyBestGoodsView OnButtonClick 2");
            Run("wait 1");
            Assert.Equal(new[] { 0, 1, 0 }, Saved().bestGoodsState);
            var tree = Run("tree UI/ShopUi/daily_best_goods");
            // The indented lines after item_1 are its children, so this needs a cd node under
            // item_1; item_2, the claimed one, shows bought instead.
            Assert.Matches(@"item_1 \[\] [^\n]*\n(    [^\n]*\n)*    cd \[", tree);
            Assert.Matches(@"item_2 \[\] [^\n]*\n(    [^\n]*\n)*    bought \[", tree);
            Assert.DoesNotContain("button [", tree);
            // Either reading is accepted because a second may tick between the claim and the dump.
            Assert.Matches(@"item_3/cd/cd_text: 00:0(1:00|0:59)", Run("screen"));

            // The granted squad is placed at level 1 only after Back, so the field goes from 2 to
            // 3.
            Assert.Equal(2, FieldSquads());
            Run("call ShopUi Back");
            Run("wait 2");
            Assert.Contains(Squads(), g => g.squadId == id && g.level == 1);
            Assert.Equal(3, FieldSquads());
        }

        [Fact]
        public void DailyBestGoodsAreKeptOverARestartAndRedrawnAfterEightHours()
        {
            OpenShop();
            Run("call ShopUIDailyBestGoodsView OnButtonClick 2");
            Run("wait 1");
            Run("call ShopUi Back");
            Assert.Contains(",1]", PlayerPrefs.GetString(Global.DAILY_BEST_GOODS_LIST_KEY));
            // The save, the list and both start times are copied so each restart below can put
            // them back before the game loads.
            var keys = new[] { PlayerDataManager.PLAYER_DATA_KEY, Global.DAILY_BEST_GOODS_LIST_KEY, BestGoodsStart, BestGoodsCdStart };
            var saved = keys.Select(k => PlayerPrefs.GetString(k)).ToArray();
            Action restore = () => { for (int i = 0; i < keys.Length; i++) PlayerPrefs.SetString(keys[i], saved[i]); };

            OpenShop(() =>
            {
                restore();
                // Started 1 h ago out of 8 h, so 7:00:00 remains; the cooldown began 30 s ago,
                // leaving 00:00:30 of its minute.
                PlayerPrefs.SetString(BestGoodsStart, Stamp(DateTime.Now.AddHours(-1)));
                PlayerPrefs.SetString(BestGoodsCdStart, Stamp(DateTime.Now.AddSeconds(-30)));
            });
            Assert.Equal(saved[1], PlayerPrefs.GetString(Global.DAILY_BEST_GOODS_LIST_KEY));
            var screen = Run("screen");
            Assert.Matches(@"daily_best_goods/time: 0(7:00:00|6:59:5\d)", screen);
            Assert.Matches(@"item_1/cd/cd_text: 00:00:(30|2\d)", screen);
            Assert.Contains("bought [", Run("tree UI/ShopUi/daily_best_goods/item_2"));

            OpenShop(() =>
            {
                restore();
                // 8 h 1 min ago is past the period, so the list must be drawn anew; the cooldown
                // from two minutes ago has ended too.
                PlayerPrefs.SetString(BestGoodsStart, Stamp(DateTime.Now.AddHours(-8).AddMinutes(-1)));
                PlayerPrefs.SetString(BestGoodsCdStart, Stamp(DateTime.Now.AddMinutes(-2)));
            });
            Assert.DoesNotContain(",1]", PlayerPrefs.GetString(Global.DAILY_BEST_GOODS_LIST_KEY));
            Assert.Equal(new[] { 0, 0, 0 }, Saved().bestGoodsState);
            Assert.Matches(@"daily_best_goods/time: 0(8:00:00|7:59:5\d)", Run("screen"));
            // All three slots are buyable again after the redraw.
            Assert.Equal(3, Regex.Matches(Run("tree UI/ShopUi/daily_best_goods"), @"button \[").Count);
        }

        [Fact]
        public void FreeZoneGivesASquadALevelTwoSquadOrTheCoinsThenWaitsItsTimer()
        {
            OpenShop();
            Run("call ShopUiFreeZoneView OnButtonClick 1");
            Run(AdReload);
            Run("call ShopUiFreeZoneView OnButtonClick 2");
            Run(AdReload);
            // The coin item shows its 190 before it is claimed.
            Assert.Contains("coin_text: 190", Run("screen"));
            Run("call ShopUiFreeZoneView OnButtonClick 3");
            Run("wait 1");

            // 300 + 190 = 490.
            Assert.Equal(490, Saved().coin);
            // Each claimed item sets its field to 1; the last field keeps the 190 coin amount.
            Assert.Equal("1#1#1#190", PlayerPrefs.GetString(Global.FREE_ZONE_GOODS_LIST_KEY));
            var screen = Run("screen");
            // Items 1 and 3 wait five minutes, item 2 ten.
            Assert.Matches(@"item_1/time/time_text: 00:0(5:00|4:5\d)", screen);
            Assert.Matches(@"item_2/time/time_text: 00:(10:00|09:5\d)", screen);
            Assert.Matches(@"item_3/time/time_text: 00:0(5:00|4:5\d)", screen);
            Assert.DoesNotContain("button [", Run("tree UI/ShopUi/free_zone"));

            Assert.Equal(2, FieldSquads());
            Run("call ShopUi Back");
            Run("wait 2");
            // A level-1 and a level-2 squad join the 2 starting ones, giving 3 level-1 squads.
            Assert.Equal(4, FieldSquads());
            Assert.Contains(Squads(), g => g.level == 2);
            Assert.Equal(3, Squads().Count(g => g.level == 1));
        }

        [Fact]
        public void FreeZoneTimersRunOnFromTheirSavedStartAndEndInTheSave()
        {
            OpenShop(() =>
            {
                // Items 1 and 2 start as claimed; item 1 began 2 min ago so 3 of its 5 minutes
                // remain, while item 2 began 11 min ago, past its 10, and is reset to 0 at start.
                PlayerPrefs.SetString(Global.FREE_ZONE_GOODS_LIST_KEY, "1#1#0#190");
                PlayerPrefs.SetString(FreeZoneFirstStart, Stamp(DateTime.Now.AddMinutes(-2)));
                PlayerPrefs.SetString(FreeZoneSecondStart, Stamp(DateTime.Now.AddMinutes(-11)));
            });
            Assert.Matches(@"item_1/time/time_text: 00:0(3:00|2:5\d)", Run("screen"));
            Assert.Equal("1#0#0#190", PlayerPrefs.GetString(Global.FREE_ZONE_GOODS_LIST_KEY));
            var tree = Run("tree UI/ShopUi/free_zone");
            // Items 2 and 3 are buyable again; item 1 still shows its timer.
            Assert.Equal(2, Regex.Matches(tree, @"button \[").Count);
            Assert.Contains("time [", Run("tree UI/ShopUi/free_zone/item_1"));
        }

        [Fact]
        public void EveryThirdRewardAdCompletesAGainShownInTheShopAndFoughtWithByNewSquads()
        {
            OpenShop();
            Run("call ShopUiFreeZoneView OnButtonClick 1");     // a squad, placed on Back
            Run(AdReload);
            Run("call ShopUiFreeZoneView OnButtonClick 3");
            Run(AdReload);
            // Two reward ads so far leave the first gain row unfinished.
            Assert.Equal(0f, Global.Instance.solidersBuff[0].hp);
            // The third reward ad completes row 1.
            Run("call ShopUIDailyBestGoodsView OnButtonClick 1");
            Assert.Equal(0.05f, Global.Instance.solidersBuff[0].hp, 3);    // row 1: blade soldiers' hp +5%

            Run("call ShopUi Back");
            Run("wait 2");
            Assert.All(Hp(2, 3), hp => Assert.Equal(100f, hp));           // placed before the gain
            Assert.All(Hp(2, 2), hp => Assert.Equal(105f, hp, 3));

            Run("call MainUi Shop");
            Run("wait 1");
            var rows = Regex.Matches(Run("screen"), @"GainItem\(Clone\)/progress/progress_text: (.*)");
            // 140 gain rows; the first is done and the second counts from 0 of 3 ads again.
            Assert.Equal(140, rows.Count);
            Assert.Equal(new[] { "已完成", "0/3" }, rows.Take(2).Select(m => m.Groups[1].Value.Trim()));

            Run("call ShopUi OpenInfo");
            Run("wait 1");
            var window = GameObject.Find("UI/ShopUi/attribute_window/panel").transform;
            // Opening scales the attribute panel to one and closing scales it back to zero.
            Assert.Equal(Vector3.one, window.localScale);
            var screen = Run("screen");
            // Only the first entry shows the 5% gain; the other kind has none yet.
            Assert.Contains("item_100/information/HpText: 血量+5%", screen);
            Assert.Contains("item_200/information/HpText: 血量+0%", screen);
            Run("call ShopUi CloseInfo");
            Run("wait 1");
            Assert.Equal(Vector3.zero, window.localScale);
        }

        [Fact]
        public void AttributeGainsRestartFromTheSavedAdCountAndBuffEveryStat()
        {
            Start();
            // 65 ads are written into the save before start, so the gains must come from the saved
            // count alone.
            string save = PlayerPrefs.GetString(PlayerDataManager.PLAYER_DATA_KEY).Replace("\"watchAdsCount\":0", "\"watchAdsCount\":65");
            OpenShop(() => PlayerPrefs.SetString(PlayerDataManager.PLAYER_DATA_KEY, save));

            // rows 1-21 done (blade hp, attack, attack speed), row 22 (blade move speed) at 2 of 3
            var rows = Regex.Matches(Run("screen"), @"GainItem\(Clone\)/progress/progress_text: (.*)");
            // 65 / 3 = 21 full rows with 2 ads over, so index 20 reads done and index 21 reads
            // 2/3.
            Assert.Equal("已完成", rows[20].Groups[1].Value.Trim());
            Assert.Equal("2/3", rows[21].Groups[1].Value.Trim());
            var blade = UnityEngine.Object.FindObjectsOfType<PlayerBattleSquad>().First()._soldiers[0];
            // Base values 100 hp, 10 attack and 1 s recovery with 5% gains give 105, 10.5 and
            // 0.95; move speed has no gain yet.
            Assert.Equal(105f, blade.hp, 3);
            Assert.Equal(10.5f, blade.attackPower, 3);
            Assert.Equal(0.95f, blade.attackRecoverTime, 3);
            Assert.Equal(1f, blade.moveVelocity, 3);

            // The 66th ad finishes row 22, adding move speed to the first kind; the second kind
            // already has its attack-speed gain but no move speed, and the row index reads 23.
            Run("call ShopUiFreeZoneView OnButtonClick 3");
            Assert.Equal(66, Saved().watchAdsCount);
            Assert.Equal(0.05f, Global.Instance.solidersBuff[0].moveSpeed, 3);
            Assert.Equal(0.05f, Global.Instance.solidersBuff[1].attackSpeed, 3);
            Assert.Equal(0f, Global.Instance.solidersBuff[1].moveSpeed);
            Assert.Equal(23, Global.Instance.currentProcess.index);
        }
    }
}
