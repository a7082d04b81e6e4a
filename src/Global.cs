/*
 * Holds the game-wide constants, Inspector-assigned assets and runtime flags, and boots the game
 * from Start. Start creates the error reporter, reads the level count and layer masks, and
 * initialises the managers in a fixed order. It hooks the double-coin timer and leaves the main UI
 * and level start to the animation loader's callback. It then builds the ad-driven attribute
 * chain: 140 table rows, each finished by three watched ads, with watchAdsCount / 3 selecting the
 * active row. Finished rows add their gains to solidersBuff, one entry per squad category at code
 * / 100 - 1.
 */
using System.Collections.Generic;
using AnimationInstancing;
using Camera;
using Config;
using Data;
using DefaultNamespace;
using DG.Tweening;
using Judge;
using RenteNor.Singleton;
using Level;
using AlroZa;
using Tools.UI;
using UI;
using UI.UiControllers;
using UI.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全局管理器 继承单例基类
/// </summary>
public class Global : SingletonMonoBehaviour<Global> {
    #region 全局常量定义

    #region 关卡相关常量
    //士兵最高等级 1到5级
    public const int MAX_SOLDIER_LEVEL = 5;
    //关卡数据文件的根路径
    public const string LEVEL_DATA_PATH = "Data/Levels/";
    #endregion

    #region 士兵类型结构

    ////士兵类型结构
    ////每种兵种下又分 一到五级
    ////索引方式为大类 + 小类
    ////        士兵   大类 + 小
    ////        刀兵   100 + x
    ////        弓兵   200 + x
    ////        矛兵   300 + x
    ////        大力士 400 + x
    ////        重甲兵 500 + x
    ////        魔法师 600 + x
    ////        投弹兵 700 + x

    public const int SQUAD_CLASSIC = 100;                                         //刀兵大类
    /// <summary>
    /// Category codes step by 100, so code / 100 - 1 gives the 0 to 6 slot used by solidersBuff and
    /// squadSprites. With levels 1 to MAX_SOLDIER_LEVEL, full codes run from 101 to 705.
    /// </summary>
    public const int SQUAD_ARCHER = 200;                                          //弓兵大类
    public const int SQUAD_AXE = 300;                                             //枪兵大类
    public const int SQUAD_HAMMER = 400;                                          //大力士大类
    public const int SQUAD_SHIELD = 500;                                          //重甲兵大类
    public const int SQUAD_MAGICAL = 600;                                         //魔法师大类
    public const int SQUAD_BOMB = 700;                                         //投弹兵大类
    #endregion


    #region 动画类型结构

    /// <summary>
    /// Animation slot ids; START_ANI and VICTORY_ANI share the value 1, so both select the same
    /// slot.
    /// </summary>
    public const int ATTACK_ANI = 0;
    public const int START_ANI = 1;
    public const int VICTORY_ANI = 1;
    public const int MOVE_ANI = 4;
    public const int DIE_ANI = 2;
    public const int IDLE_ANI = 3;
    public const int LOSE_ANI = 5;

    #endregion

    #region 数据文件路径

    /// <summary>
    /// 存放士兵数据文件的路径
    /// </summary>
    public const string PLAYER_SQUAD_DATA_PATH = "Data/Squads/Player/";

    /// <summary>
    /// 存放敌人数据文件的路径
    /// </summary>
    public const string ENEMY_SQUAD_DATA_PATH = "Data/Squads/Enemy/";

    #endregion

    #region 预设路径

    /// <summary>
    /// 存放棋盘预制体的文件路径
    /// </summary>
    public const string FIELD_PREFAB_PATH = "Prefabs/Fields/";

    /// <summary>
    /// 存放士兵预制体的路径
    /// </summary>
    public const string SOLDIERS_PREFAB_PATH = "Prefabs/Soldiers/";

    /// <summary>
    /// 存放配置表文件的文件路径
    /// </summary>
    public const string EXCEL_JSON_PATH = "Excels/Json/";

    /// <summary>
    /// 存放配置表二进制文件的文件路径
    /// </summary>
    public const string EXCEL_FILE_PATH = "Excels/";

    #endregion

    #region 存储的key

    /// <summary>
    /// 关卡进度的存储key
    /// </summary>
    public const string CURRENT_LEVEL_STORE_KEY = "<#CURRENT_LEVEL_STORE_KEY#>";

    /// <summary>
    /// 购买士兵次数的存储key
    /// </summary>
    public const string BUY_SOLDIER_TIMES_KEY = "<#BUY_SOLDIER_TIMES_KEY#>";

    /// <summary>
    /// 当前士兵解锁比率的存储key 
    /// 通过广告增益的方式来增加解锁士兵的概率
    /// </summary>
    public const string CURRENT_RATIO_KEY = "<#CURRENT_RATIO_KEY#>";

    /// <summary>
    /// 解锁该类型士兵的对局场数
    /// </summary>
    public const string UNLOCK_SOLDIER_RECORD_FLAG_KEY = "<#UNLOCK_SOLDIER_RECORD_FLAG_KEY#>";

    #region 安装第一次玩游戏的时间戳

    public const string FIRST_PLAY_GAME_AFTER_INSTALL_KEY = "<#FIRST_PLAY_GAME_AFTER_INSTALL_KEY#>";

    #endregion

    #region 最后一次进入游戏的时间戳

    public const string LAST_PLAY_GAME_TIME_KEY = "<#LAST_PLAY_GAME_TIME_KEY#>";

    #endregion

    #region 声音开关

    public const string SOUND_OPEN_KEY = "<#SOUND_OPEN_KEY#>";

    #endregion

    #region 音乐开关

    public const string MUSIC_OPEN_KEY = "<#MUSIC_OPEN_KEY#>";

    #endregion

    #region 震动开关

    public const string SHAKE_OPEN_KEY = "<#SHAKE_OPEN_KEY#>";

    #endregion

    #region 每日任务信息存储

    public const string DAILY_TASK_KEY = "<#DAILY_TASK_KEY#>";

    #endregion

    #region 每日精选任务信息存储

    public const string DAILY_BEST_GOODS_LIST_KEY = "<#DAILY_BEST_GOODS_LIST_KEY#>";

    #endregion

    #region 免费专区商品信息存储

    public const string FREE_ZONE_GOODS_LIST_KEY = "<#FREE_ZONE_GOODS_LIST_KEY#>";

    #endregion

    #endregion

    #region 士类型信息的存储Key

    public const string SYNTHETIC_SOLDIER = "<#SYNTHETIC_SOLDIER#>";

    #endregion

    #region 提示信息

    public const string GRID_NOT_ENOUGH_TIPS_STR = "阵位不足，请合成士兵或购买新阵位";
    public const string GRID_SELL_OUT_TIPS_STR = "阵位售罄";

    public const string IS_MAX_LEVEL_TIPS_STR = "当前为最大关卡";

    #endregion

    public const string COIN_NOT_ENOUGH = "金币不足";

    #region 行列数量

    //战场格子的行列数量
    public const int GRID_ROWS = 7;

    /// <summary>
    /// 7 x 7 gives 49 battle cells.
    /// </summary>
    public const int GRID_COLS = 7;

    #endregion

    #region 层遮罩

    /// <summary>
    /// Bit masks filled in Start from layer names. They are static, so they can be read without the
    /// instance, but they stay empty until Start has run.
    /// </summary>
    public static LayerMask BATTLE_GRID_LAYER_MASK;
    public static LayerMask GROUND_LAYER_MASK;
    
    #endregion

    /// <summary>
    /// Unlike the static masks, Start stores LayerMask.NameToLayer results here, which are layer
    /// indices, not bit masks.
    /// </summary>
    public LayerMask SOLDIER_LAYER;
    public LayerMask ENEMY_SOLDIER_LAYER;

    #region Tag定义

    /// <summary>
    /// 弓兵的箭
    /// </summary>
    public const string TAG_ARCHER_ARROW = "ArcherArrow";

    /// <summary>
    /// 我方士兵
    /// </summary>
    public const string TAG_SOLDIER = "Soldier";

    /// <summary>
    /// 地面
    /// </summary>
    public const string TAG_GROUND = "Ground";

    #endregion

    #endregion

    #region 预制体资源

    /// <summary>
    /// 玩家在战场上的预制物
    /// </summary>
    public GameObject PlayerBattleTroopPrefab;

    /// <summary>
    /// 敌人在战场上的预制物
    /// </summary>
    public GameObject EnemyBattleTroopPrefab;

    public GameObject soldierTrail;

    [Header("墓碑")] public GameObject[] soldierDeadPrefab;

    public GameObject archerArrow;
    public GameObject bombPrefab;
    public GameObject magicPrefab;

    #endregion

    #region 士兵材质

    /// <summary>
    /// 玩家士兵材质
    /// </summary>
    public Material[] playerSoldiersMaterials;

    /// <summary>
    /// 玩家法师材质
    /// </summary>
    public Material[] playerMagicalsMaterials;
    public Material[] playerAxeMaterials;

    /// <summary>
    /// 敌方士兵材质
    /// </summary>
    public Material[] enemySoldiersMaterials;

    /// <summary>
    /// 敌方法师材质
    /// </summary>
    public Material[] enemyMagicalsMaterials;

    #endregion

    #region 其他ui组件资源

    /// <summary>
    /// Indexed by category code / 100 - 1, so it needs one sprite per category in SQUAD_CLASSIC to
    /// SQUAD_BOMB order; CrateAttributeGainInfo reads it.
    /// </summary>
    public Sprite[] squadSprites;

    public Transform uiTipsParent;

    #endregion

    #region 战场上的特效

    public GameObject gridDissolveFx;

    public GameObject soldierOnAttackedFx;

    /// <summary>
    /// 士兵出生特效
    /// </summary>
    public GameObject soldierInitFx;

    /// <summary>
    /// judge喷射特效
    /// </summary>
    public GameObject judgeShootWaveFx;

    /// <summary>
    /// 士兵落地特效
    /// </summary>
    public GameObject soldierOnGroundFx;

    /// <summary>
    /// 炸弹落地特效和音频
    /// </summary>
    public GameObject bombEffect;

    /// <summary>
    /// 魔法师水坑和魔法球落地特效和音频
    /// </summary>
    public GameObject magicianEffect;

    public GameObject[] victoryEffects;

    #endregion

    /// <summary>
    /// 金币双倍系数
    /// </summary>
    public int doubleCoins = 1;

    /// <summary>
    /// 加载动画资源信息是否完成
    /// </summary>
    public bool loadAnimationInfoComplete = false;

    /// <summary>
    /// Both arrays start with three slots.
    /// </summary>
    [Header("评判字体颜色")]
    /// <summary>
    /// 评判的颜色数组
    /// </summary>
    public Color[] tipsColors = new Color[3];

    /// <summary>
    /// 战斗胜利时显示的特效
    /// </summary>
    public GameObject[] tipsEf = new GameObject[3];

    /// <summary>
    /// 游戏最大关卡
    /// </summary>
    public int gameMaxLevel = 0;

    /// <summary>
    /// 玩家的关卡是否大于当前游戏最大关卡
    /// </summary>
    public bool isMaxLevel = false;

    /// <summary>
    /// 战斗是否已经开始
    /// </summary>
    public bool battleStart = false;

    /// <summary>
    /// 是否可以通过广告来免费购买士兵
    /// </summary>
    public bool canAdBuySoldier = false;

    /// <summary>
    /// 最大墓碑数
    /// </summary>
    public int graveMaxCount = 3;

    /// <summary>
    /// 当前的场上的墓碑数
    /// </summary>
    public int currentGraveCount = 0;

    /// <summary>
    /// 新手引导做完了吗
    /// </summary>
    public bool guideOver = false;

    /// <summary>
    /// 是否需要完美战斗
    /// </summary>
    public bool needPerfectFight = false;
    
    public float bestGoodTimeInit = 0;

    /// <summary>
    /// 是否是双倍购买挑战的士兵
    /// </summary>
    public bool isDoubleBuySoldier = false;
    
    #region 加载士兵属性数据

    /// <summary>
    /// 属性唤起
    /// </summary>
    public List<AttributeInfoTemp> infoList = new List<AttributeInfoTemp>();

    /// <summary>
    /// 当前激活的唤起
    /// </summary>
    public AttributeInfoTemp currentProcess;

    /// <summary>
    /// Only the seven category codes are keys, so GetSquadName throws KeyNotFoundException for any
    /// other value, including level codes such as 203.
    /// </summary>
    private readonly Dictionary<int, string> _nameList = new Dictionary<int, string>()
    {
        { SQUAD_CLASSIC, "刀 兵" },
        { SQUAD_ARCHER, "弓 兵" },
        { SQUAD_AXE, "枪 兵" },
        { SQUAD_HAMMER, "大力士" },
        { SQUAD_SHIELD, "重甲兵" },
        { SQUAD_MAGICAL, "魔法师" },
        { SQUAD_BOMB, "投弹兵" }
    };

    /// <summary>
    /// Recomputed from PlayerData.watchAdsCount on every read, so it tracks the ad count without
    /// being stored.
    /// </summary>
    public int currentProcessIndex
    {
        get { return GetCurrentProcessIndex(); }
    }

    /// <summary>
    /// 获取属性的数量
    /// </summary>
    private int _allAttributeCount = 140;

    /// <summary>
    /// Builds one AttributeInfoTemp per table row 1 to 140 and appends it to the singleton's
    /// infoList, so row i sits at list position i - 1 while temp.index keeps i. TemplateManager and
    /// PlayerDataManager must be initialised first. Each call appends another 140 entries without
    /// clearing the list. Afterwards it activates the row picked by currentProcessIndex and
    /// completes every earlier row.
    /// </summary>
    public void CrateAttributeGainInfo()
    {
        for (int i = 1; i <= _allAttributeCount; i++)
        {
            AttributeInfoTemp temp = new AttributeInfoTemp();
            temp.index = i;
            temp.soldierIndex = SingletonMonoBehaviour<TemplateManager>.Instance
                .GetData<AttributeGainObject>(i).soldier;
            // Throws if the row's soldier value is not one of the seven category codes.
            temp.soldierName = GetSquadName(temp.soldierIndex);
            // Chinese attribute name followed by showGain as a percent, so a showGain of 0.5 reads
            // as 50%.
            temp.discribe =
                SingletonMonoBehaviour<PlayerDataManager>.Instance.AttributeToCn(SingletonMonoBehaviour<TemplateManager>
                    .Instance.GetData<AttributeGainObject>(i).attribute) +
                SingletonMonoBehaviour<TemplateManager>
                    .Instance.GetData<AttributeGainObject>(i).showGain * 100 + "%";
            temp.realGain =
                SingletonMonoBehaviour<TemplateManager>.Instance.GetData<AttributeGainObject>(i).realGain;
            temp.showGain =
                SingletonMonoBehaviour<TemplateManager>.Instance.GetData<AttributeGainObject>(i).showGain;
            // Category code 300 gives 300 / 100 - 1 = 2, the third sprite.
            temp.iconSprite =
                SingletonMonoBehaviour<Global>.Instance.squadSprites[temp.soldierIndex/SQUAD_CLASSIC-1];
            temp.progressCount = 0;
            // Every row needs three ads, matching the divide-by-3 in GetCurrentProcessIndex.
            temp.progressSum = 3;
            temp.attribute = SingletonMonoBehaviour<TemplateManager>.Instance
                .GetData<AttributeGainObject>(i).attribute;
            SingletonMonoBehaviour<Global>.Instance.infoList.Add(temp);
        }

        // Example: a watchAdsCount of 7 gives 7 / 3 = 2, so list entry 2 (row index 3) becomes
        // active.
        SingletonMonoBehaviour<Global>.Instance.currentProcess =
            SingletonMonoBehaviour<Global>.Instance.infoList[SingletonMonoBehaviour<Global>.Instance.currentProcessIndex];
        // Ads already counted toward this row, the remainder after three per earlier row: 7 - 2 *
        // 3 = 1.
        SingletonMonoBehaviour<Global>.Instance.currentProcess.progressCount =
            SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.watchAdsCount -
            SingletonMonoBehaviour<Global>.Instance.currentProcessIndex * 3;
        SingletonMonoBehaviour<Global>.Instance.currentProcess.isLock = false;
        // index is 1-based, so index - 1 earlier entries are completed (entries 0 and 1 for index
        // 3). For the first row the loop runs zero times.
        for (int i = 0; i < SingletonMonoBehaviour<Global>.Instance.currentProcess.index - 1; i++)
        {
            SingletonMonoBehaviour<Global>.Instance.infoList[i].Complete();
        }
    }

    /// <summary>
    /// 更新属性进度条
    /// </summary>
    public void UpdateAttributeInfo()
    {
        // Advances the active row by one. On reaching progressSum it completes the row, applies
        // its gain and moves to the next row.
        currentProcess.progressCount += 1;
        Debug.Log(currentProcess.index);
        // Only equality triggers, so the completion and the gain run once per row.
        if (currentProcess.progressCount == currentProcess.progressSum)
        {
            currentProcess.Complete();
            // realGain goes to the plain field and showGain to the matching show field of the
            // row's squad slot; attribute strings other than these four add nothing.
            switch (currentProcess.attribute)
            {
                case "Hp":
                    // soldierIndex / 100 - 1 picks the squad slot, so 500 maps to slot 4
                    // (SQUAD_SHIELD).
                    solidersBuff[currentProcess.soldierIndex / SQUAD_CLASSIC - 1].hp += currentProcess.realGain;
                    solidersBuff[currentProcess.soldierIndex / SQUAD_CLASSIC - 1].showHp += currentProcess.showGain;
                    break;

                case "MoveSpeed":
                    solidersBuff[currentProcess.soldierIndex / SQUAD_CLASSIC - 1].moveSpeed += currentProcess.realGain;
                    solidersBuff[currentProcess.soldierIndex / SQUAD_CLASSIC - 1].showMoveSpeed +=
                        currentProcess.showGain;
                    break;
                case "AttackSpeed":
                    solidersBuff[currentProcess.soldierIndex / SQUAD_CLASSIC - 1].attackSpeed += currentProcess.realGain;
                    solidersBuff[currentProcess.soldierIndex / SQUAD_CLASSIC - 1].showAttackSpeed +=
                        currentProcess.showGain;
                    break;
                case "Attack":
                    solidersBuff[currentProcess.soldierIndex / SQUAD_CLASSIC - 1].attack += currentProcess.realGain;
                    solidersBuff[currentProcess.soldierIndex / SQUAD_CLASSIC - 1].showAttack += currentProcess.showGain;
                    break;
            }

            // index is 1-based, so infoList[index] is the next row. On the last row (index 140),
            // currentProcess stays on the completed row.
            if (currentProcess.index < _allAttributeCount)
            {
                currentProcess = SingletonMonoBehaviour<Global>.Instance.infoList[currentProcess.index];
            }

            // Unlocks the newly active row, or the final row again when there is no next one.
            currentProcess.isLock = false;
        }
    }


    /// <summary>
    /// 获取当前激活的属性索引
    /// </summary>
    /// <returns></returns>
    private int GetCurrentProcessIndex()
    {
        // Three ads per row: 0 to 2 ads give 0 and 3 to 5 give 1. The result is clamped to 139,
        // the last list position, so from 417 ads on the index stays at 139.
        int tempWatchAdsCount = SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.watchAdsCount;

        tempWatchAdsCount = tempWatchAdsCount / 3;
        tempWatchAdsCount = tempWatchAdsCount >= _allAttributeCount ? _allAttributeCount - 1 : tempWatchAdsCount;
        return tempWatchAdsCount;
    }

    //获取兵种名称
    public string GetSquadName(int squadType)
    {
        return _nameList[squadType];
    }

    /// <summary>
    /// 已经激活的属性
    /// </summary>
    [System.Serializable]
    public class SoliderBuff
    {
        /// <summary>
        /// Holds the category code passed to the constructor, not a slot index.
        /// </summary>
        public int number = 1;
        /// <summary>
        /// Accumulated gains: the plain fields receive realGain and the show fields showGain.
        /// </summary>
        public float moveSpeed;
        public float hp;
        public float attackSpeed;
        public float attack;
        public float showMoveSpeed;
        public float showHp;
        public float showAttackSpeed;
        public float showAttack;

        public SoliderBuff(int num)
        {
            number = num;
        }
    }

    /// <summary>
    /// Order must match code / 100 - 1, with SQUAD_CLASSIC at 0 through SQUAD_BOMB at 6.
    /// </summary>
    public SoliderBuff[] solidersBuff = new SoliderBuff[]
    {
        new SoliderBuff(SQUAD_CLASSIC),
        new SoliderBuff(SQUAD_ARCHER),
        new SoliderBuff(SQUAD_AXE),
        new SoliderBuff(SQUAD_HAMMER),
        new SoliderBuff(SQUAD_SHIELD),
        new SoliderBuff(SQUAD_MAGICAL),
        new SoliderBuff(SQUAD_BOMB)
    };

    /// <summary>
    /// 初始化玩家属性
    /// </summary>
    public void InitPlayBuff()
    {
        // Re-applies the gains of table rows 1 to currentProcessIndex, the rows
        // CrateAttributeGainInfo marks complete; 7 ads give rows 1 and 2. It adds onto the
        // existing solidersBuff values, so a second call adds them again.
        for (int i = 1; i <= currentProcessIndex; i++)
        {
            // Uses the same attribute-to-field mapping as UpdateAttributeInfo; other strings add
            // nothing.
            switch (SingletonMonoBehaviour<TemplateManager>.Instance
                        .GetData<AttributeGainObject>(i).attribute
                   )
            {
                case "Hp":
                    solidersBuff[SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).soldier / SQUAD_CLASSIC - 1].hp +=
                        SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).realGain;
                    solidersBuff[SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).soldier / SQUAD_CLASSIC - 1]
                        .showHp +=
                        SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).showGain;
                    break;
                case "MoveSpeed":
                    solidersBuff[SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).soldier / SQUAD_CLASSIC - 1].moveSpeed +=
                        SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).realGain;
                    solidersBuff[SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).soldier / SQUAD_CLASSIC - 1]
                        .showMoveSpeed += SingletonMonoBehaviour<TemplateManager>.Instance
                        .GetData<AttributeGainObject>(i).showGain;
                    break;
                case "AttackSpeed":
                    solidersBuff[SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).soldier / SQUAD_CLASSIC - 1].attackSpeed +=
                        SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).realGain;
                    solidersBuff[SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).soldier / SQUAD_CLASSIC - 1].showAttackSpeed +=
                        SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).showGain;
                    break;
                case "Attack":
                    solidersBuff[SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).soldier / SQUAD_CLASSIC - 1].attack +=
                        SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).realGain;
                    solidersBuff[SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).soldier / SQUAD_CLASSIC - 1].showAttack +=
                        SingletonMonoBehaviour<TemplateManager>.Instance
                            .GetData<AttributeGainObject>(i).showGain;
                    break;
            }
        }
    }

    #endregion

    public UIScrollControl _contentUiSc;

    #region Mono的Start，加载基础配置文件

    /// <summary>
    /// Mono的Start函数
    /// </summary>
    private void Start()
    {
        // Created first, so Error and Exception logs from the rest of Start are already reported.
        ErrorReport.GetInstance();
        Application.targetFrameRate = 60;
        // The count of assets under the enemy squad folder (ENEMY_SQUAD_DATA_PATH without its
        // slash) becomes the level limit.
        gameMaxLevel = Resources.LoadAll("Data/Squads/Enemy").Length;
        BATTLE_GRID_LAYER_MASK = LayerMask.GetMask("BattleGrid");
        GROUND_LAYER_MASK = LayerMask.GetMask(TAG_GROUND);
        SOLDIER_LAYER = LayerMask.NameToLayer(TAG_SOLDIER);
        ENEMY_SOLDIER_LAYER = LayerMask.NameToLayer("EnemySoldier");
        //加载模板
        TemplateManager.Instance.Init();

        //加载本地存储数据
        PlayerDataManager.Instance.Init();
        
        //加载评判
        JudgeController.Instance.Init();

        //初始化ui管理器
        UIManager.Instance.Init();
        UIManager.Instance.ShowUi("LoadingUi", BaseUi.ShowType.ImmediatelyIn, 1f,
            0.6f);

        //加载存档中的关卡，根据关卡从表格中加载实际的关卡
        GameConfigManager.Instance.Init();

        //双倍道具
        TimeCounterManager.Instance.RegisterStartEvent(TimeCounterManager.StartTimeType.DoubleCoins,
            (time) => { doubleCoins = 2; });
        // These two handlers set the coin multiplier to 2 when the double-coin timer starts and
        // back to 1 when it ends; they are registered before TimeCounterManager.Init.
        TimeCounterManager.Instance.RegisterEndEvent(TimeCounterManager.EndTimeType.DoubleCoins,
            () => { doubleCoins = 1; });
        TimeCounterManager.Instance.Init();

        //初始化每日任务管理器
        DailyTaskManager.Instance.Init();

        // Showing the main UI, starting the level and moving the camera all happen in this
        // callback. loadAnimationInfoComplete turns true only inside the fade-out's completion
        // callback.
        Singleton<AnimationInstancingMgr>.Instance.Init(() =>
        {
            MainUi _mainScript = UIManager.Instance.GetUiScript<MainUi>();
            _mainScript.Show(BaseUi.ShowType.ImmediatelyIn, 1f,
                0.8f);
            _mainScript.CheckDailyLogin();
            //开始加载关卡
            StartLevel();
            UIManager.Instance.GetShowingUi().Hide(BaseUi.HideType.FadeOut, 0, 1f, () =>
            {
                loadAnimationInfoComplete = true;
                CameraController.Instance.Reset();
                //相机动效显示战场
                CameraController.Instance.MoveToBattleViewPos();
            }, 1f);
        });
        // 初始化属性变化表格
        CrateAttributeGainInfo();
        // The attribute chain and the buffs are built right here, after the data managers they
        // read, not inside the animation callback above.
        InitPlayBuff();
    }

    /// <summary>
    /// 开始关卡加载
    /// </summary>
    private void StartLevel()
    {
        //战斗关卡管理器
        LevelManager.Instance.Init(false);
    }

    #endregion
}
