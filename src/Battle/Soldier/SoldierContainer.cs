namespace Battle.Soldier
{
    /// <summary>
    /// 战场上一方士兵的容器：玩家的阵位(BattleGridContainer)或敌人的队伍(EnemySoldierContainer)
    /// </summary>
    public interface SoldierContainer
    {
    }
}
