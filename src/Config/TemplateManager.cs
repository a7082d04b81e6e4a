/*
 * Loads game data at startup and answers lookups on it. Init first reads the init JSON template
 * from Resources, then has TemplateService parse the raw bytes of one table per row type, each
 * found under Excels by its type name. GetAllData and GetData then read those parsed tables back
 * from TemplateService. On top of the unlock table it lists unlocked squads, draws random squads
 * and maps squad ids to fixed display names. Init must run before PlayerDataManager first creates
 * player data, because that step reads GameInitializeTemplate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RenteNor.Singleton;
using Model.ExcelDataModels;
using Random = UnityEngine.Random;
using Template.TemplateData;
using UnityEngine;

namespace Config
{
    public class TemplateManager : SingletonMonoBehaviour<TemplateManager>
    {
        private GameInitializeTemplate _gameInitializeTemplate;
            
        public GameInitializeTemplate GameInitializeTemplate => this._gameInitializeTemplate;

        private SoldierTemplate _soldierTemplate;
        
        public SoldierTemplate SoldierTemplate => this._soldierTemplate;
        
        private readonly Dictionary<Type, Dictionary<int, TemplateObject>> _tables = new Dictionary<Type, Dictionary<int, TemplateObject>>();
        
        /// <summary>
        /// Display names keyed by squad id; GetSquadName throws KeyNotFoundException for an id not
        /// listed here.
        /// </summary>
        private readonly Dictionary<int, string> _nameList = new Dictionary<int, string>
        {
            {Global.SQUAD_CLASSIC, "刀 兵"},
            {Global.SQUAD_ARCHER, "弓 兵"},
            {Global.SQUAD_AXE, "枪 兵"},
            {Global.SQUAD_HAMMER, "大 力 士"},
            {Global.SQUAD_SHIELD, "重 甲 兵"},
            {Global.SQUAD_MAGICAL, "魔 法 师"},
            {Global.SQUAD_BOMB, "投 弹 兵"}
        };
        
        public void Init()
        {
            this._gameInitializeTemplate = this.LoadTemplate<GameInitializeTemplate>("init");

            this.LoadAllData();
        }

        public void LoadAllData()
        {
            LoadData<BuySoldierObject>();
            LoadData<RandomRatioObject>();
            LoadData<SoldierInfosObject>();
            LoadData<SoldierBaseInfosObject>();
            LoadData<SquadInfosObject>();
            LoadData<UnlockGridObject>();
            LoadData<UnlockSoldierObject>();
            LoadData<TaskInfosObject>();
            LoadData<AttributeGainObject>();
            LoadData<AdsLevelObject>();

        }

        public Dictionary<int, T> GetAllData<T>() where T : TemplateObject, new()
        {
            return TemplateService.Instance.GetAll<T>();
        }
        public T GetData<T>(int id) where T : TemplateObject, new()
        {
            return TemplateService.Instance.Get<T>(id);
        }

        /// <summary>
        /// The resource name is the type's short name without "Object":
        /// Model.ExcelDataModels.BuySoldierObject becomes "BuySoldier" and is loaded from
        /// Excels/BuySoldier. If the asset is missing, Resources.Load returns null and reading its
        /// bytes throws.
        /// </summary>
        private void LoadData<T>() where T : TemplateObject, new()
        {
            string[] typeNameParts = typeof(T).ToString().Replace("Object","").Trim().Split('.');
            var bytes = Resources.Load<TextAsset>("Excels/" + typeNameParts[typeNameParts.Length - 1]).bytes;
            TemplateService.Instance.Parse<T>(bytes);
        }

        private T LoadTemplate<T>(string file)
        {
            return JsonUtility.FromJson<T>(Resources.Load<TextAsset>("Data/Templates/" + file).text);
        }
        
        /// <summary>
        /// Walks the unlock table in dictionary order. squads receives each squadId in that order,
        /// and the returned map gives each squadId its 1-based position: squads [3, 1] maps 3 to 1
        /// and 1 to 2. A squadId that appears twice makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<int, int> GetAllUnLockSoldiers(out int[] squads)
        {
            Dictionary<int, int> soldiers = new Dictionary<int, int>();
            Dictionary<int, UnlockSoldierObject> unlockSoldiers = GetAllData<UnlockSoldierObject>();
            squads = new int[unlockSoldiers.Count];
            int i = 1;
            foreach (var id in unlockSoldiers.Keys)
            {
                var squadId = unlockSoldiers[id].squadId;
                squads[i-1] = squadId;
                soldiers.Add(squadId, i);
                i += 1;
            }
            
            return soldiers;
        }

        public string GetSquadName(int squadType)
        {
            return _nameList[squadType];
        }

        /// <summary>
        /// Collects the squadIds of unlock rows whose id is at most level (every row when level is
        /// -1) and skips any listed in squads; a squadId on several rows is drawn more often.
        /// </summary>
        public int RandomSoldierByLevel(int level = -1, int[] squads = null)
        {
            List<int> soldiers = new List<int>();
            var unlockSoldiers = GetAllData<UnlockSoldierObject>();
            foreach (var id in unlockSoldiers.Keys)
            {
                if (level == -1 || unlockSoldiers[id].id <= level)
                {
                    if (squads == null)
                    {
                        soldiers.Add(unlockSoldiers[id].squadId);
                    }
                    else
                    {
                        bool isNew = true;
                        foreach (var squad in squads)
                        {
                            if (squad == unlockSoldiers[id].squadId)
                            {
                                isNew = false;
                            }
                        }
                        if (isNew)
                        {
                            soldiers.Add(unlockSoldiers[id].squadId);
                        }
                    }
                }
            }

            // Random.Range with ints excludes the upper bound, so every index is valid; an empty
            // list gives index 0 and throws.
            return soldiers[UnityEngine.Random.Range(0, soldiers.Count)];

        }
    }
}
