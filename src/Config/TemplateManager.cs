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
        
        private readonly Dictionary<int, string> _nameList = new Dictionary<int, string>
        {
            {100, "刀 兵"},
            {200, "弓 兵"},
            {300, "枪 兵"},
            {400, "大 力 士"},
            {500, "重 甲 兵"},
            {600, "魔 法 师"},
            {700, "投 弹 兵"}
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

        private void LoadData<T>() where T : TemplateObject, new()
        {
            string[] temp = typeof(T).ToString().Replace("Object","").Trim().Split('.');
            var bytes = Resources.Load<TextAsset>("Excels/" + temp[temp.Length - 1]).bytes;
            TemplateService.Instance.Parse<T>(bytes);
        }

        private T LoadTemplate<T>(string file)
        {
            return JsonUtility.FromJson<T>(Resources.Load<TextAsset>("Data/Templates/" + file).text);
        }
        
        public Dictionary<int, int> GetAllUnLockSoldiers(out int[] squads)
        {
            Dictionary<int, int> soldiers = new Dictionary<int, int>();
            Dictionary<int, UnlockSoldierObject> temp = GetAllData<UnlockSoldierObject>();
            squads = new int[temp.Count];
            int i = 1;
            foreach (var t in temp.Keys)
            {
                var squadId = temp[t].squadId;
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

        public int RandomSoldierByLevel(int level = -1, int[] squads = null)
        {
            List<int> soldiers = new List<int>();
            var temp = GetAllData<UnlockSoldierObject>();
            foreach (var t in temp.Keys)
            {
                if (level == -1 || temp[t].id <= level)
                {
                    if (squads == null)
                    {
                        soldiers.Add(temp[t].squadId);
                    }
                    else
                    {
                        bool have = true;
                        foreach (var squad in squads)
                        {
                            if (squad == temp[t].squadId)
                            {
                                have = false;
                            }
                        }
                        if (have)
                        {
                            soldiers.Add(temp[t].squadId);
                        }
                    }
                }
            }

            return soldiers[UnityEngine.Random.Range(0, soldiers.Count)];

        }
    }
}
