// The persistent panels: stage end (win, lose, popup store, rate us), settings, the tutorial's
// drag icon and explain panel, and the field (nexuses, HP bars, deploy area).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public static partial class Scenes
{
    /// <summary>
    /// Each of the four colors gets a frame, a count text and `flying` extra rects. For example, a
    /// flying value of 10 gives 40 flying-gem rects in total.
    /// </summary>
    static JamUI[] Gems(Transform parent, int flying) => Enumerable.Range(0, 4).Select(i =>
    {
        var frame = Ui.Rect($"{(ColorEnum)i}GemIcon", parent);
        return new JamUI
        {
            JamUiTexts = Ui.Text($"{(ColorEnum)i}Gems", frame),
            FramJamIconTrf = frame,
            JamPools = Enumerable.Range(0, flying).Select(j => Ui.Rect($"{(ColorEnum)i}FlyingGem{j}", parent, false)).ToArray(),
        };
    }).ToArray();

    /// <summary>
    /// The prefix keeps the Win and Lose buttons apart, as in WinHome and LoseHome, since
    /// GameHost.Tap finds buttons by name.
    /// </summary>
    static EndBoxPanelInfos EndBox(string prefix, Transform panel, StageEndPanel end)
    {
        Ui.Button(prefix + "Home", panel, end.Btn_ComeBackHome);
        Ui.Button(prefix + "Replay", panel, end.Btn_Replay);
        Ui.Button(prefix + "Store", panel, end.Btn_GoStore);
        // The bonus text, icons and multiplier texts are children of the AD button, and its tween
        // component sits on that same object.
        var ad = Ui.Button(prefix + "AD", panel, end.Btn_ADButtonClick);
        return new EndBoxPanelInfos
        {
            StageText = Ui.Text(prefix + "Stage", panel),
            GoldText = Ui.Text(prefix + "Gold", panel),
            BonusGoldText = Ui.Text(prefix + "BonusGold", ad.transform),
            ADButtonImage = ad.GetComponent<Image>(),
            ADIconImage = Ui.Image(prefix + "ADIcon", ad.transform),
            PlusText = Ui.Text(prefix + "Plus", ad.transform, "+"),
            CoinIconImage = Ui.Image(prefix + "CoinIcon", ad.transform),
            X5Text = Ui.Text(prefix + "X2", ad.transform, "x2"),
            x5Tween = ad.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>(),
        };
    }

    static StageEndPanel EndPanels(GameControllUIPanel ui, Transform canvas)
    {
        var end = Ui.Add<StageEndPanel>(Ui.Node("StageEndPanel", canvas, false));
        end.WinPanel = Ui.Node("WinPanel", end.transform, false);
        end.LosePanel = Ui.Node("LosePanel", end.transform, false);
        // These casts rely on Ui.Node giving these nodes a RectTransform. Otherwise they throw
        // InvalidCastException.
        end.winPanelTrf = (RectTransform)end.WinPanel.transform;
        end.losePanelTrf = (RectTransform)end.LosePanel.transform;
        end.winPanelBoxInfos = EndBox("Win", end.WinPanel.transform, end);
        end.losePanelBoxInfos = EndBox("Lose", end.LosePanel.transform, end);
        end.NextStageButton = Ui.Button("WinNext", end.WinPanel.transform, end.Btn_GoNextStage).gameObject;
        // Range(1, 3) yields 1, 2 and 3, which gives the names WinStar1 to WinStar3.
        end.RateStars = Enumerable.Range(1, 3).Select(i => Ui.Image("WinStar" + i, end.WinPanel.transform, false)).ToArray();
        end.RateStarsParticleTrf = Enumerable.Range(1, 3).Select(i => Ui.Rect("WinStarFirework" + i, end.WinPanel.transform, false)).ToArray();
        // Playing on awake is turned off, so the fireworks play only when StageEndPanel starts
        // them.
        end.RateStarsParticleSystem = end.RateStarsParticleTrf.Select(t => Ui.Add<ParticleSystem>(t.gameObject, p => p.playOnAwake = false)).ToArray();
        // There is one coin pool per firework transform, three in all. Each has its own FallCoin
        // prefab and is named FallCoins1 to FallCoins3 from the zero-based index.
        end.fallCoinPoolManagers = end.RateStarsParticleTrf.Select((t, i) =>
        {
            var coins = Ui.Add<FallCoinPoolManager>(Ui.Node("FallCoins" + (i + 1), end.WinPanel.transform));
            var coin = Prefab("FallCoin");
            // The RectTransform is added first so that the cast of coin.transform to RectTransform
            // below succeeds.
            coin.AddComponent<RectTransform>();
            coin.AddComponent<Image>();
            coins.poolObject = (RectTransform)coin.transform;
            coins.poolList = new List<RectTransform>();
            return coins;
        }).ToArray();
        end.JamPanel = Ui.Node("GemPanel", end.WinPanel.transform, false);
        end.JamStarIcon = Ui.Node("GemStarIcon", end.WinPanel.transform, false);
        end.jamImageTrf = Ui.Rect("GemImage", end.JamPanel.transform);
        end.JamImage = end.jamImageTrf.gameObject.AddComponent<Image>();
        end.BonusText = Ui.Text("GemBonus", end.JamPanel.transform, "+1%");
        end.JamImages = Enumerable.Range(0, 4).Select(i => Art($"{(ColorEnum)i}Gem")).ToArray();
        // The colors are red, green, blue and yellow. They line up by index with JamImages, which
        // is built from ColorEnum 0 to 3.
        end.JamColors = new[] { new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 1), new Color(1, 1, 0, 1) };
        // The win panel gets one flying gem per color, while the popup store below gets ten.
        end.JamUis = Gems(end.WinPanel.transform, 1);
        end.WinText = Ui.Rect("WinText", end.WinPanel.transform);

        var store = Ui.Add<PopUpStore>(Ui.Node("PopUpStore", end.transform, false));
        store.myStageEndPanel = end;
        store.myTrf = (RectTransform)store.transform;
        store.LoadingPanel = Ui.Node("Loading", store.transform, false);
        store.JamPackageButtonTrf = (RectTransform)Ui.Button("BuyGemPackage", store.transform, store.GetJamPackagae).transform;
        store.JamUis = Gems(store.transform, 10);
        Ui.Button("PopUpStoreClose", store.transform, store.RateUsCloseTween);
        // The end panel and the UI panel both hold the same store.
        end.myPopUpStore = store;
        ui.myPopUpStore = store;

        ui.RateUsPanel = Ui.Node("RateUs", canvas, false);
        ui.RateUsPanelImage = ui.RateUsPanel.AddComponent<Image>();
        ui.RateUsFrame = Ui.Rect("RateUsFrame", ui.RateUsPanel.transform);
        // The RateUsPanel component goes on the RateStar button itself, not on the RateUs node.
        Ui.Button("RateStar", ui.RateUsFrame, ui.Btn_StarButton).gameObject.AddComponent<RateUsPanel>();
        Ui.Button("RateUsClose", ui.RateUsFrame, ui.RateUsCloseTween);

        ui.noAdsPopUp = Ui.Add<NoAdsPopUp>(Ui.Node("NoAdsPopUp", canvas, false), n =>
        {
            n.frame = n.gameObject.AddComponent<Image>();
            n.text = Ui.Text("NoAdsText", n.transform, "No ads");
        });
        return end;
    }

    static SettingPanel Settings(GameControllUIPanel ui, StageEndPanel end, Transform canvas)
    {
        var s = Ui.Add<SettingPanel>(Ui.Node("SettingPanel", canvas, false));
        s.myStageEndPanel = end;
        s.EffectOnImage = Art("EffectOn");
        s.EffectOffImage = Art("EffectOff");
        s.BGMOnImage = Art("MusicOn");
        s.BGMOffImage = Art("MusicOff");
        s.TitleSettingPanel = Ui.Node("TitleSettings", s.transform);
        s.InGameSettingPanel = Ui.Node("GameSettings", s.transform);
        s.TitleBGMButton = Ui.Button("Music", s.TitleSettingPanel.transform, s.Btn_BGMReact).GetComponent<Image>();
        s.TitleEffectButton = Ui.Button("Effects", s.TitleSettingPanel.transform, s.Btn_EffectReact).GetComponent<Image>();
        Ui.Button("SettingClose", s.TitleSettingPanel.transform, s.SettingPanelOff);
        s.InGameBGMButton = Ui.Button("GameMusic", s.InGameSettingPanel.transform, s.Btn_BGMReact).GetComponent<Image>();
        s.InGameEffectButton = Ui.Button("GameEffects", s.InGameSettingPanel.transform, s.Btn_EffectReact).GetComponent<Image>();
        Ui.Button("Resume", s.InGameSettingPanel.transform, s.SettingPanelOff);
        Ui.Button("PauseHome", s.InGameSettingPanel.transform, s.Btn_ComeBackHome);
        s.StageText = Ui.Text("PauseStage", s.InGameSettingPanel.transform);
        s.GraphicPanel = Ui.Rect("Graphics", s.transform);
        string[] levels = { "Low", "Middle", "High" };
        s.CheckButtons = levels.Select((l, i) =>
        {
            int level = i;
            // Each graphics button passes its index: Low 0, Middle 1, High 2. Its check mark is a
            // child node of that button.
            return Ui.Node("Check" + l, Ui.Button("Graphics" + l, s.GraphicPanel, () => s.SettingGraphic(level)).transform, false);
        }).ToArray();
        return s;
    }

    static TutorialPanel TutorialUi(Transform canvas)
    {
        var t = Ui.Add<TutorialPanel>(Ui.Node("TutorialPanel", canvas));
        t.myCanvas = (RectTransform)canvas;
        t.DragIconImg = Ui.Image("DragIcon", t.transform, false);
        t.DragIconTrf = (RectTransform)t.DragIconImg.transform;
        t.ExplainPanel = Ui.Image("ExplainPanel", t.transform, false);
        t.ExplainFrame = Ui.Image("ExplainFrame", t.ExplainPanel.transform);
        var close = Ui.Button("ExplainClose", t.ExplainPanel.transform, t.ExplainPanelOff);
        t.ExplainPanelCloseButton = close.GetComponent<Image>();
        return t;
    }

    static HPBar HpBar(string name, Transform canvas) => Ui.Add<HPBar>(Ui.Node(name, canvas, false), h =>
    {
        h.myCanvas = (RectTransform)canvas;
        h.myTrf = (RectTransform)h.transform;
        // Each bar's image is named after the bar, as in PlayerNexusHpBar.
        h.HPbarImg = Ui.Image(name + "Bar", h.transform);
    });

    /// <summary>
    /// The unit and the nexus each need the other. Both are created first, then linked through
    /// myAiUnit, and then NexusDestroy is hooked to the fresh death event.
    /// </summary>
    public static AINexus Nexus(GameObject go, bool player, float radius)
    {
        var body = Ui.Add<DestroyableUnit>(go, d =>
        {
            d.myTrf = go.transform;
            d.waistTrf = Child("Waist", go, Vector3.up * 2).transform;
            d.attackedableRadius = radius;
            d.DeathAnimation = new UnityEvent();
        });
        var nexus = Ui.Add<AINexus>(go, n =>
        {
            n.isPlayerNexus = player;
            n.myDestoryableUnit = body;
            n.myMesh = go.AddComponent<MeshFilter>();
            n.myNavObstacle = go.AddComponent<NavMeshObstacle>();
            // The names are built from go.name, so PlayerNexus looks for "NexusPlayerNexus" and a
            // level template looks for names like "NexusNexusLevel2".
            n.enemyMesh = Mesh("Nexus" + go.name);
            n.NexusSprite = Art("Nexus" + go.name);
            n.enemyGenArea = new GenRectangleInfo { PivotZ = -6, genWidth = 16, genHeight = 4 };
            // The array is empty, so a nexus made here has no spawn entries unless a caller fills
            // them later.
            n.myGenInfos = new PoolManagerAndFloat[0];
        });
        body.myAiUnit = nexus;
        body.DeathAnimation.AddListener(nexus.NexusDestroy);
        return nexus;
    }

    static void Field(FiledObjectManager field, Transform canvas)
    {
        var player = Ui.Node3D("PlayerNexus", field.transform, new Vector3(0, 0, -50), false);
        player.layer = UnitLayer;
        // Only the player side gets a Nexus here. The enemy info starts with an empty list and no
        // nexus.
        field.PlayerDestroyableUnitsInfo = new DestroyableUnitsInfo { Nexus = Nexus(player, true, 3f).myDestoryableUnit, DestroyableUnitList = new List<DestroyableUnit>() };
        field.EnemyDestroyableUnitsInfo = new DestroyableUnitsInfo { DestroyableUnitList = new List<DestroyableUnit>() };
        field.playerNexusHpBar = HpBar("PlayerNexusHp", canvas);
        field.enemyNexusHpBar = HpBar("EnemyNexusHp", canvas);
        // This key is set directly because Field does not go through Saver.
        field.NexusLevel = new IntSaver { SaveKeyName = "NexusLevel" };
        // There are four level templates: the radius goes 3, 3.5, 4 and 4.5, and the obstacle size
        // goes 5, 6, 7 and 8.
        field.levelNexuses = Enumerable.Range(0, 4).Select(i =>
        {
            var template = Nexus(Prefab("NexusLevel" + i), true, 3f + 0.5f * i);
            template.myNavObstacle.size = Vector3.one * (5 + i);
            return template;
        }).ToArray();

        // The area lies 12 units behind the player nexus (z -62 against -50) and slightly above y
        // 0. The 90-degree X rotation lays it flat.
        var area = Ui.Node3D("DeployArea", field.transform, new Vector3(0, 0.05f, -62), false);
        area.layer = GenAreaLayer;
        area.transform.localRotation = Quaternion.Euler(90, 0, 0);
        field.myGenArea = Ui.Add<GenArea>(area, g =>
        {
            g.myObj = area;
            // The collider's 22 by 20 matches Level0Scale below.
            g.myCollider = Ui.Add<BoxCollider>(area, c => c.size = new Vector3(22, 20, 0.1f));
            // Alpha 0 keeps the sprite invisible until something changes its color.
            g.myRen = Ui.Add<SpriteRenderer>(area, r => r.color = new Color(1, 1, 1, 0));
            g.Level0Scale = new Vector2(22, 20);
            g.LevelPlusValue = new Vector2(0, 8);
        });
    }
}
