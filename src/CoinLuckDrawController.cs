/*
 * Drives a vertical reel of seven child labels for CoinLuckDraw. Each frame, Move shifts every
 * label up by speed, and ResetPos moves a label that passes y 200 to 270 below the last moved one.
 * startDraw (hooked to starDrawDele) sets speed to 36. readyDraw (hooked to readyDrawDele) makes
 * Update pick a landing label, write the rolled multiplier into it and start SlowDown. When that
 * label reaches y 20–100, speed drops to 0, and ReturnZero centres the nearest label and calls
 * SkateboardAward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinLuckDrawController : MonoBehaviour
{
    public CoinLuckDraw coinLuckDraw;
    public List<Transform> sprites = new List<Transform>();
    /// <summary>
    /// This is the offset, in slots, from the label in the 0–100 window to the one that carries the
    /// result, wrapping past the end. For example, label 3 with offset 6 gives (3+6)-7 = 2.
    /// </summary>
    public int index = 6;
    Transform lastSprite;
    int indexResetPos;
    int indexMove;
    int currentBoardIndex;
    private bool isStop;
    private bool isReady;
    public float speed;
    private void Awake()
    {
        GetAll();
        //注册开始翻牌 
        coinLuckDraw.starDrawDele += startDraw;
        //--注册即将减速 
        coinLuckDraw.readyDrawDele += readyDraw;
    }

    void startDraw()
    {
        // Move adds speed per frame without deltaTime, so the reel's real speed depends on frame
        // rate.
        speed = 36.0f;
        isStop = false;
        isReady = false;
    }
    void readyDraw()
    {        
        isReady = true;
    }

    // Update is called once per frame
    void Update()
    {
      
        if (isReady)
        {
            //--quick stop when reached target
            for (int i = 0; i < sprites.Count; i++)
            {
                // Only the first label found with y between 0 and 100 is used. Writing the result
                // some slots away lets it scroll into view before the reel stops.
                if (sprites[i].transform.localPosition.y > 0 && sprites[i].transform.localPosition.y < 100)
                {
                    if (i + index < sprites.Count)
                        currentBoardIndex = i + index;
                    else
                        currentBoardIndex = (i + index) - sprites.Count;
                    sprites[currentBoardIndex].GetComponent<UnityEngine.UI.Text>().text = "X" + coinLuckDraw.multiple + "";
                    isStop = true;
                    isReady = false;
                    StartCoroutine("SlowDown");                 
                    break;
                }
            }
        }

        if (isStop)
        {
            try
            {
                // The stop window (20–100) is narrower than the pick window (0–100), so the
                // labelled slot must travel a little further before the speed is cut.
                if (sprites[currentBoardIndex].transform.localPosition.y >= 20 && sprites[currentBoardIndex].transform.localPosition.y <= 100)
                {
                    StopCoroutine("SlowDown");
                    speed = 0;
                    StartCoroutine("ReturnZero");
                    isStop = false;
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
   

        Move();
        ResetPos();
    }

    void GetAll()
    {      
        // Needs at least seven children. The last one taken becomes lastSprite, the anchor for the
        // first move to the bottom.
        for (int i = 0; i < 7; i++)
        {
            sprites.Add(transform.GetChild(i));
        }     
        lastSprite = sprites[sprites.Count - 1];       
    }

    void Move()
    {
        try
        {
            for (indexMove = 0; indexMove < sprites.Count; indexMove++)
            {
                sprites[indexMove].transform.localPosition = new Vector3(sprites[indexMove].transform.localPosition.x, sprites[indexMove].transform.localPosition.y, sprites[indexMove].transform.localPosition.z) + Vector3.up * speed;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    void ResetPos()
    {
        // Only the label at indexResetPos is checked each frame, cycling 0 to 6, so labels are
        // moved to the bottom in list order.
        if (sprites[indexResetPos].localPosition.y > 200)
        {
            // Placing the label 270 below the current last one keeps the spacing fixed, and that
            // label then becomes the new last.
            sprites[indexResetPos].localPosition = new Vector3(lastSprite.localPosition.x, lastSprite.localPosition.y - 270, lastSprite.localPosition.z);
            lastSprite = sprites[indexResetPos];
            indexResetPos++;
            if (indexResetPos >= sprites.Count)
                indexResetPos = 0;
        }
    }
    IEnumerator SlowDown()
    {
       float poor = 0.2f;
        // Speed drops by 0.2 every 0.1 s with a floor of 2, so from 36 it reaches 2 after 170
        // steps (about 17 s) and then keeps crawling. The loop never ends by itself; Update stops
        // it with StopCoroutine.
        while (speed > 0)
        {
         yield return new WaitForSeconds(0.1f);           
                speed -= poor;
            if (speed <= 2)
                speed = 2;
        } 
    }
    /// <summary>
    /// 居中
    /// </summary>
    /// <returns></returns>
    IEnumerator ReturnZero()
    {
        // Finds the label with the smallest absolute y, then moves every label by a fiftieth of
        // that offset per step. For example, y 30 gives 0.6 per step and about 50 steps until the
        // label is within 0.5 of zero.
        float poor = sprites[0].localPosition.y;
        int id = 0;
        coinLuckDraw.upgrade03.Play();
        for (int i = 1; i < sprites.Count; i++)
        {
            if (Mathf.Abs(sprites[i].localPosition.y) < Mathf.Abs(poor))
            {
                poor = sprites[i].localPosition.y;
                id = i;
            }
            
        }      
        while (Mathf.Abs(sprites[id].localPosition.y)> 0.5f)
        {
            // Even a wait this short resumes no sooner than a later frame, so this is roughly one
            // step per frame.
            yield return new WaitForSeconds(0.0001f);
            for (int i = 0; i < sprites.Count; i ++)
            {

                sprites[i].localPosition -= new Vector3(0, (poor / 50), 0);
            }
        }
        // If the Update fallback already paid, CoinAward's isReceive guard ignores this call.
        coinLuckDraw.SkateboardAward();
    }
}
