/*
 * Row of page dots. SetStages creates one dot per chapter, SetIndex sets the alphas at once,
 * MoveIndicator cross-fades between neighbouring dots, and Unlock swaps a lock sprite for the dot.
 */
using System.Collections;
using System.Collections.Generic;
using MiveVex;
using lnrgame;
using UnityEngine;

public class UIDotIndicator : MonoBehaviour
{
    public GameObject DotPrefab;
    public RectTransform ownTransform;
    public float ItemMargin = 40f;

    [Range(0f, 1f)]
    public float FadeAlpha = 0.3f;
    [Range(0f, 1f)]
    public float FadeTime = 0.4f;

    private UIDotComponent[] items;
    private bool isMoving;
    public int currIdx;

   
    /// <summary>
    /// One dot per chapter page, ItemMargin apart and centred in ownTransform; a chapter not bought
    /// shows the lock.
    /// </summary>
    public void SetStages(List<Chapter> chapterList, List<ChapterLevel> chapterLevels)
    {
        int length = chapterList.Count;
        items = new UIDotComponent[length];

        // The first dot is offset so the row is centred; width 300, 5 dots and margin 40 give (300
        // − 160) / 2 = 70, so dots sit at 70, 110, …, 230.
        float vec3x = (ownTransform.rect.width - ItemMargin * (length-1)) / 2f;
        for (int i = 0; i < length; i++)
        {
            items[i] = Instantiate(DotPrefab, ownTransform).GetComponent<UIDotComponent>();
            ((RectTransform)items[i].transform).anchoredPosition = new Vector2(vec3x + ItemMargin * i, 0f);
            items[i].SetImage(chapterList[i].isPurchased);
        }
    }

    public void MoveIndicator(int targetIdx, bool isRight)
    {
        // currIdx changes only when the fade ends, so a repeat call for the same target during a
        // fade is caught only by isMoving.
        if (isMoving || targetIdx == currIdx)
            return;

        StartCoroutine(FadeAnimation(targetIdx, isRight, FadeTime));
    }

    public void Unlock(int index)
    {
        Debug.Log ("Unlock : " + index);
        items[index].SetImage(true);
    }

    /// <summary>
    /// Without a fade running, the dot of idx shows at once and the others at FadeAlpha.
    /// </summary>
    public void SetIndex(int idx)
    {
        currIdx = idx;
        for (int i = 0; i < items.Length && !isMoving; i++)
            items[i].SetAlpha(i == idx ? 1f : FadeAlpha);
    }

    private IEnumerator FadeAnimation(int targetIdx, bool isRight, float FadeTime)
    {
        isMoving = true;

        // The dot faded out is the neighbour the move came from, so the move is taken as one step:
        // right comes from targetIdx − 1, left from targetIdx + 1.
        int fadeIdx = -1;
        if (isRight)
        {
            fadeIdx = targetIdx - 1;
        }
        else
        {
            fadeIdx = targetIdx + 1;
        }

        for (float t = 0f; t < FadeTime; t += Time.deltaTime)
        {
            // With FadeAlpha at 0.3, val runs from 0 to 0.7: the target rises from 0.3 toward 1
            // and the old dot falls from 1 toward 0.3. Exact values are set after the loop.
            float val = Ease.EaseInCubic(t, 0f, 1f - FadeAlpha, FadeTime);
            items[targetIdx].SetAlpha(FadeAlpha+val);
            items[fadeIdx].SetAlpha(1 - val);
            yield return null;
        }
        items[targetIdx].SetAlpha(1);
        items[fadeIdx].SetAlpha(FadeAlpha);

        currIdx = targetIdx;
        isMoving = false;
    }
}
