/*
 * Holds one side of the battle: the list of live soldiers, a lookup by soldier id and the opposing
 * troop. Subclasses build squads with CreateSquad and then register them with OnAddSquad.
 * CreateSquad loads a squad layout from a JSON resource, instantiates each soldier prefab, and
 * picks each soldier's material and stats. OnSoldierDead shrinks the list as soldiers die. The
 * other methods answer queries over the live list, such as random picks, soldiers within a radius,
 * the average position and the nearest distance to a screen edge.
 */
using System.Collections.Generic;
using Battle.Grid;
using Battle.Soldier;
using Battle.Squad;
using Config;
using Data;
using DG.Tweening;
using RenteNor.Config;
using RenteNor.Singleton;
using Model;
using Model.ExcelDataModels;
using UnityEngine;
using UnityEngine.UI;

namespace Battle.Troop
{
    public class BattleTroop : MonoBehaviour
    {
        protected List<BaseSoldier> _soldiers = new List<BaseSoldier>();
        public List<BaseSoldier> soldiers => _soldiers;
        /// <summary>
        /// Id-to-soldier map kept alongside _soldiers; OnAddSquad fills it and OnSoldierDead
        /// removes from it.
        /// </summary>
        protected Dictionary<int, BaseSoldier> _soldiersDict = new Dictionary<int, BaseSoldier>();
        public float Accuracy = 1f;
        public SoldierContainer SoldierContainer;
        public bool IsPlayer;
        public BattleTroop OpponentTroop;
        public Vector3 direction;
        public Color color;

        public virtual void Init()
        {
        }

        protected void OnAddSquad(BattleSquad battleSquad)
        {
            // Appends the squad's soldiers, then re-indexes the whole list by id. Earlier squads
            // are written again, and a repeated id keeps the latest soldier.
            _soldiers.AddRange(battleSquad._soldiers);
            _soldiers.ForEach(soldier => { _soldiersDict[soldier.SoldierId] = soldier; });
        }

        public void StartFight()
        {
            foreach (BaseSoldier s in _soldiers)
            {
                s.StartFight();
                s.ChangeState(BaseSoldier.State.Attack);
            }
        }

        public BaseSoldier RandomSoldier()
        {
            if (_soldiers.Count > 0)
            {
                return _soldiers[Random.Range(0, _soldiers.Count)];
            }

            return null;
        }

        /// <summary>
        /// Returns the layer of this troop's own soldiers, matching the layer that CreateSquad
        /// assigns for each side.
        /// </summary>
        private LayerMask GetSoldierLayer()
        {
            if (IsPlayer)
            {
                return Global.Instance.SOLDIER_LAYER;
            }
            else
            {
                return Global.Instance.ENEMY_SOLDIER_LAYER;
            }
        }

       private  List<BaseSoldier> soldierListReuse = new List<BaseSoldier>();
        public BaseSoldier RandomSoldier(Vector3 attackCenter, float distance)
        {
            LayerMask layerMask = GetSoldierLayer();
            // Uses a vertical capsule from one unit below to one unit above the center, with
            // radius distance. The layer value is treated as an index and shifted into a mask.
            // Returns null when nothing overlaps or when the chosen collider has no BaseSoldier.
            var cols = Physics.OverlapCapsule(attackCenter + Vector3.down,
                attackCenter + Vector3.up, distance,  1 << (int)layerMask);
            if (cols.Length == 0)
            {
                return null;
            }

            BaseSoldier soldier = cols[Random.Range(0, cols.Length)].GetComponent<BaseSoldier>();
            if (soldier==null)
            {
                return null;
            }
            return soldier;
        }

        /// <summary>
        /// Searches around the attacker's position out to its attackDistance plus the optional
        /// extra.
        /// </summary>
        public BaseSoldier RandomSoldier(BaseSoldier attacker, float distanceAdd = 0)
        {
            return RandomSoldier(attacker.transform.position, attacker.attackDistance + distanceAdd);
        }

        public BaseSoldier[] FindAllSoldiersInAttackRange(Vector3 attackCenter, float range)
        {
            List<BaseSoldier> soldierList = new List<BaseSoldier>();
            // Both heights are zeroed so the range is a horizontal radius. For example, center
            // (0,5,0) and soldier (3,0,4) are 5 apart, and the soldier counts for range 5 because
            // the test is inclusive.
            attackCenter.y = 0;
            foreach (var soldier in _soldiers)
            {
                if (soldier == null)
                {
                    continue;
                }

                Vector3 soldierPos = soldier.transform.position;
                soldierPos.y = 0;
                var disBetweenSoldiers = Vector3.Distance(attackCenter, soldierPos);
                if (disBetweenSoldiers <= range)
                {
                    soldierList.Add(soldier);
                }
            }

            return soldierList.ToArray();
        }


        /// <summary>
        /// Returns a random live soldier, or null when the troop is empty.
        /// </summary>
        public BaseSoldier FindNearestSoldier(BaseSoldier attacker)
        {
            if (_soldiers.Count == 0)
            {
                return null;
            }

            return _soldiers[Random.Range(0, _soldiers.Count)];
        }


        /// <summary>
        /// Removes the soldier from both the list and the id map, so later queries and IsAllDead no
        /// longer see it.
        /// </summary>
        public void OnSoldierDead(BaseSoldier soldier)
        {
            _soldiers.Remove(soldier);
            _soldiersDict.Remove(soldier.SoldierId);
        }

        public Vector3 GetCenter()
        {
            if (_soldiers.Count == 0)
            {
                // negativeInfinity marks an empty troop. CameraController.MoveToTargetPosition
                // treats this value as a request to return to the overview position.
                return Vector3.negativeInfinity;
            }

            Vector3 centerPos = Vector3.zero;
            foreach (BaseSoldier soldier in _soldiers)
            {
                centerPos += soldier.transform.position;
            }

            // Plain average of world positions; for example, soldiers at (0,0,0) and (4,0,2) give
            // (2,0,1).
            centerPos /= _soldiers.Count;
            return centerPos;
        }

        /// <summary>
        /// Returns the smallest pixel distance from any soldier's screen point to any of the four
        /// screen edges, or float.MaxValue when the troop is empty. For example, on a screen 1080
        /// pixels wide, a soldier at x 1000 gives 80 from the right edge.
        /// </summary>
        public float FindNearestDistanceToScreenOfSoldiers()
        {
            float minDis = float.MaxValue;
            foreach (BaseSoldier soldier in _soldiers)
            {
                Vector3 screenPos = UnityEngine.Camera.main.WorldToScreenPoint(soldier.transform.position);
                minDis = Mathf.Min(minDis, Mathf.Abs(screenPos.x));
                minDis = Mathf.Min(minDis, Screen.width - screenPos.x);
                minDis = Mathf.Min(minDis, screenPos.y);
                minDis = Mathf.Min(minDis, Screen.height - screenPos.y);
            }

            return minDis;
        }

        public bool IsFriend(BaseSoldier soldier)
        {
            return soldier.Troop == this;
        }

        public bool IsAllDead()
        {
            return _soldiers.Count == 0;
        }


        /// <summary>
        /// Returns the squad's GameObject. Callers fetch the T component and call its Init and
        /// OnAddSquad themselves.
        /// </summary>
        public GameObject CreateSquad<T>(string squadConfigPath, Transform parent, Vector3 position,
            int materialIndex = 0, bool isPlayer = true, bool ani = false) where T : BattleSquad
        {
            var squadModel =
                JsonUtility.FromJson<SquadModel>(Resources.Load<TextAsset>(squadConfigPath).text);
            GameObject squadGo = new GameObject("Squad");
            BattleSquad squad = squadGo.AddComponent<T>();
            squad.transform.SetParent(parent);
            // With ani, the squad starts 6 units above its slot and the tween below drops it to
            // local Y 0.1.
            Vector3 originPos = position + Vector3.up * 6;
            squad.transform.localPosition = ani ? originPos : position;
            squad.transform.localRotation = Quaternion.identity;
            squad.transform.localScale = Vector3.one;
            squad._soldiers = new BaseSoldier[squadModel.soldiers.Length];
            var index = 0;
            foreach (var soldierModel in squadModel.soldiers)
            {
                // Two lookups: the squad entry's id gives the soldier info row, and that row's
                // soldierId gives the base info row holding the prefab name.
                SoldierInfosObject soldierInfo =
                    TemplateManager.Instance.GetData<SoldierInfosObject>(soldierModel.id);
                SoldierBaseInfosObject soldierBaseInfo =
                    TemplateManager.Instance.GetData<SoldierBaseInfosObject>(soldierInfo.soldierId);
                GameObject soldierGo = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Soldiers/" +
                                                                                     soldierBaseInfo.soldierName),
                    squad.transform);
                soldierGo.tag = "Soldier";
                if (isPlayer)
                {
                    soldierGo.layer = (int) Global.Instance.SOLDIER_LAYER;
                }
                else
                {
                    soldierGo.layer = (int) Global.Instance.ENEMY_SOLDIER_LAYER;
                }

                BaseSoldier soldierCom = soldierGo.GetComponent<BaseSoldier>();
                // Physics stays off after spawning; SetAllSoldierPhysics can switch it on for the
                // whole troop later.
                soldierCom.SetPhysics(false);

                // Picks the material from the id's digits. For example, id 10205 gives type 102
                // and last digit 5, which GetColorIndex maps to 3, so the player arrays are read
                // at index 2.
                int type = soldierModel.id / 100;
                int lastNum = soldierModel.id % 10;
                lastNum = GetColorIndex(lastNum);
                Material material = null;
                if (isPlayer)
                {
                    if (type == Global.SQUAD_MAGICAL)
                    {
                        material = Global.Instance.playerMagicalsMaterials[lastNum - 1];
                    }
                    else if (type == Global.SQUAD_AXE)
                    {
                        material = Global.Instance.playerAxeMaterials[lastNum - 1];
                    }
                    else
                    {
                        material = Global.Instance.playerSoldiersMaterials[lastNum - 1];
                    }
                }
                else
                {
                    if (type == Global.SQUAD_MAGICAL)
                    {
                        // Enemies ignore the id's digits and use the caller's materialIndex for
                        // every soldier in the squad.
                        material = Global.Instance.enemyMagicalsMaterials[materialIndex];
                    }
                    else
                    {
                        material = Global.Instance.enemySoldiersMaterials[materialIndex];
                    }
                }

                soldierCom.SoldierMaterial = material;
                squad._soldiers[index++] = soldierCom;
                soldierGo.transform.localPosition = soldierModel.position;
                soldierGo.transform.localScale = Vector3.one * soldierInfo.scaleValue;
                soldierGo.transform.localRotation = Quaternion.identity;
                soldierCom.hp = soldierInfo.health;
                soldierCom.attackPower = soldierInfo.attackPower;
                soldierCom.attackRange = soldierInfo.attackRange;
                soldierCom.attackDistance = soldierInfo.attackDistance;
                soldierCom.attackRecoverTime = soldierInfo.attackRecoverTime;
                soldierCom.moveVelocity = soldierInfo.moveVelocity;
                soldierCom.rewardCoins = soldierInfo.rewardCoins;
                if (isPlayer)
                {
                    // The buff row comes from the id's leading digits; for example, 10205 / 10000
                    // - 1 = 0.
                    var soldierIndex = soldierModel.id / 10000 - 1;
                    soldierCom.hp *= 1f + Global.Instance.solidersBuff[soldierIndex].hp;
                    soldierCom.attackPower *= 1f + Global.Instance.solidersBuff[soldierIndex].attack;
                    soldierCom.moveVelocity *= 1f + Global.Instance.solidersBuff[soldierIndex].moveSpeed;
                    // Recovery time shrinks as the buff grows; for example, 2 s with attackSpeed
                    // 0.25 becomes 1.5 s.
                    soldierCom.attackRecoverTime *= 1f - Global.Instance.solidersBuff[soldierIndex].attackSpeed;
                }
                else
                {
                    soldierCom.hp *= ConfigManager<ArmyClashConfig>.Instance.GetConfig().enemyHpRate;
                    soldierCom.attackPower *= ConfigManager<ArmyClashConfig>.Instance.GetConfig().enemyAttackRate;
                }
            }

            if (ani)
            {
                // The ground effect spawns where the squad lands, once the 0.18 s drop finishes.
                squad.transform.DOLocalMoveY(0.1f, 0.18f).SetEase(Ease.Flash).onComplete = () =>
                {
                    PlayOnGroundFx(squad.transform.position);
                };
            }

            return squad.gameObject;
        }

        private void PlayOnGroundFx(Vector3 pos)
        {
          var fx =   Instantiate(Global.Instance.soldierOnGroundFx);
          fx.transform.position = pos;
          Destroy(fx,2f);
        }

        /// <summary>
        /// Maps the id's last digit to a 1-based material slot: 5 and above give 3, 4 gives 2, and
        /// anything else gives 1.
        /// </summary>
        private int GetColorIndex(int index)
        {
            if (index > 4)
            {
                return 3;
            }
            else if (index > 3)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }


        /// <summary>
        /// The camera's edit mode calls this to switch soldier physics off on entry and back on
        /// when it exits.
        /// </summary>
        public void SetAllSoldierPhysics(bool enable)
        {
            foreach (BaseSoldier soldier in _soldiers)
            {
                soldier.SetPhysics(enable);
            }
        }

        public void Reset()
        {
        }
    }
}
