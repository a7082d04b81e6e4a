/*
 * Starts the game from the default save and checks the main screen: title count 1, 300 coins, both
 * prices at 100, two player squads and an enemy BattleSquad in the tree, and the userLabel
 * PlayerPrefs value.
 */
using Xunit;

namespace ArmyClash.Tests
{
    public class StartTest : GameTest
    {
        [Fact]
        public void StartShowsMainUiWithSaveTroopsAndConfig()
        {
            Start();
            // Five seconds lets the main screen and squads load before the dumps.
            Run("wait 5");
            var screen = Run("screen");
            Assert.Contains("ui: MainUi", screen);
            Assert.Contains("UI/MainUi/title/count: 1", screen);
            Assert.Contains("UI/MainUi/coins/coins_count: 300", screen);
            Assert.Contains("bottom_buySoldier/coinsBuy/price: 100", screen);
            Assert.Contains("bottom_buyGrid/price/price: 100", screen);
            var tree = Run("tree");
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(tree, @"Squad \[PlayerBattleSquad\]").Count);
            Assert.Contains("Squad [BattleSquad]", tree);
            // the remote config came from the config stand-in and chose the default label
            Assert.Equal("_Default", UnityEngine.PlayerPrefs.GetString("userLabel"));
        }
    }
}
