/*
 * Pools coin UI elements and plays a falling-coin effect. Each coin starts at the anchor origin
 * and waits a random delay of up to 0.3 s. It then drops by fallHeight to a random x within plus
 * or minus fallWidth, and afterwards hides and returns to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FallCoinPoolManager : MonoBehaviour
{
    public RectTransform poolObject;
    public List<RectTransform> poolList;

    public float fallWidth = 300f;
    public float fallHeight = 1200f;
    public float fallTime = 1f;

    public RectTransform PopObject()
    {
        RectTransform t;
        if (poolList.Count == 0)
        {
            t = Instantiate(poolObject.gameObject).GetComponent<RectTransform>();
            t.SetParent(this.transform);
        }
        else
        {
            t = poolList[0];
            poolList.RemoveAt(0);
        }
        return t;
    }

    public void PushObject(RectTransform pushedObject)
    {
        poolList.Add(pushedObject);
    }

    public void FallCoins(int n)
    {
        // An n of zero or less plays nothing.
        for (int i = 0; i < n; i++)
        {
            RectTransform coin = PopObject();
            coin.anchoredPosition = Vector2.zero;
            coin.localScale = Vector3.one;
            coin.gameObject.SetActive(true);
            Vector2 target = new Vector2(Random.Range(-fallWidth, fallWidth), -fallHeight);
            // InQuart starts slowly and speeds up. The callback captures this iteration's coin, so
            // each tween returns its own object.
            coin.DOAnchorPos(target, fallTime, false).SetDelay(Random.Range(0f, 0.3f)).SetEase(Ease.InQuart).OnComplete(() =>
            {
                coin.gameObject.SetActive(false);
                PushObject(coin);
            });
        }
    }
}
