/*
 * Makes this panel bob forever. After delayTime seconds it rises, holds at the top for
 * maintainTime, drops back and rises again at once, because StarUp and StarDown each start the
 * other through OnComplete.
 */
using UnityEngine;
using DG.Tweening;
public class RateUsPanel : MonoBehaviour
{
    public RectTransform myTrf;
    public float delayTime = 1.5f;
    public float maintainTime = 1f;
    public float UpValue = 100f;
    public float UpTime = 0.5f;
    public Ease UpEase = Ease.OutQuad, DownEase = Ease.OutQuad;
    private void Awake()
    {
        myTrf = GetComponent<RectTransform>();
        Invoke("StarUp", delayTime);
    }
    public void StarUp()
    {
        // SetRelative makes UpValue an offset from the current anchor. With UpValue 100 the panel
        // moves from y to y+100, and StarDown brings it back to y.
        myTrf.DOAnchorPosY(UpValue, UpTime).SetEase(UpEase).OnComplete(StarDown).SetRelative();
    }
    public void StarDown()
    {
        myTrf.DOAnchorPosY(-UpValue, UpTime).SetEase(DownEase).SetDelay(maintainTime).OnComplete(StarUp).SetRelative();
    }
}
