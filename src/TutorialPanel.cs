/*
 * Drives a tutorial overlay with two parts: a hint icon that loops from a start slot toward a
 * world target converted into canvas coordinates, and an explanation panel whose frame and close
 * button fade in and out with DOTween. SetTargetPosition starts the looping hint, and OffTween
 * stops and hides it. ExplainPanelOn and ExplainPanelOff share isExplainPanelOn, so a fade-out
 * that finishes late does not hide a panel that was reopened in the meantime.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialPanel : MonoBehaviour
{
    public RectTransform myCanvas;

    public RectTransform DragIconTrf;
    public Image DragIconImg;

    Vector2 targetPosition;
    bool isDragModeOn=false;

    Tween dragIconTween;
    public Image ExplainPanel;
    public Image ExplainFrame;
    public Image ExplainPanelCloseButton;
    public bool isExplainPanelOn = false;
    public void TutorialCardDragOff() { isDragModeOn = false; }




    public void OffTween()
    {
        // Only a playing tween is killed, but the icon is hidden in every case.
        if (dragIconTween != null && dragIconTween.IsPlaying())
        {
            dragIconTween.Kill();
        }
        this.DragIconImg.gameObject.SetActive(false);
    }


    public void SetTargetPosition(Sprite TargteSprite,RectTransform StartTrf,Vector3 targetWorldPosition) {
        DragIconImg.sprite = TargteSprite;
        this.DragIconImg.gameObject.SetActive(true);
        isDragModeOn = true;
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(targetWorldPosition);
        // Viewport coordinates run from 0 to 1, so scaling by the canvas size gives canvas units;
        // e.g. viewport (0.5, 0.25) on a 1080x1920 canvas gives (540, 480).
        this.targetPosition = new Vector2(viewportPosition.x*myCanvas.sizeDelta.x, viewportPosition.y*myCanvas.sizeDelta.y);
        this.DragIconTrf.position = StartTrf.position;
        // SetLoops(-1) repeats the move with no end until OffTween kills it.
        dragIconTween =DragIconTrf.DOAnchorPos(this.targetPosition, 1f,false).SetLoops(-1);

    }

    public void ExplainPanelOn() {
        isExplainPanelOn = true;
        ExplainPanel.gameObject.SetActive(true);
        // These are turned back on here because ExplainPanelOff turns them off at once, before its
        // fade-out ends.
        ExplainPanel.raycastTarget = true;
        ExplainPanelCloseButton.raycastTarget = true;
        Color tempColor=Color.white;
        tempColor.a = 0f;
        ExplainFrame.color = tempColor;
        ExplainFrame.DOFade(1f, 0.5f).SetEase(Ease.Linear);
        ExplainPanelCloseButton.color = tempColor;
        ExplainPanelCloseButton.DOFade(1f, 0.5f);
    }
    public void ExplainPanelOff()
    {
        isExplainPanelOn = false;
        ExplainPanel.raycastTarget = false;
        ExplainPanelCloseButton.raycastTarget = false;
        ExplainFrame.DOFade(0f, 0.5f).SetEase(Ease.Linear);
        ExplainPanelCloseButton.DOFade(0f, 0.5f).OnComplete(()=> {
            // This is checked at completion because ExplainPanelOn may have run during the 0.5 s
            // fade, and deactivating then would hide the reopened panel.
            if (!isExplainPanelOn)
                ExplainPanel.gameObject.SetActive(false);
        }).SetEase(Ease.Linear);
    }
}
