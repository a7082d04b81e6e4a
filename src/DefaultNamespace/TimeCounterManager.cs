/*
 * Runs six countdowns: double coins, daily best goods, the best-goods cooldown and three free-zone
 * slots. Each countdown is persisted as its local start time string in PlayerPrefs, so it survives
 * restarts. Init must run once to rebuild the remaining seconds from those strings and fire start
 * or end listeners. Update then recomputes each running timer every frame from a start second kept
 * in times, sends progress and an hh:mm:ss string to update listeners, and fires end listeners on
 * expiry. The Start methods reset a timer to full length and save the current time. Daily best
 * goods is the only timer that restarts itself when it ends; the others stay ended until started
 * again.
 */
using System;
using System.Collections.Generic;
using Config;
using RenteNor.Config;
using RenteNor.Singleton;
using UnityEngine;

namespace DefaultNamespace
{
    public class TimeCounterManager : SingletonMonoBehaviour<TimeCounterManager>
    {
        /// <summary>
        /// Start of each running timer in whole seconds, keyed by its PlayerPrefs key. An entry is
        /// added by Init or by the first Update of a run and removed when the run ends or a new
        /// start is saved, so a run started again gets a fresh stamp on the next frame.
        /// </summary>
        private Dictionary<string, long> times = new Dictionary<string, long>();

        /// <summary>
        /// Remaining seconds per timer: 0 until Init or a Start method sets them, then zero or
        /// below once a timer that does not refresh has ended.
        /// </summary>
        private float _doubleCoinsTime;
        private float _dailyBestGoodsTime;
        private float _cdBestGoodsTime;
        private float _freeZoneFirstItemTime;
        private float _freeZoneSecondItemTime;
        private float _freeZoneThirdItemTime;
        
        /// <summary>
        /// 累充双倍金币
        /// </summary>
        private readonly float DOUBLE_COINS_TIME = 5 * 60; //双倍金币持续时间 //5分钟
        private readonly string DOUBLE_COINS_LAST_START_TIME_KEY = "<#DOUBLE_COINS_LAST_START_TIME_KEY#>";
        
        /// <summary>
        /// 每日优质货
        /// </summary>
        private readonly float DAILY_BEST_GOODS_TIME= 8 * 60 * 60; //8小时
        private readonly string DAILY_BEST_GOODS_LAST_START_TIME_KEY = "<#DAILY_BEST_GOODS_LAST_START_TIME_KEY#>";

        /// <summary>
        /// 优质货CD
        /// </summary>
        private float CD_BEST_GOODS_TIME 
        { 
            get 
            {
                // Read from the config on every access rather than cached, so Update and the
                // progress ratios always use the current BestGoodsBuyCd.
                return ConfigManager<ArmyClashConfig>.Instance.GetConfig().BestGoodsBuyCd;
            }
        }
        private readonly string CD_BEST_GOODS_TIME_KEY = "<CD_BEST_GOODS_TIME#>";
        
        /// <summary>
        /// 免费区奖励（第一次领取）
        /// </summary>
        private readonly float FREE_ZONE_FIRST_TIME = 5 * 60; //5分
        private readonly string FREE_ZONE_FIRST_LAST_START_TIME_KEY = "<#FREE_ZONE_FIRST_LAST_START_TIME_KEY#>";

        /// <summary>
        /// 免费区奖励（第二次领取）
        /// </summary>
        private readonly float FREE_ZONE_SECOND_TIME = 10 * 60; //10分
        private readonly string FREE_ZONE_SECOND_LAST_START_TIME_KEY = "<#FREE_ZONE_SECOND_LAST_START_TIME_KEY#>";

        /// <summary>
        /// 免费区奖励（第三次领取）
        /// </summary>
        private readonly float FREE_ZONE_THIRD_TIME = 5 * 60; //5分
        private readonly string FREE_ZONE_THIRD_LAST_START_TIME_KEY = "<#FREE_ZONE_THIRD_LAST_START_TIME_KEY#>";
        
        
        
        /// <summary>
        /// Receives remaining over total length; a fresh start passes 1.
        /// </summary>
        public delegate void OnTimeStartEvent(float progress);
        
        /// <summary>
        /// Receives remaining over total length and the remaining time as hh:mm:ss truncated to
        /// whole seconds.
        /// </summary>
        public delegate void OnTimeUpdateEvent(float progress, string timeStr);

        /// <summary>
        /// Each call pairs a timer's key, full length and remaining-seconds field with its start
        /// and end listeners. Only daily best goods passes false for the refresh flag; the others
        /// stay idle when nothing was saved. Listeners must be registered before Init to hear these
        /// start or end calls.
        /// </summary>
        public void Init()
        {
            InitTimeItem(DOUBLE_COINS_LAST_START_TIME_KEY,
                DOUBLE_COINS_TIME,
                ref _doubleCoinsTime,
                () =>
                {
                    // Progress is remaining over length, so 180 s left of 300 s passes 0.6.
                    InvokeStartEvents(_doubleCoinsStartEvents, _doubleCoinsTime / DOUBLE_COINS_TIME);
                },
                () =>
                {
                    InvokeEndEvents(_doubleCoinsEndEvents);
                });
            
            InitTimeItem(DAILY_BEST_GOODS_LAST_START_TIME_KEY, 
                DAILY_BEST_GOODS_TIME, 
                ref _dailyBestGoodsTime, 
                () =>
                {
                    // The remaining seconds at load are also stored on
                    // Global.Instance.bestGoodTimeInit before the listeners run.
                    Global.Instance.bestGoodTimeInit = _dailyBestGoodsTime;
                    InvokeStartEvents(_dailyBestGoodsStartEvents, _dailyBestGoodsTime / DAILY_BEST_GOODS_TIME);
                }, 
                () =>
                {
                    InvokeEndEvents(_dailyBestGoodsEndEvents);
                },
                false);
            
            InitTimeItem(FREE_ZONE_FIRST_LAST_START_TIME_KEY, 
                FREE_ZONE_FIRST_TIME, 
                ref _freeZoneFirstItemTime,
                () =>
                {
                    InvokeStartEvents(_freeZoneFirstItemStartEvents, _freeZoneFirstItemTime / FREE_ZONE_FIRST_TIME);
                },
                () =>
                {
                    InvokeEndEvents(_freeZoneFirstItemEndEvents);
                });
            
            InitTimeItem(FREE_ZONE_SECOND_LAST_START_TIME_KEY,
                FREE_ZONE_SECOND_TIME,
                ref _freeZoneSecondItemTime, 
                () =>
                {
                    InvokeStartEvents(_freeZoneSecondItemStartEvents, _freeZoneSecondItemTime / FREE_ZONE_SECOND_TIME);
                },
                () =>
                {
                    InvokeEndEvents(_freeZoneSecondItemEndEvents);
                });
            
            InitTimeItem(FREE_ZONE_THIRD_LAST_START_TIME_KEY,
                FREE_ZONE_THIRD_TIME, ref _freeZoneThirdItemTime,
                () =>
                {
                    InvokeStartEvents(_freeZoneThirdItemStartEvents, _freeZoneThirdItemTime / FREE_ZONE_THIRD_TIME);
                },
                () =>
                {
                    InvokeEndEvents(_freeZoneThirdItemEndEvents);
                });

            // The cooldown length is read from the config at this call.
            InitTimeItem(CD_BEST_GOODS_TIME_KEY,
                CD_BEST_GOODS_TIME,
                ref _cdBestGoodsTime,
                () =>
                {
                    InvokeStartEvents(_cdBestGoodsStartEvents, _cdBestGoodsTime / CD_BEST_GOODS_TIME);
                },
                () =>
                {
                    InvokeEndEvents(_cdGoodsEndEvents);
                });
        }

        /// <summary>
        /// With endUnNeedRefresh true, an ended or never-started timer stays ended. With false, the
        /// timer restarts from full length and saves the current time as its start.
        /// </summary>
        private void InitTimeItem(string key,
            float totalTime,
            ref float time,
            Action startAction,
            Action endAction,
            bool endUnNeedRefresh = true)
        {
            var lastStart = PlayerPrefs.GetString(key, "");
            if (!string.IsNullOrEmpty(lastStart))
            {
                // The string is parsed as local time with the current culture, which is how
                // SaveTime writes it.
                var dateTime = DateTime.Parse(lastStart);
                var ts = DateTime.Now.Subtract(dateTime);
                // Example: a length of 300 s saved 120.5 s ago gives 179.5 s remaining and a start
                // progress of about 0.6.
                time = totalTime - (float)ts.TotalSeconds;
                if (time > 0)
                {
                    // Seeds times with the saved start, so Update measures from that moment rather
                    // than from the current time.
                    AddTimeKey(key, TimeSeconds(dateTime));
                    startAction();
                }
                else
                {
                    // An expired timer fires its end listeners right away. Timers that do not
                    // refresh keep their non-positive value, which Update skips.
                    endAction();
                    if (!endUnNeedRefresh)
                    {
                        // Daily best goods restarts at full length with a new saved start; no
                        // start listeners fire for this restart.
                        time = totalTime;
                        SaveTime(key);
                    }
                }
            }
            else
            {
                // With nothing saved, ordinary timers keep their current field value and fire
                // nothing.
                if (endUnNeedRefresh)
                {
                   return;
                }
                // Daily best goods starts on its first run and saves the current time as its
                // start.
                time = totalTime;
                startAction();
                SaveTime(key);
            }
        }

        private void SaveTime(string key)
        {
            // The format must stay readable by DateTime.Parse in InitTimeItem, because both use
            // the current culture. The old stamp goes, so Update measures from this start.
            RemoveTimeKey(key);
            PlayerPrefs.SetString(key, DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString());
        }

        void Update()
        {
            //累计双倍金币
            UpdateItemTime(DOUBLE_COINS_LAST_START_TIME_KEY, _doubleCoinsUpdateEvents, _doubleCoinsEndEvents,
                DOUBLE_COINS_TIME, ref _doubleCoinsTime);
            //每日优质货
            
            UpdateItemTime(DAILY_BEST_GOODS_LAST_START_TIME_KEY, _dailyBestGoodsUpdateEvents, _dailyBestGoodsEndEvents,
                DAILY_BEST_GOODS_TIME, ref _dailyBestGoodsTime, false);

            //免费区奖励（第一次领取）
            UpdateItemTime(FREE_ZONE_FIRST_LAST_START_TIME_KEY, _freeZoneFirstItemUpdateEvents, _freeZoneFirstItemEndEvents,
                FREE_ZONE_FIRST_TIME, ref _freeZoneFirstItemTime);
            
            //免费区奖励（第二次领取）
            UpdateItemTime(FREE_ZONE_SECOND_LAST_START_TIME_KEY, _freeZoneSecondItemUpdateEvents, _freeZoneSecondItemEndEvents,
                FREE_ZONE_SECOND_TIME, ref _freeZoneSecondItemTime);
            
            //免费区奖励（第三次领取）
            UpdateItemTime(FREE_ZONE_THIRD_LAST_START_TIME_KEY, _freeZoneThirdItemUpdateEvents, _freeZoneThirdItemEndEvents,
                FREE_ZONE_THIRD_TIME, ref _freeZoneThirdItemTime);
            
            //优质货CD
            UpdateItemTime(CD_BEST_GOODS_TIME_KEY, _cdGoodsUpdateEvents, _cdGoodsEndEvents,
                CD_BEST_GOODS_TIME, ref _cdBestGoodsTime);
        }

        /// <summary>
        /// 启动双倍金币时间
        /// </summary>
        public void StartDoubleCoinsTime()
        {
            // SaveTime drops the times entry, so the next frame stamps the current second as the
            // start, also when the timer is still running.
            _doubleCoinsTime = DOUBLE_COINS_TIME;
            SaveTime(DOUBLE_COINS_LAST_START_TIME_KEY);
            InvokeStartEvents(_doubleCoinsStartEvents, _doubleCoinsTime / DOUBLE_COINS_TIME);
        }

        /// <summary>
        /// 启动免费区 项目时间 (index 1， 2， 3）
        /// </summary>
        /// <param name="index"></param>
        public void StartFreeZoneItemTime(int index)
        {
            // Slots are numbered from 1; any other value is ignored without error.
            switch (index)
            {
                case 1:
                    _freeZoneFirstItemTime = FREE_ZONE_FIRST_TIME;
                    SaveTime(FREE_ZONE_FIRST_LAST_START_TIME_KEY);
                    InvokeStartEvents(_freeZoneFirstItemStartEvents, _freeZoneFirstItemTime / FREE_ZONE_FIRST_TIME);
                    break;
                case 2:
                    _freeZoneSecondItemTime = FREE_ZONE_SECOND_TIME;
                    SaveTime(FREE_ZONE_SECOND_LAST_START_TIME_KEY);
                    InvokeStartEvents(_freeZoneSecondItemStartEvents, _freeZoneSecondItemTime / FREE_ZONE_SECOND_TIME);
                    break;
                case 3:
                    _freeZoneThirdItemTime = FREE_ZONE_THIRD_TIME;
                    SaveTime(FREE_ZONE_THIRD_LAST_START_TIME_KEY);
                    InvokeStartEvents(_freeZoneThirdItemStartEvents, _freeZoneThirdItemTime / FREE_ZONE_THIRD_TIME);
                    break;
            }
        }

        /// <summary>
        /// 启动优质货
        /// </summary>
        public void StartBestGoodTime()
        {
            // Starts the cooldown, not the daily timer, using the config length read at this
            // moment.
            _cdBestGoodsTime = CD_BEST_GOODS_TIME;
            SaveTime(CD_BEST_GOODS_TIME_KEY);
            InvokeStartEvents(_cdBestGoodsStartEvents, _cdBestGoodsTime / CD_BEST_GOODS_TIME);
        }

        private void AddTimeKey(string key, long time = 0)
        {
            // An existing stamp is kept. A time of 0 means use the current whole UTC second.
            if (!times.ContainsKey(key))
            {
                if(time == 0)
                    times[key] = CurrentTimeSeconds();
                else
                    times[key] = time;
            }
        }
        
        private void RemoveTimeKey(string key)
        {
            if (times.ContainsKey(key))
            {
                times.Remove(key);
            }
        }

        /// <summary>
        /// Example: length 300, stamp 1000 and current second 1120 give 180 left, progress 0.6 and
        /// 00:03:00. Timers that do not refresh are skipped at zero or below, so one that has ended
        /// or never started fires no listeners.
        /// </summary>
        private void UpdateItemTime(string key, List<OnTimeUpdateEvent> updateEvents, List<Action> endEvents,
            float totalTime,
            ref float time,
            bool endUnNeedRefresh = true)
        {
            if(endUnNeedRefresh && time <= 0)
                return;
            if (time > 0)
            {
                AddTimeKey(key);
                // Both stamps are whole seconds, so the remaining time falls in one-second steps
                // even though it is stored as a float.
                time = totalTime - (CurrentTimeSeconds() - times[key]);
            }

            // Update listeners run every frame, including the frame where the timer expires, and
            // always before the end listeners.
            InvokeUpdateEvents(updateEvents, time, totalTime);

            if (time <= 0)
            {
                // Dropping the stamp lets the next run record its own start.
                RemoveTimeKey(key);
                InvokeEndEvents(endEvents);
                if (!endUnNeedRefresh)
                {
                    // Daily best goods rolls straight into a new full run and saves the current
                    // time as its start.
                    time = totalTime;
                    SaveTime(key);
                }
            }
        }

        #region 注册事件

        #region 开始

        
        /// <summary>
        /// 累计双倍金币
        /// </summary>
        private readonly List<OnTimeStartEvent> _doubleCoinsStartEvents = new List<OnTimeStartEvent>();
        /// <summary>
        /// 每日优质货
        /// </summary>
        private readonly List<OnTimeStartEvent> _dailyBestGoodsStartEvents = new List<OnTimeStartEvent>();
        /// <summary>
        /// 优质货CD
        /// </summary>
        private readonly List<OnTimeStartEvent> _cdBestGoodsStartEvents = new List<OnTimeStartEvent>();

        /// <summary>
        /// 免费区（第一次领取）
        /// </summary>
        private readonly List<OnTimeStartEvent> _freeZoneFirstItemStartEvents = new List<OnTimeStartEvent>();

        /// <summary>
        /// 免费区（第二次领取）
        /// </summary>
        private readonly List<OnTimeStartEvent> _freeZoneSecondItemStartEvents = new List<OnTimeStartEvent>();

        /// <summary>
        /// 免费区（第三次领取）
        /// </summary>
        private readonly List<OnTimeStartEvent> _freeZoneThirdItemStartEvents = new List<OnTimeStartEvent>();
        
        #endregion

        #region 结束

        
        /// <summary>
        /// 累计双倍金币
        /// </summary>
        private readonly List<Action> _doubleCoinsEndEvents = new List<Action>();
        /// <summary>
        /// 每日优质货
        /// </summary>
        private readonly List<Action> _dailyBestGoodsEndEvents = new List<Action>();
        /// <summary>
        /// 优质货CD
        /// </summary>
        private readonly List<Action> _cdGoodsEndEvents = new List<Action>();

        /// <summary>
        /// 免费区（第一次领取）
        /// </summary>
        private readonly List<Action> _freeZoneFirstItemEndEvents = new List<Action>();

        /// <summary>
        /// 免费区（第二次领取）
        /// </summary>
        private readonly List<Action> _freeZoneSecondItemEndEvents = new List<Action>();

        /// <summary>
        /// 免费区（第三次领取）
        /// </summary>
        private readonly List<Action> _freeZoneThirdItemEndEvents = new List<Action>();

        #endregion
        
        
        #region 更新

        /// <summary>
        /// 累计双倍金币
        /// </summary>
        private readonly List<OnTimeUpdateEvent> _doubleCoinsUpdateEvents = new List<OnTimeUpdateEvent>();
        /// <summary>
        /// 每日优质货
        /// </summary>
        private readonly List<OnTimeUpdateEvent> _dailyBestGoodsUpdateEvents = new List<OnTimeUpdateEvent>();
        /// <summary>
        /// 优质货CD
        /// </summary>
        private readonly List<OnTimeUpdateEvent> _cdGoodsUpdateEvents = new List<OnTimeUpdateEvent>();

        /// <summary>
        /// 免费区（第一次领取）
        /// </summary>
        private readonly List<OnTimeUpdateEvent> _freeZoneFirstItemUpdateEvents = new List<OnTimeUpdateEvent>();

        /// <summary>
        /// 免费区（第二次领取）
        /// </summary>
        private readonly List<OnTimeUpdateEvent> _freeZoneSecondItemUpdateEvents = new List<OnTimeUpdateEvent>();

        /// <summary>
        /// 免费区（第三次领取）
        /// </summary>
        private readonly List<OnTimeUpdateEvent> _freeZoneThirdItemUpdateEvents = new List<OnTimeUpdateEvent>();
        
        #endregion


        /// <summary>
        /// The three enums list the same six timers. Cd selects the best-goods cooldown lists, and
        /// each enum is used only by its own Register method.
        /// </summary>
        public enum UpdateTimeType
        {
            DoubleCoins, //双倍金币
            DailyBestGoods, //每日优质货(刷新)
            FreeZoneFirst, //免费区第一个
            FreeZoneSecond, //免费区第二个
            FreeZoneThird, //免费区第三个
            Cd, //优质货CD
        }
        
        public enum StartTimeType
        {
            DoubleCoins, //双倍金币
            DailyBestGoods, //每日优质货(刷新)
            FreeZoneFirst, //免费区第一个
            FreeZoneSecond, //免费区第二个
            FreeZoneThird, //免费区第三个
            Cd, //优质货CD
        }
        
        public enum EndTimeType
        {
            DoubleCoins, //双倍金币
            DailyBestGoods, //每日优质货(刷新)
            FreeZoneFirst, //免费区第一个
            FreeZoneSecond, //免费区第二个
            FreeZoneThird, //免费区第三个
            Cd, //优质货CD
        }

        /// <summary>
        /// Listeners are appended with no duplicate check, so a delegate registered twice is called
        /// twice. Values outside the enum are ignored.
        /// </summary>
        public void RegisterStartEvent(StartTimeType timeType, OnTimeStartEvent action)
        {
            switch (timeType)
            {
                case StartTimeType.DoubleCoins:
                    _doubleCoinsStartEvents.Add(action);
                    break;
                case StartTimeType.DailyBestGoods:
                    _dailyBestGoodsStartEvents.Add(action);
                    break;
                case StartTimeType.FreeZoneFirst:
                    _freeZoneFirstItemStartEvents.Add(action);
                    break;
                case StartTimeType.FreeZoneSecond:
                    _freeZoneSecondItemStartEvents.Add(action);
                    break;
                case StartTimeType.FreeZoneThird:
                    _freeZoneThirdItemStartEvents.Add(action);
                    break;
                case StartTimeType.Cd:
                    _cdBestGoodsStartEvents.Add(action);
                    break;
            }
        }

        /// <summary>
        /// Same routing as RegisterStartEvent, into the end lists.
        /// </summary>
        public void RegisterEndEvent(EndTimeType timeType, Action action)
        {
            switch (timeType)
            {
                case EndTimeType.DoubleCoins:
                    _doubleCoinsEndEvents.Add(action);
                    break;
                case EndTimeType.DailyBestGoods:
                    _dailyBestGoodsEndEvents.Add(action);
                    break;
                case EndTimeType.FreeZoneFirst:
                    _freeZoneFirstItemEndEvents.Add(action);
                    break;
                case EndTimeType.FreeZoneSecond:
                    _freeZoneSecondItemEndEvents.Add(action);
                    break;
                case EndTimeType.FreeZoneThird:
                    _freeZoneThirdItemEndEvents.Add(action);
                    break;
                case EndTimeType.Cd:
                    _cdGoodsEndEvents.Add(action);
                    break;
            }
        }

        /// <summary>
        /// Same routing as RegisterStartEvent, into the update lists, which are called every frame
        /// while a timer runs.
        /// </summary>
        public void RegisterUpdateEvent(UpdateTimeType timeType, OnTimeUpdateEvent action)
        {
            switch (timeType)
            {
                case UpdateTimeType.DoubleCoins:
                    _doubleCoinsUpdateEvents.Add(action);
                    break;
                case UpdateTimeType.DailyBestGoods:
                    _dailyBestGoodsUpdateEvents.Add(action);
                    break;
                case UpdateTimeType.FreeZoneFirst:
                    _freeZoneFirstItemUpdateEvents.Add(action);
                    break;
                case UpdateTimeType.FreeZoneSecond:
                    _freeZoneSecondItemUpdateEvents.Add(action);
                    break;
                case UpdateTimeType.FreeZoneThird:
                    _freeZoneThirdItemUpdateEvents.Add(action);
                    break;
                case UpdateTimeType.Cd:
                    _cdGoodsUpdateEvents.Add(action);
                    break;
            }
        }


        /// <summary>
        /// Handlers run in registration order. A handler that registers on the list being iterated
        /// makes the foreach throw InvalidOperationException.
        /// </summary>
        private void InvokeStartEvents(List<OnTimeStartEvent> events, float progress)
        {
            foreach (var ev in events)
            {
                ev.Invoke(progress);
            }
        }

        private void InvokeEndEvents(List<Action> events)
        {
            foreach (var ev in events)
            {
                ev.Invoke();
            }
        }

        /// <summary>
        /// The time is truncated toward zero before formatting, so 179.7 shows as 00:02:59.
        /// </summary>
        private void InvokeUpdateEvents(List<OnTimeUpdateEvent> events, float time, float totalTime)
        {
            foreach (var ev in events)
            {
                ev.Invoke(time / totalTime, ParseTimeToStr((int)time));
            }
        }
        #endregion

        /// <summary>
        /// Public formatter for any seconds value, with the same truncation and format as the
        /// update listeners receive.
        /// </summary>
        public string SecParseToString(float time)
        {
            return ParseTimeToStr((int)time);
        }

        /// <summary>
        /// Example: 3725 gives h 1, m 2 and s 5, so 01:02:05. Hours are not capped, so 360000 gives
        /// 100:00:00.
        /// </summary>
        private string ParseTimeToStr(int time)
        {
            var h = time / 3600;
            var m = (time - h * 60 * 60) / 60;
            return GetNumberToTimeStr(h) + ":" + GetNumberToTimeStr(m) + ":" + GetNumberToTimeStr((time % 60));
        }

        private string GetNumberToTimeStr(int number)
        {
            // Pads single digits to two places.
            return number < 10 ? "0" + number : "" + number;
        }

        /// <summary>
        /// Epoch for CurrentTimeSeconds.
        /// </summary>
        private readonly DateTime Jan1st1970 = new DateTime
            (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since Jan1st1970 from the UTC clock, truncated.
        /// </summary>
        private long CurrentTimeSeconds() => (long)(DateTime.UtcNow - Jan1st1970).TotalSeconds;
        /// <summary>
        /// Whole seconds since Jan1st1970 of the given local time, truncated, on the same scale as
        /// CurrentTimeSeconds in any time zone. Init passes the parsed saved start here.
        /// </summary>
        private long TimeSeconds(DateTime data) => (long) (data.ToUniversalTime() - Jan1st1970).TotalSeconds;
    }
}
