/*
 * Runs a vertical reel of ten child images for the skateboard draw. Each frame every item moves up
 * by speed, and an item that passes y 200 is placed 270 below the lowest one. When readyDraw
 * fires, the item `index` slots after the one between y 0 and 100 gets the reward sprite, and
 * SlowDown lowers speed toward 2. Once that item reaches y 20 to 100, speed is set to 0 and
 * ReturnZero shifts the reel so the item nearest y 0 sits at 0, then calls SkateboardAward. Update
 * and the coroutines share speed, isStop, isReady and currentBoardIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PositionController : MonoBehaviour
{
    public SkateboardDraw skateboardDraw;

    public float speed;

    public List<Transform> sprites = new List<Transform>();

    /// <summary>
    /// Slot offset between the visible item and the one that receives the reward, wrapping around
    /// the list.
    /// </summary>
    public int index = 6;

    Transform lastSprite;

    /// <summary>
    /// Next item to recycle; it advances round-robin in the order items pass y 200.
    /// </summary>
    int indexResetPos;
    int indexMove;
    int currentBoardIndex;

    bool isStop;
    bool isReady;

    private void Awake()
    {
        // The list must be filled before Update, since Move and ResetPos index into it.
        GetAll();
        skateboardDraw.starDrawDele += startDraw;
        skateboardDraw.readyDrawDele += readyDraw;
    }

    /// <summary>
    /// Clears both flags; the reel keeps moving at its current speed.
    /// </summary>
    private void startDraw()
    {
        isStop = false;
        isReady = false;
    }

    private void readyDraw()
    {
        isReady = true;
    }

    private void Update()
    {
        //检查程度Y轴 是否在100 到 0 当前显示界面 
        if (isReady)
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                if (sprites[i].transform.localPosition.y > 0 && sprites[i].transform.localPosition.y < 100)
                {
                    if (i + index < sprites.Count)
                    {
                        // Example: index 6 and item 7 in the band give 13, which wraps to 13 - 10
                        // = 3.
                        currentBoardIndex = i + index;
                    }
                    else
                    {
                        currentBoardIndex = i + index - sprites.Count;
                    }


                    Debug.Log("currentBoardIndex    " + currentBoardIndex);

                    //更换素材
                    sprites[currentBoardIndex].GetComponent<Image>().sprite = skateboardDraw.rewardImage;

                    //开始减速
                    isStop = true;
                    isReady = false;
                    // Started by name so StopCoroutine("SlowDown") can end it.
                    StartCoroutine("SlowDown");
                    break;
                }
            }
        }

        if (isStop)
        {
            //把对应奖励的位置Y轴 归0
            try
            {
                if (sprites[currentBoardIndex].transform.localPosition.y >= 20 && sprites[currentBoardIndex].transform.localPosition.y <= 100)
                {
                    StopCoroutine("SlowDown");
                    speed = 0;
                    StartCoroutine(ReturnZero());
                    isStop = false;
                }
            }
            catch (System.Exception e)
            {
                // Any error here closes the draw through CloseGame.
                skateboardDraw.CloseGame();
                Debug.Log(e.Message);
            }            
        }

        Move();
        ResetPos();
    }

    void GetAll()
    {
        // Takes exactly the first ten children; with fewer, GetChild throws.
        for (int i = 0; i < 10; i++)
        {
            sprites.Add(transform.GetChild(i));
        }

        // The lowest item is the anchor that recycled items are placed beneath.
        lastSprite = sprites[sprites.Count -1];
    }

    void Move()
    {
        try
        {
            for (indexMove = 0; indexMove < sprites.Count; indexMove++)
            {
                // The move is per frame, with no time scaling.
                sprites[indexMove].transform.localPosition = new Vector3(sprites[indexMove].transform.localPosition.x, sprites[indexMove].transform.localPosition.y, sprites[indexMove].transform.localPosition.z) + new Vector3(0, 1, 0) * speed;
            }
        }
        catch (System.Exception e)
        {
            skateboardDraw.CloseGame();
            Debug.Log(e.Message);
        }

    }

    void ResetPos()
    {
        // At most one item is recycled per frame; e.g. with the lowest at -2000, the item moves to
        // -2270 and becomes the new lowest.
        if (sprites[indexResetPos].localPosition.y > 200)
        {
            sprites[indexResetPos].localPosition = new Vector3(lastSprite.localPosition.x, lastSprite.localPosition.y - 270, lastSprite.localPosition.z);

            lastSprite = sprites[indexResetPos];
            indexResetPos++;

            if (indexResetPos >= sprites.Count)
            {
                indexResetPos = 0;
            }
        }
    }

    IEnumerator SlowDown()
    {
        // Speed drops 0.2 every 0.1 s and is clamped to 2, so the loop keeps running until Update
        // stops it; 10 reaches 2 in 40 steps, about 4 s.
        float del = 0.2f;

        while (speed > 0)
        {
            yield return new WaitForSeconds(0.1f);
            speed -= del;
            if (speed <= 2)
            {
                speed = 2;
            }
        }
    }

    IEnumerator ReturnZero()
    {
        // Picks the item with the smallest absolute y as the one to align.
        float dis = sprites[0].localPosition.y;
        int id = 0;

        for (int i = 1; i < sprites.Count; i++)
        {
            if (Mathf.Abs(sprites[i].localPosition.y) < Mathf.Abs(dis))
            {
                dis = sprites[i].localPosition.y;
                id = i;
            }
        }

        while (Mathf.Abs(sprites[id].localPosition.y) > 0.5f)
        {
            yield return new WaitForSeconds(0.0001f);
            for (int i = 0; i < sprites.Count; i++)
            {
                // Each step moves all items by a fiftieth of the starting offset, about 50 steps
                // in all.
                sprites[i].localPosition -= new Vector3(0, dis / 50, 0);
            }
        }

        skateboardDraw.SkateboardAward();
    }
}
