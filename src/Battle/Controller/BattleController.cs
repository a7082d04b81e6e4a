/*
 * Builds each level's battle and referees it: Init replaces the previous level's field and both
 * troops, links the troops as each other's opponents and initializes them; StartFight hands the
 * player's accuracy to the player troop and starts both sides. While Fighting is true, Update
 * checks every frame whether a side is wiped out and shows victory or failure once. Soldiers call
 * OnSoldierDead for coin tips and graves, and GetCenter and FindSoldierNearestDistanceToScreen
 * give positions of both troops' soldiers.
 */
using Battle.Soldier;
using Battle.Troop;
using Model;
using RenteNor.Singleton;
using UI;
using UI.UiControllers;
using UnityEngine;

namespace Battle.Controller
{
    /// <summary>
    /// 战斗控制：搭建关卡的战场和双方队伍，开始战斗，判定胜负
    /// </summary>
    public class BattleController : SingletonMonoBehaviour<BattleController>
    {
        private GameObject _field;
        private PlayerBattleTroop _playerTroop;
        private EnemyBattleTroop _enemyTroop;

        public PlayerBattleTroop PlayerTroop => _playerTroop;

        /// <summary>
        /// 战斗是否进行中
        /// </summary>
        public bool Fighting { get; set; }

        /// <summary>
        /// 换掉上一关的战场和队伍，按关卡加载战场、玩家的队伍和该关的敌人
        /// </summary>
        public void Init(LevelModel levelModel)
        {
            Fighting = false;
            // A non-null field means an earlier Init ran, so its troops are destroyed along with
            // it.
            if (_field != null)
            {
                Destroy(_field);
                Destroy(_playerTroop.gameObject);
                Destroy(_enemyTroop.gameObject);
            }

            // The level's field name is appended to FIELD_PREFAB_PATH to load the prefab from
            // Resources.
            _field = Instantiate(Resources.Load<GameObject>(Global.FIELD_PREFAB_PATH + levelModel.field));
            _playerTroop = Instantiate(Global.Instance.PlayerBattleTroopPrefab).GetComponent<PlayerBattleTroop>();
            _enemyTroop = Instantiate(Global.Instance.EnemyBattleTroopPrefab).GetComponent<EnemyBattleTroop>();
            // The opponent links are set before either Init runs, so each troop can already reach
            // its opponent.
            _playerTroop.OpponentTroop = _enemyTroop;
            _enemyTroop.OpponentTroop = _playerTroop;
            _playerTroop.Init();
            _enemyTroop.Init(levelModel.levelIndex.ToString());
        }

        /// <summary>
        /// 开战，accuracy为评判得到的玩家攻击系数
        /// </summary>
        public void StartFight(float accuracy)
        {
            // Accuracy is stored before the troops start, so the player troop has it from its
            // first action.
            _playerTroop.Accuracy = accuracy;
            _playerTroop.HideGrid();
            Fighting = true;
            _playerTroop.StartFight();
            _enemyTroop.StartFight();
        }

        private void Update()
        {
            if (!Fighting)
            {
                return;
            }

            // The enemy is checked first, so if both sides die in the same frame the player wins.
            if (_enemyTroop.IsAllDead())
            {
                EndFight(true);
            }
            else if (_playerTroop.IsAllDead())
            {
                EndFight(false);
            }
        }

        private void EndFight(bool victory)
        {
            // Clearing Fighting makes Update return early, so the result UI is shown only once.
            Fighting = false;
            FightUi fightUi = SingletonMonoBehaviour<UIManager>.Instance.GetUiScript<FightUi>();
            if (victory)
            {
                fightUi.Victory();
            }
            else
            {
                fightUi.Failure();
            }
        }

        /// <summary>
        /// 士兵死亡：敌人按rewardCoins奖励金币，每场最多留graveMaxCount个墓碑
        /// </summary>
        public void OnSoldierDead(BaseSoldier soldier)
        {
            Global global = Global.Instance;
            if (!soldier.Troop.IsPlayer)
            {
                Vector3 screenPos = UnityEngine.Camera.main.WorldToScreenPoint(soldier.transform.position);
                // The amount shown is rewardCoins times doubleCoins, e.g. 5 × 2 = 10.
                SingletonMonoBehaviour<GlobalUiTipsManager>.Instance.ShowCoinsTips(soldier.rewardCoins * global.doubleCoins, screenPos);
            }

            // The grave count lives on Global, and at most graveMaxCount graves are made.
            if (global.currentGraveCount < global.graveMaxCount)
            {
                global.currentGraveCount++;
                // Random.Range with ints excludes the upper bound, so any grave prefab can be
                // picked; graves are parented to the field and go away when Init destroys it.
                GameObject grave = Instantiate(global.soldierDeadPrefab[Random.Range(0, global.soldierDeadPrefab.Length)],
                    _field.transform);
                grave.transform.position = soldier.transform.position;
            }
        }

        /// <summary>
        /// 双方所有活着的士兵的中心
        /// </summary>
        public Vector3 GetCenter()
        {
            Vector3 center = Vector3.zero;
            int count = 0;
            foreach (BaseSoldier soldier in _playerTroop.soldiers)
            {
                center += soldier.transform.position;
                count++;
            }

            foreach (BaseSoldier soldier in _enemyTroop.soldiers)
            {
                center += soldier.transform.position;
                count++;
            }

            // With no soldiers the zero vector is returned, which avoids dividing by zero;
            // soldiers at (0,0,0) and (4,0,2) give (2,0,1).
            return count > 0 ? center / count : Vector3.zero;
        }

        /// <summary>
        /// 双方士兵离屏幕边缘最近的距离
        /// </summary>
        public float FindSoldierNearestDistanceToScreen()
        {
            return Mathf.Min(_playerTroop.FindNearestDistanceToScreenOfSoldiers(),
                _enemyTroop.FindNearestDistanceToScreenOfSoldiers());
        }
    }
}
