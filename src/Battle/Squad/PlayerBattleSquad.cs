/*
 * A battle squad that also holds the grid cell it was placed on, which PlayerBattleTroop sets.
 */
using Battle.Grid;

namespace Battle.Squad
{
    public class PlayerBattleSquad : BattleSquad
    {
        private BattleGrid _battleGrid;

        public BattleGrid BattleGrid
        {
            get => _battleGrid;
            set => _battleGrid = value;
        }
    }
}
