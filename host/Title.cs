// The title: TitleUIPannel, the stage select panel with its 3 tutorial and 50 stage buttons, the
// upgrade panel and the store panel.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Grey for disabled upgrade buttons.
    /// </summary>
    static readonly Color Gray = new Color(0.5f, 0.5f, 0.5f, 1);

    /// <summary>
    /// Order matters here. Upgrades reads title.myStageSelectPanel, so the select panel is assigned
    /// first, and Store reads the canvas's TitleUIPannel.myUpgradePanel, so Upgrades is assigned
    /// before Store. The ranking button needs GameManager's instance and its stageEndPanel to exist
    /// already.
    /// </summary>
    static void Title()
    {
        var canvas = Ui.Node("TitleCanvas", null);
        canvas.AddComponent<Canvas>();
        var title = canvas.AddComponent<TitleUIPannel>();
        var select = StageSelect(title, canvas.transform);
        title.myStageSelectPanel = select;
        title.myUpgradePanel = Upgrades(title, canvas.transform);
        title.StorePanelTrf = Store(canvas.transform);
        Ui.Button("UpgradeButton", select.fixingLowButtonsTrf, title.UpgradePanelTween);
        Ui.Button("StoreButton", select.fixingLowButtonsTrf, title.StorePanelTween);
        Ui.Button("RankingButton", select.fixingLowButtonsTrf, GameManager.GetInstance.stageEndPanel.Btn_Ranking);
        TitleExtras(canvas.transform);
    }

    /// <summary>What the title holds besides its panels (Extras.cs).</summary>
    static partial void TitleExtras(Transform canvas);

    static StageSelectPanel StageSelect(TitleUIPannel title, Transform canvas)
    {
        // Curtains are placed on the canvas, not inside this panel, so they cover the whole title.
        var select = Ui.Add<StageSelectPanel>(Ui.Node("StageSelectPanel", canvas));
        select.myTitleUiPanel = title;
        select.Stage_btn = Art("StageButton");
        select.Selected_Stage_btn = Art("SelectedStageButton");
        select.myTrf = (RectTransform)select.transform;
        select.stagePanelTrf = Ui.Rect("StagePanel", select.transform);
        select.fixingPanelTrf = Ui.Rect("FixingPanel", select.transform);
        select.fixingLowButtonsTrf = Ui.Rect("LowButtons", select.transform);
        select.stageText = Ui.Text("SelectedStage", select.fixingPanelTrf);
        var fixingText = Ui.Text("SelectedStageLabel", select.fixingPanelTrf);
        select.myViewPortTrf = Ui.Rect("StageList", select.stagePanelTrf);
        // The bonus panel lives under the stage list; show reports it only on the button it is
        // parented to while it is active.
        select.BounsPanel = Ui.Rect("BonusPanel", select.myViewPortTrf, false);
        select.BounsPanelText = Ui.Text("BonusText", select.BounsPanel);
        select.LeftCutton = Ui.Image("TitleCurtainLeft", canvas);
        select.RightCutton = Ui.Image("TitleCurtainRight", canvas);
        select.LeftCuttonTrf = (RectTransform)select.LeftCutton.transform;
        select.RightCuttonTrf = (RectTransform)select.RightCutton.transform;
        // Each button's onClick calls its btn_React, and its label reads "T" plus the value for
        // tutorials. It gets three star nodes and a gem node. All buttons share the one fixingText
        // label.
        StageSelectButton Button(string name, int value, bool tutorial)
        {
            var go = Ui.Node(name, select.myViewPortTrf);
            var b = go.AddComponent<StageSelectButton>();
            go.AddComponent<Button>().onClick.AddListener(b.btn_React);
            b.isTutorialStage = tutorial;
            b.myImage = go.AddComponent<Image>();
            b.myStageSelectPanel = select;
            b.myStageValue = value;
            b.StageText = Ui.Text(name + "Label", go.transform, tutorial ? "T" + value : value.ToString());
            b.StageFixingText = fixingText;
            b.RateStarObject = Enumerable.Range(1, 3).Select(i => Ui.Node($"{name}Star{i}", go.transform, false)).ToArray();
            b.jam = Ui.Node(name + "Gem", go.transform, tutorial);
            return b;
        }
        // Values count from 1: tutorials 1 to 3 and stages 1 to 50, so value and scene number line
        // up.
        select.myTutorialStageSelectButtons = Enumerable.Range(1, TutorialCount).Select(i => Button("Tutorial" + i, i, true)).ToArray();
        select.myStageSelectButtons = Enumerable.Range(1, StageCount).Select(i => Button("Stage" + i, i, false)).ToArray();
        return select;
    }

    static UpgradePanel Upgrades(TitleUIPannel title, Transform canvas)
    {
        var panel = Ui.Add<UpgradePanel>(Ui.Node("UpgradePanel", canvas));
        panel.myTitleUiPanel = title;
        panel.myTrf = (RectTransform)panel.transform;
        // Starts 2048 to the left of its anchor.
        panel.myTrf.anchoredPosition = Vector2.left * 2048;
        // The stage select panel keeps the upgrade panel's transform as levelUpPanelTrf.
        title.myStageSelectPanel.levelUpPanelTrf = panel.myTrf;
        // ValueManager's instance must exist before the title is built.
        panel.myPriceBalanceInfo = ValueManager.GetInstance.PriceBalanceValues;
        panel.ViewTrf = Ui.Rect("UpgradeView", panel.transform);
        Ui.Button("UpgradeBack", panel.transform, title.BasicPanelTween);
        // Each of the three categories gets an upgradeCards with four colour buttons and a cool
        // time button.
        panel.upgradeCardButtonPanels = Enumerable.Range(0, 3).Select(cat =>
        {
            var category = (CardCategory)cat;
            var cards = Ui.Add<upgradeCards>(Ui.Node(category + "Upgrades", panel.ViewTrf));
            cards.upgradeCardButtons = Enumerable.Range(0, 4).Select(color =>
            {
                string name = $"Upgrade{category}{(ColorEnum)color}";
                var go = Ui.Node(name, cards.transform);
                var b = go.AddComponent<UpgradeCardButton>();
                go.AddComponent<Button>().onClick.AddListener(b.BtnReact);
                b.myUpgradePanel = panel;
                b.myCardCategory = category;
                b.myColor = (ColorEnum)color;
                b.myImage = go.AddComponent<Image>();
                // The "Swap" sprite is the highlighted look; show reports a button as highlighted
                // while it is displayed.
                b.basicSprite = Art(name);
                b.changeSprite = Art(name + "Swap");
                b.myImage.sprite = b.basicSprite;
                b.equipMark = Ui.Node(name + "Equipped", go.transform, false);
                b.ViewLevelText = Ui.Text(name + "Level", go.transform);
                b.ViewPriceText = Ui.Text(name + "Price", go.transform);
                b.ActiveColor = Color.white;
                b.DisableColor = Gray;
                return b;
            }).ToArray();
            string coolName = "CoolTime" + category;
            var coolGo = Ui.Node(coolName, cards.transform);
            cards.coolTimeUpgradeButton = coolGo.AddComponent<CoolTimeUpgradeButton>();
            var cool = cards.coolTimeUpgradeButton;
            coolGo.AddComponent<Image>();
            coolGo.AddComponent<Button>().onClick.AddListener(cool.BtnReact);
            cool.myUpgradePanel = panel;
            cool.myCardCategory = category;
            cool.ViewLevelText = Ui.Text(coolName + "Level", coolGo.transform);
            cool.ViewSpawnText = Ui.Text(coolName + "Spawn", coolGo.transform);
            cool.LevelUpText = Ui.Text(coolName + "LevelUp", coolGo.transform, "Level Up");
            cool.CoinIconImage = Ui.Image(coolName + "Coin", coolGo.transform);
            // The price text is nested under the coin icon, not directly under the button.
            cool.ViewPriceText = Ui.Text(coolName + "Price", cool.CoinIconImage.transform);
            cool.ActiveColor = Color.white;
            cool.DisableColor = Gray;
            return cards;
        }).ToArray();
        panel.castleUpgradeFrame = Ui.Rect("Castle", panel.ViewTrf);
        panel.spriteRen = Ui.Image("CastleImage", panel.castleUpgradeFrame);
        panel.levelText = Ui.Text("CastleLevel", panel.castleUpgradeFrame);
        panel.hpText = Ui.Text("CastleHP", panel.castleUpgradeFrame);
        panel.priceText = Ui.Text("CastlePrice", panel.castleUpgradeFrame);
        // Ui.Button returns the Button, and the panel keeps its GameObject.
        panel.NexusUpgradeBtn = Ui.Button("CastleUpgrade", panel.castleUpgradeFrame, panel.btnReactUpgradeCastle).gameObject;
        // One gem percent text per colour, named after the ColorEnum value.
        panel.GemValueTexts = Enumerable.Range(0, 4).Select(i => Ui.Text($"{(ColorEnum)i}GemPercent", panel.ViewTrf)).ToArray();
        return panel;
    }

    /// <summary>The store: purchases go through IapManager; the ad stack counts rewarded ads.</summary>
    static RectTransform Store(Transform canvas)
    {
        var store = Ui.Rect("StorePanel", canvas, false);
        // The TitleUIPannel is looked up on the store's parent, the canvas, at click time.
        Ui.Button("StoreClose", store, () => store.parent.GetComponent<TitleUIPannel>().StorePanelCloseTween());
        var noAdsGo = Ui.Node("NoAdsPackage", store);
        var noAds = Ui.Add<ConsumButton>(noAdsGo, c =>
        {
            c.myImage = noAdsGo.AddComponent<Image>();
            c.myTrf = (RectTransform)noAdsGo.transform;
            c.myComsumSaver = ValueManager.GetInstance.NoAdsSaver;
            c.fadeImage = Ui.Image("NoAdsFade", noAdsGo.transform);
            c.HitIcon = Ui.Image("NoAdsIcon", noAdsGo.transform);
            c.fadeText = Ui.Text("NoAdsLabel", noAdsGo.transform, "No Ads");
            c.HitTween = noAdsGo.AddComponent<DG.Tweening.DOTweenAnimation>();
        });
        var bought = new Percent.BoolEvent();
        // The NoAds button fades out only when the purchase reports true.
        bought.AddListener(paid => { if (paid) noAds.DisableTween(); });
        noAdsGo.AddComponent<Button>().onClick.AddListener(() => Singleton<IapManager>.GetInstance.buy(0, bought, true));

        var stackGo = Ui.Node("GreenCardAd", store);
        var stack = Ui.Add<ButtonADStack>(stackGo, s =>
        {
            s.myCardCategory = CardCategory.Unit;
            // The ad count is saved under "GreenCardAdStack" and belongs to the Unit category.
            s.myIntSaver = new IntSaver { SaveKeyName = "GreenCardAdStack" };
            s.fadeImage = stackGo.AddComponent<Image>();
            // The count is also placed in the Unit category's upgrade card panel, indexed by
            // myCardCategory, so Upgrades must have run before Store.
            s.UpgradePanelStackText = Ui.Text("GreenCardAdCountUpgrade", canvas.GetComponent<TitleUIPannel>().myUpgradePanel.upgradeCardButtonPanels[(int)s.myCardCategory].transform);
            s.StorePanelStackText = Ui.Text("GreenCardAdCount", stackGo.transform);
        });
        stackGo.AddComponent<Button>().onClick.AddListener(() =>
        {
            // StackUp is registered as the reward handler before the ad is shown, so it is already
            // in place when a reward is granted.
            ValueManager.GetInstance.SetRewardEvent(stack.StackUp);
            M_ThirdPartyManager.Instance.ShowRewardAd();
        });
        return store;
    }
}
