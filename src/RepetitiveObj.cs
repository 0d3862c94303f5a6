using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 여기에 있는 게임오브젝트들은 정해진 시간 안에 여러번 같은 패턴을 반복하는 
// 즉, 자신이 생성되면 해주어야 할 행동에 대한 규칙을 자식 클레스에서 overide해서 정해주면 반복한다.

public class RepetitiveObj : ResetableGameObject, IEventPlay {
    /// <summary>
    /// Length in seconds of one forward or backward swing; the per-axis speeds in subclasses are
    /// derived by dividing by it, so it must not be zero.
    /// </summary>
    public float duration = 1.5f;               // 적당한 지연 시간
    public bool autoRepetitive = true;          // 자동 반복 시작
    /// <summary>
    /// Extra seconds held in the Wait state after a swing finishes before the direction flips.
    /// </summary>
    public float repetitiveDelay;               // 반복시 지연 시간
    public bool onTrigger;                      // 자동 발동 되지 않으면, 발동
    public float DetectedDistance = 15f;        // 어느정도 거리 이내이면 자동 발동

    public enum RepetitiveState {
        Forward,
        Backward,
        Wait
    }

    /// <summary>
    /// The top of the stack is the current state; it is never popped except to uncover the swing
    /// that preceded a Wait, so it grows by one entry per swing.
    /// </summary>
    public Stack<RepetitiveState> stateStack;        // 회전 방향을 정해주는 상태를 스택으로 연결시켜 주었다.
    protected float xSpeed;             // x 방향의 회전 속도
    protected float ySpeed;             // y 방향의 회전 속도
    protected float zSpeed;             // z 방향의 회전 속도
    protected float elaspedTime;        // 경과시간
    protected override void Awake() {
        base.Awake();
        stateStack = new Stack<RepetitiveState>();
    }

    /// <summary>
    /// Distance activation runs every physics step and only ever sets onTrigger to true, so once
    /// near, the object keeps moving even if the player leaves.
    /// </summary>
    protected virtual void FixedUpdate() {
        // 트리거 영역에 해당 객체가 있지 않으면, 자동 발동
        if (LevelManager.Instance.HasCharacter()) {
            var distance = Vector3.Distance(
                LevelManager.Instance.CurrentPlayableCharacters[0].transform.position,
                this.transform.position);
            if (distance <= DetectedDistance) {
                onTrigger = true;
            }
        }
    }
    /// <summary>
    /// Reset to a single Forward entry so Peek in Update always has a state to read after respawn.
    /// </summary>
    public override void OnRespawn() {
        base.OnRespawn();
        onTrigger = false;
        elaspedTime = 0f;
        stateStack.Clear();
        stateStack.Push(RepetitiveState.Forward);
    }

    // 인스펙터 종속 미리보기 모드에서 해당 컴포넌트를 초기화 하기 위해서 사용되는 함수
    public virtual void OnEditorModePreviewInit() {
        onTrigger = true;
        elaspedTime = 0f;
        stateStack = new Stack<RepetitiveState>();
        stateStack.Push(RepetitiveState.Forward);
    }

    /// <summary>
    /// Peek assumes OnRespawn or OnEditorModePreviewInit has pushed at least one state; an empty
    /// stack throws here.
    /// </summary>
    public virtual void Update() {
        if (onTrigger) {
            if (stateStack.Peek().Equals(RepetitiveState.Forward)) {
                OnForwardDoingInUpdate();
            } else if (stateStack.Peek().Equals(RepetitiveState.Backward)) {
                OnBackwardDoingInUpdate();
            }
            elaspedTime += Time.deltaTime;
            // Once past duration the move hooks are skipped while the top is Wait, which holds the
            // object still until the delay ends.
            if (elaspedTime > duration) {
                if (autoRepetitive) {
                    // 대기 시간이 끝나면, 방향을 바꾸고 다시 행동을 시작한다.
                    if (elaspedTime - duration > repetitiveDelay) {
                        // 반복 행동을 계속 할 수 있으면,
                        switch (stateStack.Peek()) {
                            case RepetitiveState.Forward:
                                stateStack.Push(RepetitiveState.Backward);
                                break;
                            case RepetitiveState.Backward:
                                stateStack.Push(RepetitiveState.Forward);
                                break;
                            case RepetitiveState.Wait:
                                // Popping the Wait exposes the swing that just ended, so the next
                                // state is its opposite.
                                stateStack.Pop();
                                if (stateStack.Peek().Equals(RepetitiveState.Backward)) {
                                    stateStack.Push(RepetitiveState.Forward);
                                } else {
                                    stateStack.Push(RepetitiveState.Backward);
                                }
                                break;
                        }
                        elaspedTime = 0;
                    } else {
                        // 그렇지 않으면,
                        // 대기중이지 않은가?
                        if (!stateStack.Peek().Equals(RepetitiveState.Wait)) {
                            stateStack.Push(RepetitiveState.Wait);
                        }
                    }
                } else {
                    // Without auto repeat this pushes Wait on every frame after duration, so the
                    // stack keeps growing until respawn.
                    stateStack.Push(RepetitiveState.Wait);
                }
            }
        }
    }

    // 정방향으로 이동하는 도중에 할 행동
    protected virtual void OnForwardDoingInUpdate() {
    }
    // 역방향으로 이동항 도중에 할 행동
    protected virtual void OnBackwardDoingInUpdate() {
    }

    // 객체가 해당 트리거 영역에 들어올 때
    public void OnAreaDetected(GameObject targetObject, GameObject myObject) {
        onTrigger = true;
    }
    // 객체가 해당 트리거 영역에 벗어날 때
    public void OnAreaExit(GameObject targetObject) {
        
    }
    // 객체가 해당 트리거 영역에 머무를 때
    public void OnAreaStay(GameObject targetObject, GameObject myObject) {
        
    }
}
