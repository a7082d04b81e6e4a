// Host (the Unity player's part): builds in code what the Unity scene and prefabs held — the objects,
// components, named children and references the game's scripts look up or bind — with blank art, the
// layers and tags the code names, and the prefabs it loads from Resources or instantiates from fields.
using System;
using System.Collections.Generic;
using Battle.Grid;
using Battle.Soldier;
using Battle.Soldier.Weapon;
using Battle.Troop;
using DefaultNamespace;
using Judge;
using merge;
using RenteNor.ad;
using UI;
using UI.CustomView;
using UI.UiControllers;
using UI.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class Scene
    {
        public const float GridSize = 2f;                                  // distance between grid centres
        public static readonly Vector3 PlayerTroopPosition = new Vector3(0, 0, -2);
        public static readonly Vector3 EnemyTroopPosition = new Vector3(0, 0, 20);
        public static readonly string[] Fields = { "Horde", "Horde_2", "Castle", "Castle_2", "Hell", "Hell_2", "Elf", "Elf_2" };
        public static readonly string[] Sounds = { "music", "attack", "fighting", "win", "lose", "button" };

        static Sprite _sprite;
        static Material _material;

        /// <summary>Builds the scene and starts it as Unity loads a scene: Awake and OnEnable of every active object.</summary>
        public static void Build()
        {
            Create();
            Engine.LoadScene();
        }

        /// <summary>Builds the scene and prefabs without starting them (Engine.Loading stays true).</summary>
        public static void Create()
        {
            Engine.Loading = true;
            LayerMask.AddLayer(0, "Default");
            LayerMask.AddLayer(1, "TransparentFX");
            LayerMask.AddLayer(2, "Ignore Raycast");
            LayerMask.AddLayer(4, "Water");
            LayerMask.AddLayer(5, "UI");
            LayerMask.AddLayer(8, "Ground");
            LayerMask.AddLayer(9, "BattleGrid");
            LayerMask.AddLayer(10, "Soldier");
            LayerMask.AddLayer(11, "EnemySoldier");
            LayerMask.AddLayer(12, "Effect");

            _sprite = NewSprite("blank");
            _material = NewMaterial("blank");
            foreach (var sound in Sounds)
                Resources.Register("Sound/" + sound, AudioClip.Create(sound, sound == "music" ? 44100 * 60 : 44100, 1, 44100, false));
            foreach (var field in Fields)
                Resources.Register(Global.FIELD_PREFAB_PATH + field, BuildField(field));
            BuildSoldiers();

            BuildMainCamera();
            var sun = Go("Sun", null, new Vector3(0, 40, 0));
            sun.AddComponent<Light>();
            sun.AddComponent<SunControl>().sunRotationSpeed_y = 1f;
            var clouds = Go("Clouds", null, new Vector3(0, 25, 30)).AddComponent<CloudsControl>();
            clouds.cloudsMoveSpeed_x = 0.2f;
            Go("EventSystem").AddComponent<EventSystem>();
            Go("ReenterAd").AddComponent<ReenterAd>();
            BuildJudge();
            var ui = BuildUi(out var uiTipsParent, out var victoryEffects);
            BuildGlobal(uiTipsParent, victoryEffects, ui);
        }

        // ---------------------------------------------------------------- the 3D scene

        static void BuildMainCamera()
        {
            var go = Go("Main Camera", null, new Vector3(4.8f, 48f, -44f));
            go.tag = "MainCamera";
            go.transform.localEulerAngles = new Vector3(49.8f, -14.6f, 0);
            go.AddComponent<UnityEngine.Camera>();
            go.AddComponent<Camera.CameraController>();
            // FightUi plays child 0 on a failure and child 1 on a victory
            Particles("lose_fx", go.transform).SetActive(false);
            Particles("win_fx", go.transform).SetActive(false);
        }

        static void BuildJudge()
        {
            var go = Go("Judge", null, PlayerTroopPosition + new Vector3(0, 0.2f, -9));
            go.transform.localEulerAngles = new Vector3(0, 90, 0);   // the arrow's middle angle points at the enemy
            var judge = go.AddComponent<JudgeController>();
            var arrowGo = Go("arrow", go.transform);
            arrowGo.transform.localScale = Vector3.one * 4;
            var arrow = arrowGo.AddComponent<Arrow>();
            arrow.spriteRenderer = AddSpriteRenderer(arrowGo);
            var head = Go("head", arrowGo.transform, new Vector3(0, 1, 0));
            var bar = Go("judge_bar", go.transform);
            AddSpriteRenderer(bar);
            var trail = Go("judge_trail", go.transform);
            trail.SetActive(false);
            judge.arrow = arrowGo;
            judge.arrowHead = head;
            judge.JudgeBar = bar;
            judge.JudgeTrail = trail;
            judge.fxTransform = Go("fx", go.transform).transform;
        }

        static GameObject BuildField(string name)
        {
            var field = Go(name);
            var ground = Go("ground", field.transform);
            ground.tag = Global.TAG_GROUND;
            ground.layer = LayerMask.NameToLayer("Ground");
            var box = ground.AddComponent<BoxCollider>();
            box.size = new Vector3(100, 1, 140);
            box.center = new Vector3(0, -0.5f, 0);
            // BaseSoldier turns on the air wall's children when the blades first strike
            var airWall = Go("AirWall", field.transform);
            airWall.tag = "AirWall";
            Go("wall_left", airWall.transform, new Vector3(-14, 0, 4)).SetActive(false);
            Go("wall_right", airWall.transform, new Vector3(14, 0, 4)).SetActive(false);
            var fire = Go("bomb_fire", field.transform, new Vector3(-12, 0, 4));
            fire.tag = "BombFire";
            fire.AddComponent<Light>();
            fire.AddComponent<FireLightControl>();
            return Engine.Asset(field);
        }

        /// <summary>The player's troop: 7×7 grids (row 0 at the front, col 0 on the left) and the drag handler.</summary>
        static GameObject BuildPlayerTroop()
        {
            var go = Go("PlayerBattleTroop", null, PlayerTroopPosition);
            var troop = go.AddComponent<PlayerBattleTroop>();
            troop.IsPlayer = true;
            troop.direction = Vector3.forward;
            troop.color = Color.blue;
            go.AddComponent<MergeController>();
            var box = go.AddComponent<BoxCollider>();          // what the player's finger presses on
            box.size = new Vector3(GridSize * Global.GRID_COLS, 0.2f, GridSize * Global.GRID_ROWS);
            box.center = GridPosition(3, 3);
            var container = go.AddComponent<BattleGridContainer>();
            troop.gridContainer = container;
            for (int row = 0; row < Global.GRID_ROWS; row++)
                for (int col = 0; col < Global.GRID_COLS; col++)
                {
                    var gridGo = Go("grid_" + row + "_" + col, go.transform, GridPosition(row, col));
                    gridGo.layer = LayerMask.NameToLayer("BattleGrid");
                    var grid = gridGo.AddComponent<BattleGrid>();
                    grid.row = row;
                    grid.col = col;
                    grid.gridObj = Go("grid", gridGo.transform);
                    grid.highlightObj = Go("highlight", gridGo.transform);
                    grid.mergeableObj = Go("mergeable", gridGo.transform);
                    grid.mergeableObj.AddComponent<MergeTipChangeSize>();
                }
            return Engine.Asset(go);
        }

        public static Vector3 GridPosition(int row, int col) => new Vector3((col - 3) * GridSize, 0, (3 - row) * GridSize);

        /// <summary>The enemy's troop, turned to face the player.</summary>
        static GameObject BuildEnemyTroop()
        {
            var go = Go("EnemyBattleTroop", null, EnemyTroopPosition);
            go.transform.localEulerAngles = new Vector3(0, 180, 0);
            var troop = go.AddComponent<EnemyBattleTroop>();
            troop.direction = Vector3.back;
            troop.color = Color.red;
            troop.EnemySoldierContainer = Go("soldiers", go.transform).AddComponent<EnemySoldierContainer>();
            return Engine.Asset(go);
        }

        /// <summary>One prefab per SoldierBaseInfos row (Resources/Prefabs/Soldiers/NAME), its kind from SoldierInfos.</summary>
        static void BuildSoldiers()
        {
            var kinds = new Dictionary<int, int>();                 // SoldierBaseInfos id -> squad kind (1..7)
            foreach (var row in ReadTable("SoldierInfos"))
                if (row.Length > 9 && int.TryParse(row[0], out var id) && int.TryParse(row[9], out var baseId))
                    kinds[baseId] = id / 10000;
            foreach (var row in ReadTable("SoldierBaseInfos"))
            {
                if (row.Length < 2 || !int.TryParse(row[0], out var id)) continue;
                kinds.TryGetValue(id, out var kind);
                Resources.Register(Global.SOLDIERS_PREFAB_PATH + row[1], BuildSoldier(row[1], kind));
            }
        }

        static IEnumerable<string[]> ReadTable(string name)
        {
            var asset = Resources.Load<TextAsset>(Global.EXCEL_FILE_PATH + name);
            if (asset == null) yield break;
            var lines = asset.text.Split('\n');
            for (int i = 1; i < lines.Length; i++)
                if (lines[i].Trim().Length > 1) yield return lines[i].Trim().Split(',');
        }

        static GameObject BuildSoldier(string name, int kind)
        {
            var go = Go(name);
            go.tag = Global.TAG_SOLDIER;
            switch (kind)
            {
                case Global.SQUAD_ARCHER / 100:
                    var archer = go.AddComponent<ArcherSoldier>();
                    archer.ArrowEmissionPoint = Go("ArrowEmissionPoint", go.transform, new Vector3(0, 1.6f, 0.4f)).transform;
                    break;
                case Global.SQUAD_MAGICAL / 100:
                    var magician = go.AddComponent<MagicianSoldier>();
                    magician.magicEmissionPoint = Go("MagicEmissionPoint", go.transform, new Vector3(0, 1.6f, 0.4f)).transform;
                    break;
                case Global.SQUAD_BOMB / 100:
                    var bomber = go.AddComponent<BombSoldier>();
                    bomber.bombEmissionPoint = Go("BombEmissionPoint", go.transform, new Vector3(0, 1.6f, 0.4f)).transform;
                    break;
                default:                                       // blade, spear, hammer and shield fight hand to hand
                    go.AddComponent<ClassicSoldier>();
                    break;
            }
            var body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = true;
            var capsule = go.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0, 1, 0);
            capsule.height = 2;
            capsule.radius = 0.4f;
            var model = Go("model", go.transform);
            model.AddComponent<AnimationInstancing.AnimationInstancing>();
            Go("body", model.transform).AddComponent<SkinnedMeshRenderer>().sharedMaterial = _material;
            return Engine.Asset(go);
        }

        static GameObject BuildWeapon(string name, float radius, Type weapon)
        {
            var go = Go(name);
            if (weapon != null) go.AddComponent(weapon);
            go.AddComponent<Rigidbody>();
            var sphere = go.AddComponent<SphereCollider>();
            sphere.radius = radius;
            sphere.isTrigger = true;
            Particles("fx", go.transform);
            return Engine.Asset(go);
        }

        // ---------------------------------------------------------------- Global

        static void BuildGlobal(Transform uiTipsParent, GameObject[] victoryEffects, Transform ui)
        {
            var global = Go("Global").AddComponent<Global>();
            global.PlayerBattleTroopPrefab = BuildPlayerTroop();
            global.EnemyBattleTroopPrefab = BuildEnemyTroop();
            global.soldierTrail = EffectPrefab("soldier_trail");
            global.soldierDeadPrefab = new[] { EffectPrefab("grave_1"), EffectPrefab("grave_2"), EffectPrefab("grave_3") };
            var arrow = BuildWeapon("archer_arrow", 0.2f, null);      // ArcherSoldier adds the ArcherArrow itself
            arrow.tag = Global.TAG_ARCHER_ARROW;
            global.archerArrow = arrow;
            global.bombPrefab = BuildWeapon("bomb", 0.3f, typeof(Bomb));
            global.magicPrefab = BuildWeapon("magic", 0.3f, typeof(Magician));
            global.playerSoldiersMaterials = Materials("player_soldier", 3);
            global.playerMagicalsMaterials = Materials("player_magical", 3);
            global.playerAxeMaterials = Materials("player_axe", 3);
            global.enemySoldiersMaterials = Materials("enemy_soldier", 3);
            global.enemyMagicalsMaterials = Materials("enemy_magical", 3);
            global.squadSprites = new Sprite[7];
            for (int i = 0; i < 7; i++) global.squadSprites[i] = NewSprite("squad_" + (i + 1) * 100);
            global.uiTipsParent = uiTipsParent;
            global.gridDissolveFx = EffectPrefab("grid_dissolve_fx");
            var onAttacked = EffectPrefab("soldier_on_attacked_fx");
            onAttacked.AddComponent<VisualFX>().m_particles = onAttacked.GetComponentsInChildren<ParticleSystem>(true);
            global.soldierOnAttackedFx = onAttacked;
            global.soldierInitFx = EffectPrefab("soldier_init_fx");
            global.judgeShootWaveFx = EffectPrefab("judge_shoot_wave_fx");
            global.soldierOnGroundFx = EffectPrefab("soldier_on_ground_fx");
            global.bombEffect = EffectPrefab("bomb_fx");
            global.magicianEffect = EffectPrefab("magician_fx");
            global.victoryEffects = victoryEffects;
            global.tipsColors = new[] { new Color(1f, 0.84f, 0f), new Color(0.3f, 0.9f, 0.3f), new Color(0.8f, 0.8f, 0.8f) };
            global.tipsEf = new[] { EffectPrefab("judge_perfect_fx"), EffectPrefab("judge_good_fx"), EffectPrefab("judge_oops_fx") };
            global._contentUiSc = ui.Find("ShopUi/gain_list/content").GetComponent<Tools.UI.UIScrollControl>();
        }

        // ---------------------------------------------------------------- UI

        static Transform BuildUi(out Transform uiTipsParent, out GameObject[] victoryEffects)
        {
            var root = new GameObject("UI", typeof(RectTransform));
            root.layer = LayerMask.NameToLayer("UI");
            var rect = (RectTransform)root.transform;
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            rect.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            root.AddComponent<Canvas>();
            root.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            var manager = root.AddComponent<UIManager>();
            var t = root.transform;

            BuildMainUi(t);
            BuildShopUi(t);
            BuildFightUi(t);
            BuildLoadingUi(t);
            var onShow = Panel("dialogs", t, 0, 0, 1080, 1920).transform;
            var showComplete = Panel("dialogs_top", t, 0, 0, 1080, 1920).transform;
            BuildDialogs(onShow, showComplete);
            manager.moveSquadTips = BuildMoveSquadTips(t);
            var effects = Panel("victory_effects", t, 0, 300, 1080, 600);
            victoryEffects = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                var fx = Panel("victory_fx_" + (i + 1), effects.transform, 0, 0, 100, 100);
                fx.AddComponent<ParticleSystem>();
                fx.AddComponent<ParticleSystemRenderer>();
                fx.AddComponent<UI.Effect>();
                fx.SetActive(false);
                victoryEffects[i] = fx;
            }
            uiTipsParent = Panel("tips", t, 0, 0, 1080, 1920).transform;
            var tipsManager = root.AddComponent<GlobalUiTipsManager>();
            tipsManager.judgeTips = BuildJudgeTips(t);
            root.AddComponent<TextTipsPool>().textTipsObj = BuildTextTips();
            root.AddComponent<RewardCoinsPool>().rewardCoinUiObject = BuildRewardCoin();
            BuildDebugUi(t);
            BuildGuide(t);
            var transition = Panel("transition", t, 0, 0, 1080, 1920).AddComponent<TransitionManager>();
            transition.blackImage = Img("black", transition.transform, 0, 0, 1080, 1920, true);
            transition.blackImage.color = Color.black;
            transition.blackImage.gameObject.SetActive(false);
            var fps = Label("fps", t, "", -440, 930);
            fps.gameObject.AddComponent<FpsDisplay>();
            return t;
        }

        static void BuildMainUi(Transform parent)
        {
            var go = Panel("MainUi", parent, 0, 0, 1080, 1920);
            var main = go.AddComponent<MainUi>();
            var t = go.transform;
            Label("count", Panel("title", t, 0, 820, 300, 100).transform, "", 0, 0);
            Label("coins_count", Btn("coins", t, -330, 880, 260, 90, main.ClickCoins).transform, "", 20, 0);
            Btn("buy_coins", t, -140, 880, 70, 70, main.BuyCoin);
            Img("sound_close", Btn("sound", t, 460, 880, 90, 90, main.Sound).transform, 0, 0, 90, 90);
            Img("shake_close", Btn("shake", t, 460, 770, 90, 90, main.Shake).transform, 0, 0, 90, 90);
            var doubleCoins = Btn("double_coins", t, -440, 700, 140, 140, main.DoubleCoins);
            var timer = Panel("timer", doubleCoins.transform, 0, -90, 140, 40);
            main.doubleCoinsTimeText = Label("time_text", timer.transform, "", 0, 0);
            main.doubleCoinsTimProgress = Img("progress", timer.transform, 0, 0, 140, 40);
            timer.SetActive(false);
            Btn("startFightButton", t, 0, -560, 360, 150, main.Fight);
            var bottom = Panel("bottom", t, 0, -800, 1080, 240);
            var buySoldier = Btn("bottom_buySoldier", bottom.transform, -320, 0, 320, 160, main.BuySoldier);
            BuyButtonEvents(buySoldier.AddComponent<BuySoliderOrGridButton>());
            Label("price", Panel("coinsBuy", buySoldier.transform, 0, -40, 300, 60).transform, "", 0, 0);
            var buyGrid = Btn("bottom_buyGrid", bottom.transform, 320, 0, 320, 160, main.BuyGrid);
            BuyButtonEvents(buyGrid.AddComponent<BuySoliderOrGridButton>());
            Label("price", Panel("price", buyGrid.transform, 0, -40, 300, 60).transform, "", 0, 0);
            Panel("tips", buyGrid.transform, 0, -40, 300, 60).SetActive(false);
            var shop = Btn("bottom_shop", bottom.transform, 0, 0, 160, 160, main.Shop);
            main.clickableTips = Img("clickable_tips", shop.transform, 60, 60, 30, 30).gameObject;
            go.SetActive(false);
        }

        static void BuyButtonEvents(BuySoliderOrGridButton button)
        {
            button.coinsEnoughEvent = new UnityEvent();
            button.coinsUnEnoughEvent = new UnityEvent();
            button.coinsCantAdvertUnEnoughEvent = new UnityEvent();
            button.canAdEvent = new UnityEvent();
        }

        static void BuildShopUi(Transform parent)
        {
            var go = Panel("ShopUi", parent, 0, 0, 1080, 1920);
            var shop = go.AddComponent<ShopUi>();
            var t = go.transform;

            // child 0: the daily best goods
            var best = Panel("daily_best_goods", t, 0, 500, 1000, 500).AddComponent<ShopUIDailyBestGoodsView>();
            best.timeText = Label("time", best.transform, "", 0, 220);
            best.nameTexts = new Text[3];
            best.squadImages = new Image[3];
            best.freeTipsObjs = new GameObject[3];
            best.gridNotEnoughObjs = new GameObject[3];
            best.timeObjs = new GameObject[3];
            best.buttonObjs = new GameObject[3];
            best.timeCdObjs = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                int index = i + 1;
                var item = Panel("item_" + index, best.transform, (i - 1) * 320, 0, 300, 400).transform;
                best.nameTexts[i] = Label("name", item, "", 0, 150);
                best.squadImages[i] = Img("image", item, 0, 40, 200, 200);
                best.freeTipsObjs[i] = Panel("free_tips", item, 0, -100, 280, 50);
                best.gridNotEnoughObjs[i] = Panel("grid_not_enough", item, 0, -100, 280, 50);
                best.timeObjs[i] = Panel("bought", item, 0, -160, 280, 80);
                best.timeCdObjs[i] = Label("cd_text", Panel("cd", item, 0, -160, 280, 80).transform, "-1", 0, 0);
                best.timeCdObjs[i].transform.parent.gameObject.SetActive(false);    // shown only while the cool-down runs
                best.buttonObjs[i] = Btn("button", item, 0, -160, 280, 80, () => best.OnButtonClick(index));
            }

            // child 1: the free zone
            var free = Panel("free_zone", t, 0, 0, 1000, 450).AddComponent<ShopUiFreeZoneView>();
            free.freeTipsObjs = new GameObject[3];
            free.gridNotEnoughObjs = new GameObject[3];
            free.timeObjs = new GameObject[3];
            free.buttonObjs = new GameObject[3];
            free.timeTexts = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                int index = i + 1;
                var item = Panel("item_" + index, free.transform, (i - 1) * 320, 0, 300, 400).transform;
                if (i == 2) free.coinText = Label("coin_text", item, "", 0, 60);
                free.freeTipsObjs[i] = Panel("free_tips", item, 0, -100, 280, 50);
                free.gridNotEnoughObjs[i] = Panel("grid_not_enough", item, 0, -100, 280, 50);
                free.gridNotEnoughObjs[i].SetActive(i < 2);                         // the coins slot needs no grid
                var time = Panel("time", item, 0, -160, 280, 80);
                free.timeObjs[i] = time;
                free.timeTexts[i] = Label("time_text", time.transform, "", 0, 0);
                free.buttonObjs[i] = Btn("button", item, 0, -160, 280, 80, () => free.OnButtonClick(index));
            }

            // child 2: the attribute window; its panel's child 1 holds one AttributeShowItem per soldier kind
            var window = Img("attribute_window", t, 0, 0, 1080, 1920, false);
            window.color = new Color(0, 0, 0, 0);
            var panel = Panel("panel", window.transform, 0, 0, 900, 1200);
            panel.transform.localScale = Vector3.zero;
            Label("title", panel.transform, "", 0, 550);
            var items = Panel("items", panel.transform, 0, 0, 900, 1000).transform;
            for (int i = 0; i < 7; i++)
            {
                var item = Panel("item_" + (i + 1) * 100, items, 0, 420 - i * 140, 860, 130);
                item.AddComponent<AttributeShowItem>().soliderType = (AttributeShowItem.SoliderType)((i + 1) * 100);
                Label("name", Img("icon", item.transform, -350, 0, 110, 110).transform, "", 0, -50);
                var info = Panel("information", item.transform, 100, 0, 600, 120).transform;
                Label("AttackText", info, "", -150, 30);
                Label("HpText", info, "", 150, 30);
                Label("AttackSpeedText", info, "", -150, -30);
                Label("MoveSpeedText", info, "", 150, -30);
            }
            Btn("close", panel.transform, 380, 550, 80, 80, shop.CloseInfo);
            shop.attributeWindow = window.gameObject;

            // child 3: the scroll list of attribute gains
            var list = Panel("gain_list", t, 0, -500, 1000, 420);        // the viewport
            Panel("content", list.transform, 0, 0, 1000, 420).AddComponent<Tools.UI.UIScrollControl>();
            shop.gainItemPrefab = BuildGainItem();

            Btn("back", t, -440, 880, 120, 100, shop.Back);
            Btn("info", t, 440, 880, 120, 100, shop.OpenInfo);
            for (int i = 0; i < 4; i++)
            {
                int index = i + 1;
                Btn("buy_" + index, t, (i - 1.5f) * 260, -800, 240, 120, () => shop.BuyButtonClick(index));
            }
            shop.shopUiDailyBestGoodsView = best;
            shop.shopUiFreeZoneView = free;
            go.SetActive(false);
        }

        /// <summary>One row of the gain list: icon, progress bar with its label, title, soldier kind, description, lock.</summary>
        static GameObject BuildGainItem()
        {
            var go = Panel("GainItem", null, 0, 0, 1000, 200);
            Img("icon", go.transform, -420, 0, 150, 150);
            Label("progress_text", Img("progress", go.transform, 200, -50, 500, 40).transform, "", 0, 0);
            Label("title", go.transform, "", 0, 60);
            Label("soldier_type", go.transform, "", -250, 0);
            Label("describe", go.transform, "", 200, 0);
            Img("lock", go.transform, 0, 0, 1000, 200);
            go.AddComponent<GainItem>();
            return Engine.Asset(go);
        }

        static void BuildFightUi(Transform parent)
        {
            var bg = Img("FightUi", parent, 0, 0, 1080, 1920, true);
            bg.color = new Color(0, 0, 0, 0);
            var go = bg.gameObject;
            var fight = go.AddComponent<FightUi>();
            var t = go.transform;
            fight.titleSprites = new[] { NewSprite("title_victory"), NewSprite("title_failure") };
            Label("count", Panel("levelTitle", t, 0, 820, 300, 100).transform, "", 0, 0);
            var coinText = Panel("coin_text", t, 0, 700, 400, 100);
            coinText.AddComponent<FightUiCoinText>();
            Label("count_text", Panel("coin_text", coinText.transform, 0, 0, 300, 100).transform, "0", 0, 0);
            Label("multiplier_text", coinText.transform, "", 220, 0).gameObject.SetActive(false);
            Img("title", t, 0, 450, 700, 300).gameObject.SetActive(false);

            var multiplier = Panel("score_multiplier", t, 0, 100, 900, 200);
            multiplier.AddComponent<FightUiScoreMultiplierView>();
            var view = Panel("multiplier_view", multiplier.transform, 0, 0, 800, 160);
            view.AddComponent<ScoreMultiplierView>();
            var instance = Panel("item_instance", view.transform, 0, 0, 800, 160);
            var item = Label("item", instance.transform, "", 0, 0);
            ((RectTransform)item.transform).sizeDelta = new Vector2(120, 120);
            item.gameObject.AddComponent<Outline>();
            var multiplierItem = item.gameObject.AddComponent<ScoreMultiplierItem>();
            multiplierItem.fontColors = new[] { Color.white, Color.green, Color.yellow };
            multiplierItem.outlineColors = new[] { Color.black, Color.black, Color.black };
            multiplier.SetActive(false);

            var dailyGo = Panel("daily_objectives", t, 0, -200, 1000, 1000);
            var daily = dailyGo.AddComponent<FightUiDailyObjectivesView>();
            var rects = new List<RectTransform>();
            var title = Panel("title", dailyGo.transform, 0, 420, 900, 100);
            title.AddComponent<CanvasGroup>();
            daily.timeText = Label("time", title.transform, "", 300, 0);
            rects.Add((RectTransform)title.transform);
            daily.taskDescribeTexts = new Text[3];
            daily.taskRewardCoinTexts = new Text[3];
            daily.taskProgressTexts = new Text[3];
            daily.taskProgressImages = new Image[3];
            daily.taskCompleteObjs = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                var task = Panel("task_" + (i + 1), dailyGo.transform, 0, 280 - i * 140, 900, 120);
                task.AddComponent<CanvasGroup>();
                rects.Add((RectTransform)task.transform);
                daily.taskDescribeTexts[i] = Label("describe", task.transform, "", -200, 20);
                daily.taskRewardCoinTexts[i] = Label("reward_text", Img("reward", task.transform, 350, 0, 150, 80).transform, "", 0, 0);
                daily.taskProgressImages[i] = Img("progress", task.transform, -100, -30, 500, 30);
                daily.taskProgressTexts[i] = Label("progress_text", daily.taskProgressImages[i].transform, "", 0, 0);
                daily.taskCompleteObjs[i] = Img("complete", task.transform, 350, 0, 150, 80).gameObject;
            }
            daily.rectTransforms = rects.ToArray();

            var ads = Panel("ads_level", dailyGo.transform, 0, -200, 900, 200);
            var adsGroup = ads.AddComponent<CanvasGroup>();
            Label("rate_text", ads.transform, "", -300, 50);
            Label("progress_text", Img("ProgressBar", ads.transform, 0, 50, 400, 40).transform, "", 0, 0);
            Label("LevelNumText", ads.transform, "", -400, -30);
            Label("NextRateText", ads.transform, "", 300, 50);
            ads.AddComponent<FightCompleteAdsLevelControlloer>();
            Button threeButton = null;
            threeButton = Btn("three_button", ads.transform, 0, -50, 360, 110, () => fight.ThriceButtonClick(threeButton)).GetComponent<Button>();
            daily.threeButton = threeButton;
            var next = Btn("next_button", dailyGo.transform, 0, -400, 360, 120, fight.NextButtonClick);
            var nextGroup = next.AddComponent<CanvasGroup>();
            Label("text", next.transform, "", 0, 0);          // child 0: FightUi writes the next-or-retry label here
            daily.canvasGroups = new[] { adsGroup, nextGroup };
            dailyGo.SetActive(false);
            Btn("back", t, -440, 880, 120, 100, fight.Back);
            go.SetActive(false);
        }

        static void BuildLoadingUi(Transform parent)
        {
            var bg = Img("LoadingUi", parent, 0, 0, 1080, 1920, true);
            var loading = bg.gameObject.AddComponent<LoadingUi>();
            loading.gameObjects = new GameObject[3];
            for (int i = 0; i < 3; i++)
                loading.gameObjects[i] = Img("dot_" + (i + 1), bg.transform, (i - 1) * 60, -600, 40, 40).gameObject;
            bg.gameObject.SetActive(false);
        }

        static void BuildDialogs(Transform onShow, Transform showComplete)
        {
            var buy = BuildDialog<BuyNewSoldierDialog>("BuyNewSoldierDialog", onShow);
            buy.onShowParent = onShow;
            buy.showCompleteParent = showComplete;
            BuildCard(buy.transform);
            Btn("reroll_button", buy.transform, -212, -290, 360, 120, buy.Reroll).AddComponent<CanvasGroup>();
            Btn("claim_button", buy.transform, 212, -290, 360, 120, buy.Claim).AddComponent<CanvasGroup>();

            var login = BuildDialog<DailyLoginRewardDialog>("DailyLoginRewardDialog", onShow);
            Btn("claim_button", login.transform, -212, -290, 360, 120, login.Claim);
            Btn("double_claim_button", login.transform, 212, -290, 360, 120, login.DoubleClaim);

            var doubleCoins = BuildDialog<DoubleCoinsDialog>("DoubleCoinsDialog", onShow);
            var rewardPanel = Panel("reward_panle", doubleCoins.transform, 0, 0, 800, 700);
            Btn("claim_button", rewardPanel.transform, 0, -250, 360, 120, doubleCoins.Claim);
            Btn("close_button", rewardPanel.transform, 350, 300, 80, 80, doubleCoins.Hide);

            var coins = BuildDialog<BuyCoinsDialog>("BuyCoinsDialog", onShow);
            var coinsPanel = Panel("buycoins_panle", coins.transform, 0, 0, 800, 700);
            Btn("buy_1", coinsPanel.transform, -200, 0, 300, 300, () => coins.BuyCoin(1));
            Btn("buy_2", coinsPanel.transform, 200, 0, 300, 300, () => coins.BuyCoin(2));
            Btn("close_button", coinsPanel.transform, 350, 300, 80, 80, coins.Hide);

            var unlock = BuildDialog<UnlockSoldierDialog>("UnlockSoldierDialog", onShow);
            Panel("first_show", unlock.transform, 0, 600, 900, 200).AddComponent<CanvasGroup>();
            var cards = Panel("cards", unlock.transform, 0, 100, 1080, 600);
            cards.AddComponent<SoldierCardsView>();
            for (int index = 3; index <= 8; index++)
            {
                var card = Panel("card_" + index, cards.transform, 0, 0, 300, 420);
                card.AddComponent<SoldierCardsViewItem>().index = index;
                Label("card_name_text", card.transform, "", 0, 150);
                Img("card_image", card.transform, 0, 0, 250, 250);
                Img("card_zhezhao", card.transform, 0, 0, 300, 420);
            }
            Btn("ok_button", unlock.transform, 0, -500, 360, 120, unlock.OkButtonClick).AddComponent<CanvasGroup>();

            var newSoldier = BuildDialog<ShowNewSoliderDialog>("ShowNewSoliderDialog", onShow);
            newSoldier.onShowParent = onShow;
            newSoldier.showCompleteParent = showComplete;
            BuildCard(newSoldier.transform);
            var get = Btn("GetNewSoldierBtn", newSoldier.transform, 0, -290, 400, 130, newSoldier.Claim);
            Img("icon", get.transform, -120, 0, 80, 80);
            Label("text", get.transform, "", 40, 0);
            Btn("give_up_button", get.transform, 0, -160, 240, 70, newSoldier.GiveUpGet);
        }

        static T BuildDialog<T>(string name, Transform parent) where T : BaseDialog
        {
            var background = Img(name, parent, 0, 0, 1080, 1920, true);
            background.color = new Color(0, 0, 0, 0.47f);
            Img("background", background.transform, 0, 0, 1080, 1920).color = new Color(0, 0, 0, 0);
            var dialog = background.gameObject.AddComponent<T>();
            background.gameObject.SetActive(false);
            return dialog;
        }

        static void BuildCard(Transform dialog)
        {
            var card = Panel("card", dialog, 0, 260, 500, 700);
            card.AddComponent<FlipCard>();
            var front = Img("card_front", card.transform, 0, 0, 500, 700).transform;
            Label("card_name_text", front, "", 0, 280);
            Img("card_image", front, 0, 0, 400, 400);
            Img("card_back", card.transform, 0, 0, 500, 700);
        }

        static MoveSquadTips BuildMoveSquadTips(Transform parent)
        {
            var go = Panel("move_squad_tips", parent, 0, 0, 300, 120);
            var tips = go.AddComponent<MoveSquadTips>();
            tips.starsObj = new GameObject[Global.MAX_SOLDIER_LEVEL];
            for (int i = 0; i < tips.starsObj.Length; i++)
                tips.starsObj[i] = Img("star_" + (i + 1), go.transform, (i - 2) * 50, 30, 45, 45).gameObject;
            tips.tipsImage = Img("icon", go.transform, 0, -30, 80, 80);
            tips.tipsSprites = new[] { NewSprite("tips_change"), NewSprite("tips_up") };
            go.SetActive(false);
            return tips;
        }

        static JudgeTips BuildJudgeTips(Transform parent)
        {
            var go = Panel("judge_tips", parent, 235, 390, 400, 120);
            var tips = go.AddComponent<JudgeTips>();
            tips.canvasGroup = go.AddComponent<CanvasGroup>();
            tips.text = Label("text", go.transform, "", 0, 0);
            go.SetActive(false);
            return tips;
        }

        static GameObject BuildTextTips()
        {
            var go = Panel("TextTips", null, 0, 0, 800, 100);
            var tips = go.AddComponent<TextTips>();
            tips.tipsCanvasGroup = go.AddComponent<CanvasGroup>();
            tips._rectTransform = (RectTransform)go.transform;
            tips.tipsText = Label("text", go.transform, "", 0, 0);
            return Engine.Asset(go);
        }

        static GameObject BuildRewardCoin()
        {
            var go = Panel("RewardCoin", null, 0, 0, 200, 80);
            Img("icon", go.transform, -60, 0, 60, 60);
            Label("count", go.transform, "", 30, 0);
            go.AddComponent<RewardCoinUi>();
            return Engine.Asset(go);
        }

        static void BuildDebugUi(Transform parent)
        {
            var bg = Img("DebugUi", parent, 0, 0, 900, 700, true);
            var debug = bg.gameObject.AddComponent<DebugUi>();
            debug.levelInput = Img("level_input", bg.transform, -150, 150, 400, 100, true).gameObject.AddComponent<InputField>();
            debug.moneyInput = Img("money_input", bg.transform, -150, 0, 400, 100, true).gameObject.AddComponent<InputField>();
            Btn("jump_level", bg.transform, 250, 150, 200, 100, debug.jumpLevel);
            Btn("give_money", bg.transform, 250, 0, 200, 100, debug.giveMoney);
            Btn("close", bg.transform, 0, -250, 200, 100, debug.hide);
            // active at load, so the singleton keeps this one; its Start hides it
        }

        static void BuildGuide(Transform parent)
        {
            var go = Panel("Guide", parent, 0, 0, 1080, 1920);
            go.AddComponent<Guide>();
            var mask = Img("mask", go.transform, 0, 0, 1080, 1920, true);
            mask.material = NewMaterial("guide_hole");
            Img("hand", mask.transform, 0, 0, 120, 120);
            Label("tips", mask.transform, "", 0, 200);
            Label("tap_continue", mask.transform, "", 0, -327);
            Btn("fight_button", mask.transform, 0, -560, 360, 150, null);
            Btn("buy_button", mask.transform, -320, -800, 320, 160, null);
            mask.gameObject.SetActive(false);
        }

        // ---------------------------------------------------------------- building blocks

        static GameObject Go(string name, Transform parent = null, Vector3 localPosition = default)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        static GameObject Panel(string name, Transform parent, float x, float y, float w, float h)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.layer = 5;
            if (parent != null) go.transform.SetParent(parent, false);
            var rect = (RectTransform)go.transform;
            rect.sizeDelta = new Vector2(w, h);
            rect.localPosition = new Vector3(x, y, 0);
            return go;
        }

        static Text Label(string name, Transform parent, string text, float x, float y)
        {
            var label = Panel(name, parent, x, y, 300, 60).AddComponent<Text>();
            label.text = text;
            label.raycastTarget = false;
            return label;
        }

        static Image Img(string name, Transform parent, float x, float y, float w, float h, bool raycast = false)
        {
            var image = Panel(name, parent, x, y, w, h).AddComponent<Image>();
            image.sprite = _sprite;
            image.raycastTarget = raycast;
            return image;
        }

        static GameObject Btn(string name, Transform parent, float x, float y, float w, float h, UnityAction onClick)
        {
            var go = Img(name, parent, x, y, w, h, true).gameObject;
            var button = go.AddComponent<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            go.AddComponent<ButtonClickPlaySound>();
            return go;
        }

        static GameObject Particles(string name, Transform parent)
        {
            var go = Go(name, parent);
            go.AddComponent<ParticleSystem>();
            go.AddComponent<ParticleSystemRenderer>();
            return go;
        }

        /// <summary>An effect prefab: an empty root whose child 0 holds the particles.</summary>
        static GameObject EffectPrefab(string name)
        {
            var go = Go(name);
            Particles("particles", go.transform);
            return Engine.Asset(go);
        }

        static SpriteRenderer AddSpriteRenderer(GameObject go)
        {
            var renderer = go.AddComponent<SpriteRenderer>();
            renderer.sharedMaterial = _material;
            return renderer;
        }

        static Sprite NewSprite(string name)
        {
            var sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        static Material NewMaterial(string name) => new Material(Shader.Find("Standard")) { name = name };

        static Material[] Materials(string name, int count)
        {
            var materials = new Material[count];
            for (int i = 0; i < count; i++) materials[i] = NewMaterial(name + "_" + (i + 1));
            return materials;
        }
    }
}
