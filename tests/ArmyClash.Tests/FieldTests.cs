/*
 * Tests the field of squads against the saved PlayerData. Each test writes a save into PlayerPrefs
 * in the action given to Start, drives the game with Run commands (wait, call, drag, screen), then
 * reads the save back with Saved and SavedSquad. After each change, AssertFieldFollowsSave checks
 * grid by grid that the scene's BattleGrids mirror that save. The cases cover buying soldiers and
 * grids and their prices, moving, swapping and merging by drag, and the dialogs that hand out
 * squads: daily login, unlocking a kind and the free soldier after many fights.
 */
using System;
using System.Linq;
using Battle.Controller;
using Battle.Squad;
using Config;
using DG.Tweening;
using Data;
using Level;
using Model.ExcelDataModels;
using UI;
using UI.CustomView;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ArmyClash.Tests
{
    /// <summary>The field: buying soldiers and grids, dragging squads, and the dialogs that give squads.</summary>
    public class FieldTests : GameTest
    {
        // ---------------------------------------------------------------- saves and looks

        /// <summary>
        /// A player's save at level 3 (past the tutorial, no unlock there): the nine first grids open, the squads
        /// given as (row, col, squadId, level).
        /// </summary>
        static Action Save(int coin, int level = 3, Action<PlayerData> edit = null, params (int row, int col, int squadId, int level)[] squads) => () =>
        {
            // One PlayerGridData per cell in row-major order, so index i is row i / GRID_COLS and
            // column i % GRID_COLS. Only cells whose row and column both lie from 2 to 4 are
            // opened; with seven columns, index 16 is (2, 2) and open.
            var grids = new PlayerGridData[Global.GRID_ROWS * Global.GRID_COLS];
            for (int i = 0; i < Global.GRID_ROWS * Global.GRID_COLS; i++)
                grids[i] = new PlayerGridData { row = i / Global.GRID_COLS, col = i % Global.GRID_COLS, opened = i / Global.GRID_COLS >= 2 && i / Global.GRID_COLS <= 4 && i % Global.GRID_COLS >= 2 && i % Global.GRID_COLS <= 4 };
            // Squads go on cells by the same index. A squad saved on a closed cell stays in the
            // save, but AssertFieldFollowsSave expects no squad there on the field.
            foreach (var s in squads)
            {
                grids[s.row * Global.GRID_COLS + s.col].squadId = s.squadId;
                grids[s.row * Global.GRID_COLS + s.col].level = s.level;
            }
            var data = new PlayerData { currentLevel = level, coin = coin, playerGridDatas = grids };
            edit?.Invoke(data);
            // The whole PlayerData is stored as JSON under PLAYER_DATA_KEY, the key that Saved
            // reads back.
            PlayerPrefs.SetString(PlayerDataManager.PLAYER_DATA_KEY, JsonUtility.ToJson(data));
        };

        /// <summary>The two level-1 blades a new game starts with.</summary>
        static readonly (int, int, int, int)[] TwoBlades = { (3, 3, 100, 1), (2, 3, 100, 1) };

        /// <summary>
        /// Parses the stored JSON anew on each call, so it reflects what the game last wrote.
        /// </summary>
        static PlayerData Saved() => JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString(PlayerDataManager.PLAYER_DATA_KEY));

        static (int squadId, int level) SavedSquad(int row, int col)
        {
            var grid = Saved().GetGrid(row, col);
            return (grid.squadId, grid.level);
        }

        static Battle.Grid.BattleGrid Grid(int row, int col) => BattleController.Instance.PlayerTroop.gridContainer.GetGrid(row, col);

        /// <summary>The field shows the open grids of the save and a squad on each grid whose save holds one, and none elsewhere.</summary>
        static void AssertFieldFollowsSave()
        {
            foreach (var data in Saved().playerGridDatas)
            {
                var grid = Grid(data.row, data.col);
                // Available must match opened both ways, so a closed grid that turns available
                // fails as well.
                Assert.Equal(data.opened, grid.Available);
                Assert.Equal(data.opened && data.squadId != 0, grid.Squad != null);
                if (grid.Squad == null) continue;
                var offset = grid.Squad.transform.localPosition - grid.transform.localPosition;    // new squads drop in from above
                // Only x and z are compared, so a squad still dropping from above passes; 0.01
                // allows for float noise.
                Assert.True(Mathf.Abs(offset.x) < 0.01f && Mathf.Abs(offset.z) < 0.01f, $"squad off grid {data.row},{data.col}");
            }
        }

        static Image TipIcon => UIManager.Instance.moveSquadTips.tipsImage;

        // ---------------------------------------------------------------- buy a soldier

        [Fact]
        public void BuySoldierDealsACardAndClaimPutsItOnTheFirstEmptyGrid()
        {
            Start();
            Run("wait 5");
            Run("call MainUi BuySoldier");
            Run("wait 2");
            var screen = Run("screen");
            Assert.Contains("dialogs: BuyNewSoldierDialog", screen);
            Assert.Contains("UI/MainUi/coins/coins_count: 200", screen);
            Assert.Contains("bottom_buySoldier/coinsBuy/price: 150", screen);          // the next BuySoldier row
            Assert.Contains("BuyNewSoldierDialog/card/card_front/card_name_text: 刀 兵", screen);

            Run("call BuyNewSoldierDialog Reroll");                                  // a reward ad re-deals
            // The reroll's reward ad is saved as watchAdsCount 1, and the dialog stays open on the
            // new card.
            Assert.Equal(1, Saved().watchAdsCount);
            Assert.Contains("dialogs: BuyNewSoldierDialog", Run("screen"));

            Run("call BuyNewSoldierDialog Claim");
            Run("wait 1");
            Assert.Contains("dialogs: none", Run("screen"));
            // The new game's blades sit on (3, 3) and (2, 3); scanning the open cells row by row,
            // (2, 2) is the first empty one and gets a level-1 blade (id 100). Coins stay at 200,
            // so claiming costs nothing more.
            Assert.Equal((100, 1), SavedSquad(2, 2));
            Assert.Equal(200, Saved().coin);
            AssertFieldFollowsSave();
        }

        [Theory]
        [InlineData(10, true)]    // coins short, but ten fights without an ad: the reward ad buys it
        [InlineData(0, false)]    // coins short and no ad allowed: nothing
        public void BuySoldierWithTooFewCoins(int fightsWithoutAds, bool bought)
        {
            // 50 coins is short of the price. continueUnwatchAdsCount, the fights without an ad,
            // decides whether a reward ad may stand in for the coins.
            Start(Save(50, edit: d => d.continueUnwatchAdsCount = fightsWithoutAds, squads: TwoBlades));
            Run("wait 5");
            Run("call MainUi BuySoldier");
            Run("wait 2");
            Assert.Equal(bought, Run("screen").Contains("dialogs: BuyNewSoldierDialog"));
            // Coins stay at 50 in both cases, because the ad path spends no coins; watchAdsCount
            // is 1 only when the ad ran.
            Assert.Equal(50, Saved().coin);
            Assert.Equal(bought ? 1 : 0, Saved().watchAdsCount);
        }

        [Fact]
        public void BuySoldierWithNoEmptyGridShowsTheTip()
        {
            // Fills all nine open cells. i from 0 to 8 gives row 2 + i / 3 and column 2 + i % 3;
            // for example, i = 5 gives (3, 4).
            var full = Enumerable.Range(0, 9).Select(i => (2 + i / 3, 2 + i % 3, 100, 1)).ToArray();
            Start(Save(1000, squads: full));
            Run("wait 5");
            Run("call MainUi BuySoldier");
            var screen = Run("screen");
            // The tip shows, no dialog opens and no coins are spent.
            Assert.Contains("阵位不足，请合成士兵或购买新阵位", screen);
            Assert.Contains("dialogs: none", screen);
            Assert.Equal(1000, Saved().coin);
        }

        /// <summary>A soldier costs its BuySoldier row (by the times bought) × the level's ratio; a grid its UnlockGrid row × the ratio.</summary>
        [Fact]
        public void PricesAreTheRowTimesTheRatio()
        {
            // The save and both extra keys are written in one start action, so all of them are in
            // place together.
            Start(() =>
            {
                Save(5000, squads: TwoBlades)();
                // Five earlier buys and a ratio of 1.1. The shown 330 is a row of 300 × 1.1 and
                // the grid's 110 is a row of 100 × 1.1; after one more buy the next row, 350,
                // gives 385.
                PlayerPrefs.SetInt(Global.BUY_SOLDIER_TIMES_KEY, 5);
                PlayerPrefs.SetFloat(Global.CURRENT_RATIO_KEY, 1.1f);
            });
            Run("wait 5");
            var screen = Run("screen");
            Assert.Contains("bottom_buySoldier/coinsBuy/price: 330", screen);
            Assert.Contains("bottom_buyGrid/price/price: 110", screen);
            Run("call MainUi BuySoldier");
            // The buy takes exactly the price shown, 330.
            Assert.Equal(5000 - 330, Saved().coin);
            Assert.Contains("bottom_buySoldier/coinsBuy/price: 385", Run("screen"));
        }

        // ---------------------------------------------------------------- buy a grid

        [Fact]
        public void BuyGridOpensTheNextGridOfTheTable()
        {
            Start();
            Run("wait 5");
            Run("call MainUi BuyGrid");
            var screen = Run("screen");
            Assert.Contains("UI/MainUi/coins/coins_count: 200", screen);
            Assert.Contains("bottom_buyGrid/price/price: 200", screen);
            Assert.True(Saved().GetGrid(1, 3).opened);                              // UnlockGrid row 10: grid index 10
            // Nine starting cells plus this one make ten open.
            Assert.Equal(10, Saved().playerGridDatas.Count(g => g.opened));
            AssertFieldFollowsSave();
        }

        /// <summary>Grids open in the UnlockGrid order, each for its cost, until all 49 are open; then the tip.</summary>
        [Fact]
        public void GridsOpenInTableOrderUntilSoldOut()
        {
            Start(Save(1000000, squads: TwoBlades));
            Run("wait 5");
            // Expected cells and costs come from the UnlockGrid table itself, so they follow the
            // data.
            var table = TemplateManager.Instance.GetAllData<UnlockGridObject>();
            // Rows 10 to 49 are the 40 grids past the first nine; after buying row n, exactly n
            // grids are open.
            for (int n = 10; n <= 49; n++)
            {
                int coins = Saved().coin;
                Run("call MainUi BuyGrid");
                var data = Saved();
                // gridIndex is row-major and is split by GRID_COLS the same way as in Save.
                Assert.True(data.GetGrid(table[n].gridIndex / Global.GRID_COLS, table[n].gridIndex % Global.GRID_COLS).opened, "grid of row " + n);
                Assert.Equal(n, data.playerGridDatas.Count(g => g.opened));
                // Coins drop by exactly the row's baseCost.
                Assert.Equal(coins - table[n].baseCost, data.coin);
            }
            AssertFieldFollowsSave();
            int left = Saved().coin;
            // A 50th buy finds no grid left: the sold-out tip shows and no coins are taken.
            Run("call MainUi BuyGrid");
            Assert.Contains("阵位售罄", Run("screen"));
            Assert.Equal(left, Saved().coin);
        }

        [Fact]
        public void BuyGridWithTooFewCoinsBuysNothing()
        {
            // 50 coins can't pay for the next grid, so (1, 3), the cell of row 10, stays closed
            // both in the save and on the field.
            Start(Save(50, squads: TwoBlades));
            Run("wait 5");
            Run("call MainUi BuyGrid");
            Assert.Equal(50, Saved().coin);
            Assert.Equal(9, Saved().playerGridDatas.Count(g => g.opened));
            Assert.False(Grid(1, 3).Available);
        }

        // ---------------------------------------------------------------- move, swap and merge

        [Fact]
        public void DragMovesSwapsAndMergesSquads()
        {
            // Two level-1 blades (id 100) and one level-1 squad of id 200. Each drag below depends
            // on where the one before left the squads.
            Start(Save(300, squads: new[] { (3, 3, 100, 1), (2, 3, 100, 1), (2, 2, 200, 1) }));
            Run("wait 5");
            var tips = UIManager.Instance.moveSquadTips;

            // drag takes the from row and column, then the to row and column.
            Run("drag 3 3 4 4");                                                     // onto an empty open grid: moved
            Assert.Equal((100, 1), SavedSquad(4, 4));
            Assert.Equal((0, 0), SavedSquad(3, 3));
            Assert.False(TipIcon.enabled);                                           // the tip said Yes
            AssertFieldFollowsSave();

            Run("drag 2 2 2 3");                                                     // onto another kind: swapped
            Assert.Equal((200, 1), SavedSquad(2, 3));
            Assert.Equal((100, 1), SavedSquad(2, 2));
            Assert.True(TipIcon.enabled);
            Assert.Same(tips.tipsSprites[0], TipIcon.sprite);                        // Change
            AssertFieldFollowsSave();

            // The blade at (4, 4) lands on the blade the swap put at (2, 2). Same id and level 1,
            // so they become one level-2 blade, (4, 4) empties, and three squads become two.
            Run("drag 4 4 2 2");                                                     // onto the same kind and level: merged
            Assert.Equal((100, 2), SavedSquad(2, 2));
            Assert.Equal((0, 0), SavedSquad(4, 4));
            Assert.True(TipIcon.enabled);
            Assert.Same(tips.tipsSprites[1], TipIcon.sprite);                        // Up
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<PlayerBattleSquad>().Length);
            AssertFieldFollowsSave();
            // The tips panel is hidden again once the drop is done.
            Assert.False(tips.gameObject.activeSelf);
            Assert.Equal(0, Grid(2, 3).mergeableObj.transform.DOKill());             // the hidden merge mark pulses no more

            Run("drag 2 3 2 1");                                                     // over another kind onto a closed grid: back
            Assert.Equal((200, 1), SavedSquad(2, 3));
            Assert.True(TipIcon.enabled);                                            // the closed grid's tip said No, not Yes
        }

        /// <summary>Drops that change nothing: on a closed grid, off the field, two level-5 squads onto each other (no level 6).</summary>
        [Theory]
        [InlineData(3, 3, 0, 0)]
        [InlineData(3, 3, 3, 9)]
        [InlineData(2, 2, 2, 3)]
        public void DropsThatLeaveTheSquadsAsTheyWere(int fromRow, int fromCol, int toRow, int toCol)
        {
            // Each data row is one drop that must leave the saved string exactly as before and all
            // four squads present. (0, 0) is closed, column 9 lies off the field, and (2, 2) and
            // (2, 3) are both level-5 squads of id 300.
            Start(Save(300, squads: new[] { (3, 3, 100, 1), (2, 2, 300, 5), (2, 3, 300, 5), (4, 4, 100, 2) }));
            Run("wait 5");
            // Comparing the whole saved string catches a change in any field, not only the squads.
            var before = PlayerPrefs.GetString(PlayerDataManager.PLAYER_DATA_KEY);
            Run($"drag {fromRow} {fromCol} {toRow} {toCol}");
            Assert.Equal(before, PlayerPrefs.GetString(PlayerDataManager.PLAYER_DATA_KEY));
            Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<PlayerBattleSquad>().Length);
            AssertFieldFollowsSave();
        }

        [Fact]
        public void SameKindAtAnotherLevelSwapsWithoutMerging()
        {
            // A level-1 and a level-2 blade: same kind but another level, so the drag swaps them.
            Start(Save(300, squads: new[] { (3, 3, 100, 1), (4, 4, 100, 2) }));
            Run("wait 5");
            Run("drag 3 3 4 4");
            Assert.Equal((100, 2), SavedSquad(3, 3));
            Assert.Equal((100, 1), SavedSquad(4, 4));
            Assert.False(TipIcon.enabled);                                           // No leaves the icon off
            AssertFieldFollowsSave();
        }

        // ---------------------------------------------------------------- daily login

        [Theory]
        [InlineData("Claim", 1)]
        [InlineData("DoubleClaim", 2)]
        public void DailyLoginOnALaterDayLeadsToTheCard(string claim, int level)
        {
            // A key named by yesterday's short date is set and today's is not. After the claim,
            // today's date key reads 1, so the game records each login day under its date string.
            Start(() =>
            {
                Save(300, squads: TwoBlades)();
                PlayerPrefs.SetInt(Global.FIRST_PLAY_GAME_AFTER_INSTALL_KEY, 1);
                PlayerPrefs.SetInt(DateTime.Today.AddDays(-1).ToShortDateString(), 1);
            });
            Run("wait 5");
            Assert.Contains("dialogs: DailyLoginRewardDialog", Run("screen"));
            // Claim gives a level-1 card and DoubleClaim a level-2 one, seen in the squad placed
            // on (2, 2); coins stay at 300 either way.
            Run("call DailyLoginRewardDialog " + claim);
            Run("wait 2");
            Assert.Contains("dialogs: BuyNewSoldierDialog", Run("screen"));
            Assert.Equal(1, PlayerPrefs.GetInt(DateTime.Today.ToShortDateString()));
            Run("call BuyNewSoldierDialog Claim");
            Assert.Equal(level, SavedSquad(2, 2).level);
            Assert.Equal(300, Saved().coin);
            AssertFieldFollowsSave();
        }

        // ---------------------------------------------------------------- unlock a soldier kind

        [Theory]
        [InlineData(true)]     // the level before was passed: the card row slides to the archer
        [InlineData(false)]    // the game restarted on that level: no dialog again
        public void UnlockDialogAtAListedLevelAfterPassingTheOneBefore(bool passed)
        {
            Start(() =>
            {
                // Level 2 is saved. The unlock record flag at 0 lets the dialog show, and at 1 it
                // doesn't.
                Save(300, level: 2, squads: TwoBlades)();
                PlayerPrefs.SetInt(Global.UNLOCK_SOLDIER_RECORD_FLAG_KEY, passed ? 0 : 1);
            });
            Run("wait 5");
            Assert.Equal(passed, Run("screen").Contains("dialogs: UnlockSoldierDialog"));
            if (!passed) return;
            // The centre card is the one within one unit of its parent's origin; Single fails if
            // none or more than one is there.
            var centre = UnityEngine.Object.FindObjectsOfType<SoldierCardsViewItem>()
                .Single(card => card.transform.localPosition.magnitude < 1f);
            Assert.Equal("弓 兵", centre.transform.Find("card_name_text").GetComponent<Text>().text);
            Run("call UnlockSoldierDialog OkButtonClick");
            Assert.Contains("dialogs: none", Run("screen"));
            // After OK, the level no longer counts as unlocking a soldier.
            Assert.False(LevelManager.Instance.thisLevelUnlockSoldier);
        }

        [Fact]
        public void TheCardRowWrapsPastSixCardsBehindTheCentre()
        {
            Start(Save(300, level: 2, squads: TwoBlades));
            Run("wait 8");
            var cards = UnityEngine.Object.FindObjectOfType<SoldierCardsView>();
            // Twelve kinds cycling through ids 100 to 700 as (i % 7 + 1) × 100; for example, i =
            // 10 gives 400.
            var squads = Enumerable.Range(0, 12).Select(i => (i % 7 + 1) * 100).ToArray();
            cards.InitView(squads);
            // MoveTo 11 must centre squads[10], so the position counts from 1. Twelve cards are
            // more than the row holds, so it has to wrap.
            cards.MoveTo(SoldierCardsView.MoveType.Quickly, 11);                    // the eleventh kind in the centre
            Run("wait 1");
            var centre = UnityEngine.Object.FindObjectsOfType<SoldierCardsViewItem>()
                .Single(card => card.transform.localPosition.magnitude < 1f);
            Assert.Equal(TemplateManager.Instance.GetSquadName(squads[10]), centre.transform.Find("card_name_text").GetComponent<Text>().text);
        }

        /// <summary>A level deals the kinds whose UnlockSoldier level it has reached.</summary>
        [Fact]
        public void ALevelDealsTheKindsItHasUnlocked()
        {
            Start();
            var dealt = new System.Collections.Generic.HashSet<int>();
            // 300 random draws make a missed kind unlikely. The set is never cleared, so the
            // second check is the union: level 1 deals only id 100, and level 4 adds 200 and 300.
            for (int i = 0; i < 300; i++) dealt.Add(TemplateManager.Instance.RandomSoldierByLevel(1));
            Assert.Equal(new[] { 100 }, dealt.OrderBy(x => x));
            for (int i = 0; i < 300; i++) dealt.Add(TemplateManager.Instance.RandomSoldierByLevel(4));
            Assert.Equal(new[] { 100, 200, 300 }, dealt.OrderBy(x => x));
        }

        // ---------------------------------------------------------------- free soldier after many fights

        [Theory]
        [InlineData("Claim", true)]
        [InlineData("GiveUpGet", false)]
        public void FreeSoldierDialogAfterManyFights(string choice, bool given)
        {
            // fightCountNumber 10 brings up the free-soldier dialog at start. Either choice resets
            // it to 0, and only Claim puts a squad on (2, 2).
            Start(Save(300, edit: d => d.fightCountNumber = 10, squads: TwoBlades));
            Run("wait 5");
            Assert.Contains("dialogs: ShowNewSoliderDialog", Run("screen"));
            Run("call ShowNewSoliderDialog " + choice);
            Run("wait 1");
            Assert.Contains("dialogs: none", Run("screen"));
            Assert.Equal(0, Saved().fightCountNumber);
            Assert.Equal(given, SavedSquad(2, 2).squadId != 0);
            AssertFieldFollowsSave();
        }
    }
}
