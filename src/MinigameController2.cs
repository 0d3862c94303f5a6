/*
 * Runs a four-color timing minigame. Awake creates Count nodes once, each with a random type 0–3.
 * On each Play the colors are read from the theme and shuffled, and the nodes are reset to the
 * start point. Once OnMinigameUIAppeared is called, the nodes are released one by one after a
 * random delay pattern. Update slides moving nodes left, and each node reports entering or leaving
 * the hit zone and the dead zone through INodeDetector. PressDown scores the first unhit node of
 * the pressed type in the zone. A wrong press, the last node reaching the dead zone, or a full
 * combo calls Finish. Finish stops the effects, runs the finish callbacks and turns the main game
 * input back on.
 */
using System;
using DG.Tweening;
using GameSparks.Api.Messages;
using GameSparks.Core;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using AlmostEngine.Screenshot;
using MovementEffects;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MinigameController2 : Singleton<MinigameController2>, INodeDetector
{
    public bool IsTestMode = false;
    /// <summary>
    /// When false, hit particles keep the colors set in their prefab.
    /// </summary>
    public bool IsColorFX = true;
    public int FXPoolSize = 5;

    [Range(0f, 10f)] public float Speed = 4f;

    [Range(1, 100)] public int Count = 5;

    [Range(0f, 2f)] public float Delay = 0.4f;

    [Range(0f, 1f)] public float SlowTimeScale = 0.5f;

    public GameObject NodePrefab;
    public Transform NodeContainer;
    [Space(10)] public GameObject CoinFXPrefab;
    public GameObject HitFXPrefab;

    /// <summary>
    /// Nodes currently inside the Target collider, in order of entry, so PressDown tries the
    /// earliest-entered match first.
    /// </summary>
    List<Node2> hitAvailableList;

    // 재생 가능한 코인 UI pool
    List<GameObject> fxAnimCoinList;

    //재생 가능한 Particle pool
    List<PoolableParticleFX> fxParticleHitList;

    [Space(10)] public Image[] ButtonImages;

    public SpriteRenderer OuterRingImage;
    [Space(10)] public Transform StartPoint;

    public Transform EndPoint;
    public Transform HitPoint;
    public Transform CoinFXPoint;
    /// <summary>
    /// Each row is one pattern, with one column per node. A value times 0.2 seconds is the wait
    /// before that node starts moving, so row { 0, 2, 2, 1, 1 } releases node 0 at once and node 1
    /// after 0.4 s. NodeDelay walks all nodes and repeats the row's columns when Count exceeds them.
    /// </summary>
    public int[,] Patterns = new[,]
    {
        { 0, 2, 2, 1, 1 },
        { 0, 2, 2, 2, 2 },
        { 0, 1, 2, 1, 2 },
        { 0, 1, 1, 1, 1 },
        { 0, 1, 1, 2, 1 },
        { 0, 1, 1, 1, 2 },
    };

    Node2[] nodes;

    public Color[] colors;

    /// <summary>
    /// isPlaying gates node movement and Finish and is cleared by Pause; isMinigameRunning stays
    /// true across Pause until Finish and is what isRunning reports.
    /// </summary>
    bool isPlaying = false;

    bool isMinigameRunning = false;

    Vector2 StartPosition;

    Vector2 EndPosition;

    [Space(10)] public GameObject InputCanvas;

    public GameObject Container;

    public GameObject GameCamera;

    [HideInInspector] [Space(10)] public GameObject WillOffCanvas;

    Animator uiAnimator;
    private DataManagerBase dataManager;
    /// <summary>
    /// Successful hits this round; it equals Count only when every node was hit.
    /// </summary>
    private int comboCount;

    public GameObject GameInputController;
    public Animator PerfectAnimator;
    public GameObject feverButton;
    public GameObject feverTouch;
    private ScreenshotManager sm;
    private Action finishAction;
    private Coroutine nodeDelayCoroutine;

    protected override void Awake()
    {
        base.Awake();
        uiAnimator = GetComponent<Animator>();
        
        hitAvailableList = new List<Node2>();
        StartPosition = StartPoint.localPosition;
        EndPosition = EndPoint.localPosition;
        sm = FindObjectOfType<ScreenshotManager>();
        if (IsTestMode)
        {
            for (int i = 0; i < 4; ++i)
            {
                var tr = ButtonImages[i].GetComponent<EventTrigger>();
                // Copying i gives each lambda its own button number; capturing the loop variable
                // itself would make every button report 4 after the loop ends.
                var index = i;
                var pointerDownEntry = new EventTrigger.Entry();
                pointerDownEntry.eventID = EventTriggerType.PointerDown;
                pointerDownEntry.callback.AddListener((data) => { PressDown(index); });
                tr.triggers.Add(pointerDownEntry);
                var pointerUpEntry = new EventTrigger.Entry();
                pointerUpEntry.eventID = EventTriggerType.PointerUp;
                pointerUpEntry.callback.AddListener((data) => { PressUp(index); });
                tr.triggers.Add(pointerUpEntry);
            }
        }
        else
        {
            // With no GameDataManager, the scene test manager is used and colors are filled from
            // the theme at once, since Awake has no other source for them.
            if (GameDataManager.IsExist())
            {
                dataManager = GameDataManager.Instance;
            }
            else
            {
                dataManager = SceneTestGameDataManager.Instance;
                var runtimeColorsets = ThemeManager.Instance.runtimeColorSets;
                colors = new Color[4];
                for (var i = 0; i < colors.Length; i++)
                {
                    colors[i] = runtimeColorsets[i].color;
                    colors[i].a = 1f;
                }
            }

            // Minigame visuals start hidden; Play turns them on.
            InputCanvas.SetActive(false);
            Container.SetActive(false);
            GameCamera.SetActive(false);
        }

        // Count must stay fixed after this point: nodes is sized from it here, while DeadZoneEnter
        // and the combo checks compare against Count.
        CreateNodes(Count);
        CreateFX();
    }

    /// <summary>
    /// Returns the cached canvas, otherwise finds an object named UICanvas and caches it; the
    /// result is null when none exists.
    /// </summary>
    public GameObject FindGameCanvas()
    {
        if (WillOffCanvas)
        {
            return WillOffCanvas;
        }

        WillOffCanvas = GameObject.Find("UICanvas");
        return WillOffCanvas;
    }

    void CreateFXPool(List<PoolableParticleFX> pool, GameObject prefab, Transform parent, int poolSize)
    {
        for (int i = 0; i < poolSize; i++)
        {
            GameObject fx = Instantiate(prefab, parent);
            pool.Add(fx.GetComponent<PoolableParticleFX>());
        }
    }
    void CreateCoinUIPool(List<GameObject> pool, GameObject prefab, Transform parent, int poolSize)
    {
        for (int i = 0; i < poolSize; i++)
        {
            GameObject fx = Instantiate(prefab, parent);
            var tmp = fx.GetComponentInChildren<TextMeshPro>();
            if (tmp != null)
            {
                // The popup text is set once at creation, so later changes to
                // GlobalProperties.minigameCoin are not shown.
                tmp.text = GlobalProperties.minigameCoin.ToString();
            }
            
            pool.Add(fx);
        }
    }

    void CreateFX()
    {
        fxAnimCoinList = new List<GameObject>();
        fxParticleHitList = new List<PoolableParticleFX>();

        CreateCoinUIPool(fxAnimCoinList, CoinFXPrefab, CoinFXPoint, FXPoolSize);
        CreateFXPool(fxParticleHitList, HitFXPrefab, HitPoint, FXPoolSize);
    }

    /// <summary>
    /// Activates the first inactive pooled object and stops; if all are active nothing plays.
    /// Within this class only Finish deactivates them.
    /// </summary>
    void PlayAnim(List<GameObject> pool)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            GameObject item = pool[i];
            if (!item.activeSelf)
            {
                item.SetActive(true);
                return;
            }
        }
    }

    /// <summary>
    /// Plays the first effect whose isPlaying is false; with FXPoolSize 5 and five effects still
    /// running, a sixth hit shows no particles.
    /// </summary>
    void PlayFX(List<PoolableParticleFX> pool, Color color)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            PoolableParticleFX item = pool[i];
            if (!item.isPlaying)
            {
                if (IsColorFX)
                {
                    item.Play(color);
                }
                else
                {
                    item.Play();
                }

                return;
            }
        }
    }

    /// <summary>
    /// Swaps each color slot with a random one. Node types and button indices are unchanged, so
    /// type 2 still matches button 2; only the color shown for that pair changes.
    /// </summary>
    void ShuffleNodes()
    {
        for (int i = 0; i < colors.Length; i++)
        {
            int index = Random.Range(0, colors.Length);
            var tmp = colors[i];
            var tmp2 = colors[index];
            colors[index] = tmp;
            colors[i] = tmp2;
        }
    }

    public void Play()
    {
        Play(null);
    }

    public void Play(Action finishAction)
    {
        GameInputController.SetActive(false);
        feverButton.SetActive(false);
        feverTouch.SetActive(false);
        comboCount = 0;
        isMinigameRunning = true;
        // comboCount and isMinigameRunning are reset before this guard, so a call during a running
        // round zeroes the combo but keeps that round's finishAction.
        if (isPlaying) return;
        isPlaying = true;
        this.finishAction = finishAction;
        if (!IsTestMode)
        {
            var runtimeColorsets = ThemeManager.Instance.runtimeColorSets;
            colors = new Color[4];
            for (var i = 0; i < colors.Length; i++)
            {
                colors[i] = runtimeColorsets[i].color;
                colors[i].a = 1f;
            }
            InputCanvas.SetActive(true);
            Container.SetActive(true);
            GameCamera.SetActive(true);
        }

        // Colors are filled before shuffling, and the nodes and buttons read them after it, so
        // each node matches the button of its type.
        ShuffleNodes();
        for (int i = 0; i < nodes.Length; i++)
        {
            var color = nodes[i].type;
            nodes[i].ChangeColor(colors[color]);
            nodes[i].Ready();
            nodes[i].SetPosition(StartPosition);
        }
        
        SetButtons();
        // Nodes stay at the start point here; they are released only when OnMinigameUIAppeared
        // starts NodeDelay.
        uiAnimator.SetTrigger("Play");
    }

    public void SetFinishUIAction(Action uiFinishAction)
    {
        // Play replaces finishAction, so this must be called after Play or the added action is
        // dropped.
        finishAction += uiFinishAction;
    }

    private void SetButtons()
    {
        for (int i = 0; i < 4; i++)
        {
            ButtonImages[i].color = colors[i];
        }
    }

    public void Pause()
    {
        // Update and Finish both check isPlaying, so nodes freeze and Finish does nothing until
        // Resume.
        isPlaying = false;
        Container.SetActive(false);
        InputCanvas.SetActive(false);
        GameCamera.SetActive(false);
    }

    public void Resume()
    {
        isPlaying = true;
        Container.SetActive(true);
        InputCanvas.SetActive(true);
        GameCamera.SetActive(true);
    }
    
    public bool isRunning()
    {
        return isMinigameRunning;
    }

    public void OnMinigameUIAppeared()
    {
        nodeDelayCoroutine = StartCoroutine(NodeDelay());
    }

    public void OnMinigameUIDisappeared()
    {
        // Stopping the release coroutine keeps nodes from a finished round from being set moving
        // later. Clearing the handle makes a second call harmless.
        if (nodeDelayCoroutine != null)
        {
            StopCoroutine(nodeDelayCoroutine);
            nodeDelayCoroutine = null;
        }
        if (!IsTestMode)
        {
            GameCamera.SetActive(false);
            Container.SetActive(false);
            InputCanvas.SetActive(false);
        }
    }

    public void Finish()
    {
        // Cleared before the guard, so isRunning turns false even when Finish comes while paused
        // or a second time; the rest runs once per round.
        isMinigameRunning = false;
        if(!isPlaying) return;
        isPlaying = false;
        // Perfect shows only when every node was hit, e.g. Count 5 needs 5 hits.
        if (comboCount == Count)
        {
            PerfectAnimator.SetTrigger("Show Perfect");
        }
        uiAnimator.SetTrigger("Finish");
       
        comboCount = 0;
        foreach (var coin in fxAnimCoinList)
        {
            coin.SetActive(false);
        }

        foreach (var hit in fxParticleHitList)
        {
            hit.Stop();
        }

        // Callbacks run before the main game input is re-enabled.
        if (finishAction != null)
        {
            finishAction();
        }

        GameInputController.SetActive(true);
        feverButton.SetActive(true);
        feverTouch.SetActive(true);
        OuterRingImage.color = Color.white;
    }
    
    IEnumerator<float> TakeScreenShot()
    {
        // Waits a random 0–0.5 s, hides the container, then captures without saving to a file.
        float wait = Random.Range(0f, 0.5f);
        yield return Timing.WaitForSeconds(wait);
        Container.SetActive(false);
        sm.CaptureWithNotSaveToFile();
    }

    IEnumerator NodeDelay()
    {
        // One pattern row is picked for the whole round.
        int random = Random.Range(0, Patterns.GetLength(0));
        for (int i = 0; i < nodes.Length; i++)
        {
            // Waits add up, since each is measured from the previous release: row {0,2,2,1,1}
            // releases nodes at 0, 0.4, 0.8, 1.0 and 1.2 s, and node 5 reuses column 0.
            // WaitForSeconds follows Time.timeScale, while MoveTo does not.
            yield return new WaitForSeconds(Patterns[random, i % Patterns.GetLength(1)] * 0.2f);
            nodes[i].isMoving = true;
        }
    }

    void OnDestroy() {
        // Time.timeScale is global, so it is reset to 1 here and any slowdown does not outlive
        // this controller.
        Time.timeScale = 1f;
    }
    
    void Update()
    {
        if (!isPlaying) return;

        for (var i = 0; i < nodes.Length; ++i)
        {
            Node2 node = nodes[i];
            if (node.isMoving)
            {
                // Node2.MoveTo scales by unscaled frame time, so Speed 4 moves a node 4 local
                // units left per real second.
                node.MoveTo(new Vector2(-Speed, 0f));
            }
        }
    }

    // Node 여러개 생성
    void CreateNodes(int length)
	{
        // Each node keeps its array index for detector callbacks and a random type 0–3 for its
        // lifetime. Play never rerolls types, so every round repeats the same type order with
        // reshuffled colors.
        nodes = new Node2[length];
        for (int i = 0; i < length; ++i)
        {
            GameObject node = GameObject.Instantiate(NodePrefab, NodeContainer);
            nodes[i] = node.GetComponent<Node2>();
            int randomType = Random.Range(0, 4);
            nodes[i].Init(i, randomType, Color.white, this);
        }
	}

    void INodeDetector.TargetEnter(int index)
    {
        hitAvailableList.Add(nodes[index]);
    }

    void INodeDetector.TargetExit(int index)
    {
        // Removing a node that is not in the list does nothing.
        hitAvailableList.Remove(nodes[index]);
    }

    void INodeDetector.DeadZoneEnter(int index)
    {
        nodes[index].isMoving = false;
        // Only the last index ends the round; earlier nodes just stop. Nodes are released in index
        // order at one speed, so the last index arrives last.
        if (index == Count - 1)
        {
            Finish();
        }
    }

    // Input Event Trigger
    public void PressUp(int pressType)
    {
        // The ring returns to white whichever button is released.
        OuterRingImage.color = Color.white;
    }
    
    public void PressDown(int pressType)
    {
        OuterRingImage.color = colors[pressType];
        // A press with no node in the zone only tints the ring and does not count as a miss.
        if (hitAvailableList.Count > 0)
        {
            foreach (var node in hitAvailableList)
            {
                // Already-hit nodes are skipped, and the method returns after the first match, so
                // one press scores at most one node.
                if (node.type == pressType && !node.isHitted)
                {
                    // success
                    node.Hit();
                    PlayAnim(fxAnimCoinList);
                    PlayFX(fxParticleHitList, colors[pressType]);
                    comboCount++;
                    if (!IsTestMode)
                    {
                        // Each SnowBoardPlayer jumps, recovers health and adds a minigame coin
                        // award. The success sound plays for every current character, snowboarder
                        // or not.
                        foreach (var character in LevelManager.Instance.CurrentPlayableCharacters)
                        {
                            if (character is SnowBoardPlayer)
                            {
                                SnowBoardPlayer snowBoardPlayer = (SnowBoardPlayer)character;
                                snowBoardPlayer.OnJumpAnimation();
                                snowBoardPlayer.healthComponent.OnHitSameColorObstacle();
                                dataManager.AddMinigameCompleteCoin();
                            }
                            

                            MoreMountains.Tools.Singleton<SoundManager>.Instance.PlaySoundOneTime(
                                SoundManager.Instance.MinigameSuccess, character.transform.position);
                        }
                    }

                    // A full combo ends the round at once instead of waiting for the last node to
                    // reach the dead zone.
                    if (comboCount == Count)
                    {
                        Finish();
                    }

                    return;
                }
            }

            // Reached when the zone holds nodes but none is an unhit node of the pressed type,
            // including when all were already hit. The fail sound plays at the first character and
            // the round ends.
            if (!IsTestMode)
            {
                MoreMountains.Tools.Singleton<SoundManager>.Instance.PlaySoundOneTime(
                    SoundManager.Instance.MinigameFail, LevelManager.Instance.CurrentPlayableCharacters[0].transform.position);
            }

            Finish();
        }
    }
}
