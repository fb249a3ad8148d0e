/*
 * Title screen controller. Start loads the saved level and equipment values, then initialises the
 * stage panel and plays its first direction. The two panel tweens slide the stage and upgrade
 * panels 2048 units apart in opposite directions, start the incoming panel 0.1 s later, and record
 * which panel is showing. The store panel pops in by scale and is deactivated once it has shrunk
 * back.
 */
using UnityEngine;
using DG.Tweening;

public class TitleUIPannel : MonoBehaviour
{
    public StageSelectPanel myStageSelectPanel;
    public UpgradePanel myUpgradePanel;
    public RectTransform StorePanelTrf;

    public TitleUIPannelState myTitleUIPannelState;

    void Start()
    {
        Singleton<GameControllUIPanel>.GetInstance.LoadAllLevelValues();
        Singleton<GameControllUIPanel>.GetInstance.LoadAllEquipValues();
        myStageSelectPanel.Init();
        myStageSelectPanel.FirstDirection();
    }

    public void UpgradePanelTween()
    {
        myTitleUIPannelState = TitleUIPannelState.Upgrade;
        myUpgradePanel.Init();
        myStageSelectPanel.stagePanelTrf.DOAnchorPosX(2048, myStageSelectPanel.sceneMoveTweenDur).SetEase(Ease.InBack);
        myUpgradePanel.myTrf.DOAnchorPosX(0, myStageSelectPanel.sceneMoveTweenDur).SetEase(Ease.OutBack).SetDelay(0.1f);
        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }

    public void BasicPanelTween()
    {
        myTitleUIPannelState = TitleUIPannelState.Basic;
        myUpgradePanel.myTrf.DOAnchorPosX(-2048, myStageSelectPanel.sceneMoveTweenDur).SetEase(Ease.InBack);
        myStageSelectPanel.stagePanelTrf.DOAnchorPosX(0, myStageSelectPanel.sceneMoveTweenDur).SetEase(Ease.OutBack).SetDelay(0.1f);
        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }

    public void StorePanelTween()
    {
        StorePanelTrf.gameObject.SetActive(true);
        // Scale restarts from zero each time, so the pop-in replays even if the panel was left
        // open.
        StorePanelTrf.localScale = Vector2.zero;
        StorePanelTrf.DOScale(1, .5f).SetEase(Ease.OutBack);
        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }

    public void StorePanelCloseTween()
    {
        // Deactivation waits until the shrink tween completes.
        StorePanelTrf.DOScale(0, .5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            StorePanelTrf.gameObject.SetActive(false);
        });
        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }
}
