/*
 * Manages three daily tasks stored as JSON in PlayerPrefs. DAILY_TASK_KEY holds the day's
 * generated task set, and the same key with "_REC" added holds the copy where progress is counted.
 * Init works out the seconds left until local midnight and regenerates the tasks if the saved day
 * differs from today. Update counts down and regenerates at midnight. A new set takes one task
 * from each difficulty 1, 2 and 3, each with a different type, and clears the progress copy, which
 * is refilled from the set on its next read.
 */
using System;
using System.Collections.Generic;
using RenteNor.Singleton;
using Model;
using Config;
using Model.ExcelDataModels;
using UnityEngine;

namespace UI.Utils
{
    public partial class DailyTaskManager : SingletonMonoBehaviour<DailyTaskManager>
    {
        public enum TaskType
        {
            /// <summary>
            /// 购买兵种
            /// </summary>
            BuySoldier,
            /// <summary>
            /// 购买阵位
            /// </summary>
            BuyGrid,
            /// <summary>
            /// 战斗获胜
            /// </summary>
            Vectory,
            /// <summary>
            /// 合成士兵为指定的等级
            /// </summary>
            MergeSoldier,
            /// <summary>
            /// 完美出击
            /// </summary>
            Perfect,
            /// <summary>
            /// 获得游戏币
            /// </summary>
            GainCoins
        }

        /// <summary>
        /// Seconds left until local midnight, lowered every frame. If Update runs before Init sets
        /// it, it starts at 0 and the first frame regenerates the tasks.
        /// </summary>
        private float _seconds;
        private DateTime _oneDay;
        private string _lastLoginDay;

        public void Init()
        {
            var date = DateTime.Now;
            // For example, at 18:30:15: 86400 − 64800 − 1800 − 15 = 19785 seconds.
            _seconds = 24 * 60 * 60 - date.Hour * 60 * 60 - date.Minute * 60 - date.Second;

            if (NeedRefreshTask())
            {
                UpdateTask();
            }
        }

        private void Update()
        {
            _seconds -= Time.deltaTime;
            if (_seconds <= 0)
            {
                // UpdateTask sets _seconds back to about a full day, so this fires once per
                // midnight.
                UpdateTask();
            }
        }

        public DailyTaskModel GetDailyTask()
        {
            DailyTaskModel dailyTaskModel = null;
            var jsonStr = PlayerPrefs.GetString(Global.DAILY_TASK_KEY, "");
            // An empty string means no task set is saved yet. Generating one also clears the
            // progress copy through GetNewTasks.
            if (jsonStr.Equals(""))
            {
                dailyTaskModel = GetNewTasks();
                jsonStr = JsonUtility.ToJson(dailyTaskModel);
                SaveDailyTask(jsonStr);
            }
            else
            {
                dailyTaskModel = JsonUtility.FromJson<DailyTaskModel>(jsonStr);
            }
            return dailyTaskModel;
        }

        public DailyTaskModel GetDailyRecTask()
        {
            // This instance is replaced by the deserialised one below.
            DailyTaskModel dailyTaskModel = new DailyTaskModel();
            var jsonStr = PlayerPrefs.GetString(Global.DAILY_TASK_KEY + "_REC", "");
            // An empty progress copy, as left by GetNewTasks, is refilled from the current task
            // set, whose tasks all have process 0.
            if (jsonStr.Equals(""))
            {
                jsonStr = PlayerPrefs.GetString(Global.DAILY_TASK_KEY, "");
                SaveRec(jsonStr);
            }
            dailyTaskModel = JsonUtility.FromJson<DailyTaskModel>(jsonStr);
            return dailyTaskModel;
        }

        /// <summary>
        /// 更新每日任务的进度
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="num"></param>
        public void UpdateProgress(TaskType taskType, int num = 1 ,int others = 0)
        {
            var id = GetId(taskType);
            var dailyTaskModel = GetDailyRecTask();
            foreach (var task in dailyTaskModel.tasks)
            {
                if (task.describe == id)
                {
                    // A task whose others field is 0 counts every matching call; otherwise others
                    // must match. For example, a merge task with others = Global.SQUAD_ARCHER
                    // counts only UpdateProgress(MergeSoldier, 1, Global.SQUAD_ARCHER).
                    if (task.others == 0 || task.others == others)
                    {
                        task.process += num;
                        // Progress is capped at the target: process 4 with number 5 and num 3
                        // gives 7, which is cut to 5.
                        task.process = Mathf.Min(task.process, task.number);
                    }
                }
            }
            // The progress copy is written back on every call, even if no task matched.
            SaveRec(JsonUtility.ToJson(dailyTaskModel));
        }

        private int GetId(TaskType taskType)
        {
            // A type that isn't listed keeps id 0, which matches no task unless one has describe
            // 0.
            int id = 0;
            switch (taskType)
            {
                case TaskType.BuySoldier:
                    id = 101;
                    break;
                case TaskType.BuyGrid:
                    id = 102;
                    break;
                case TaskType.Vectory:
                    id = 103;
                    break;
                case TaskType.MergeSoldier:
                    id = 104;
                    break;
                case TaskType.Perfect:
                    id = 105;
                    break;
                case TaskType.GainCoins:
                    id = 106;
                    break;
            }
            return id;
        }

        //活动倒计时
        public int GetSeconds()
        {
            return (int)_seconds;
        }
        //获取任务
        private DailyTaskModel GetNewTasks()
        {
            var dailyTaskModel = new DailyTaskModel();

            var taskInfoList =
                SingletonMonoBehaviour<TemplateManager>.Instance.GetAllData<TaskInfosObject>();
            var list1 = new List<TaskInfosObject>();
            var list2 = new List<TaskInfosObject>();
            var list3 = new List<TaskInfosObject>();
            // Entries with a difficulty other than 1, 2 or 3 are never picked.
            foreach (var i in taskInfoList.Keys)
            {
                var taskInfosObject = taskInfoList[i];
                switch (taskInfosObject.difficulty)
                {
                    case 1:
                        list1.Add(taskInfosObject);
                        break;
                    case 2:
                        list2.Add(taskInfosObject);
                        break;
                    case 3:
                        list3.Add(taskInfosObject);
                        break;
                }
            }

            // Each later pick excludes the types already chosen, so the three tasks differ in
            // type. If a difficulty has no eligible entry, Random.Range(0, 0) returns 0 and
            // candidates[0] throws ArgumentOutOfRangeException.
            var taskInfosObject1 = RandomTask(list1, new int[0]);
            var taskInfosObject2 = RandomTask(list2, new int[] { taskInfosObject1.type });
            var taskInfosObject3 = RandomTask(list3, new int[] { taskInfosObject1.type, taskInfosObject2.type });

            dailyTaskModel.tasks = new DailyTaskItemModel[] { DataAdapter(taskInfosObject1), DataAdapter(taskInfosObject2), DataAdapter(taskInfosObject3) };

            // Clearing the progress copy makes GetDailyRecTask refill it from the new set.
            SaveRec("");

            return dailyTaskModel;
        }

        /// <summary>
        ///更新每日任务
        /// </summary>
        private void UpdateTask()
        {
            DateTime date = DateTime.Now;
            _seconds = 24 * 60 * 60 - date.Hour * 60 * 60 - date.Minute * 60 - date.Second;
            // ToShortDateString follows the current culture. NeedRefreshTask compares the stored
            // day with today as text, formatted the same way.
            var day = DateTime.Today.ToShortDateString();
            _lastLoginDay = day;
            PlayerPrefs.SetString(Global.LAST_PLAY_GAME_TIME_KEY, _lastLoginDay);
            RefreshTask();
        }

        private bool NeedRefreshTask()
        {
            var day = DateTime.Today.ToShortDateString();
            _lastLoginDay = PlayerPrefs.GetString(Global.LAST_PLAY_GAME_TIME_KEY, "");

            // This is also true when no day has been stored yet, because "" never equals a date
            // string.
            return !_lastLoginDay.Equals(day);
        }

        private void RefreshTask()
        {
            var dailyTaskModel = GetNewTasks();
            string jsonStr = JsonUtility.ToJson(dailyTaskModel);
            SaveDailyTask(jsonStr);
        }

        private void SaveRec(string jsonStr)
        {
            PlayerPrefs.SetString(Global.DAILY_TASK_KEY + "_REC", jsonStr);
        }

        public void SaveDailyTask(string jsonStr)
        {
            PlayerPrefs.SetString(Global.DAILY_TASK_KEY, jsonStr);
        }

        /// <summary>
        /// 根据类型取得其中一个
        /// </summary>
        /// <param name="taskInfosObjects"></param>
        /// <param name="types"></param>
        /// <returns></returns>
        private TaskInfosObject RandomTask(List<TaskInfosObject> taskInfosObjects, int[] types)
        {
            // Each entry is added first and then removed again if its type is excluded. For
            // example, excluded types {2, 5} and list types [2, 3, 5, 3] leave the two type-3
            // entries.
            var candidates = new List<TaskInfosObject>();
            foreach (var taskInfos in taskInfosObjects)
            {
                candidates.Add(taskInfos);
                foreach (var type in types)
                {
                    if (taskInfos.type == type)
                    {
                        candidates.RemoveAt(candidates.Count - 1);
                        break;
                    }
                }
            }
            // The integer Random.Range excludes its upper bound, so the index is always within the
            // list.
            return candidates[UnityEngine.Random.Range(0, candidates.Count)];
        }

        private DailyTaskItemModel DataAdapter(TaskInfosObject taskInfosObject)
        {
            var dailyTask = new DailyTaskItemModel
            {
                describe = taskInfosObject.describe,
                number = taskInfosObject.number,
                others = taskInfosObject.others,
                process = 0,
                rewards = taskInfosObject.rewards,
                taskTitle = GetTitleStr(taskInfosObject.describe, (int)taskInfosObject.number, taskInfosObject.others)
            };
            return dailyTask;
        }

        /// <summary>
        /// The describe ids 101–106 match GetId. An unknown id, or a merge task whose others is not
        /// 0, SQUAD_CLASSIC or SQUAD_ARCHER, gives an empty title.
        /// </summary>
        private string GetTitleStr(int describe, int number, int others)
        {
            var str = "";
            switch (describe)
            {
                case 101:
                    str = "购买 " + number + " 个士兵";
                    break;
                case 102:
                    str = "购买 " + number + " 个阵位";
                    break;
                case 103:
                    str = "战斗获得 " + number + " 次胜利";
                    break;
                case 104:
                    switch (others)
                    {
                        case 0:
                            str = "合成 " + number + " 次士兵";
                            break;
                        case Global.SQUAD_CLASSIC:
                            str = "合成 " + number + " 次战士";
                            break;
                        case Global.SQUAD_ARCHER:
                            str = "合成 " + number + " 次弓箭";
                            break;
                    }
                    break;
                case 105:
                    str = "完成 " + number + " 次完美出击";
                    break;
                case 106:
                    str = "获得 " + number + " 金币";
                    break;
            }
            return str;
        }
    }
}
