using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 일정 거리 마다 slip 되는 객체들이 있으며, 자식에 있는 객체들이 일정 시간 마다 각각 시작한다.
public class SlipTubeObstacleParent : ResetableGameObject, IEventPlay {
    public float waitTime;                  // 기다리는 시간
    private SlipTubeObstacle[] slipChildren;  // 슬립 해야하는 오브젝트들
    protected override void Awake() {
        base.Awake();
        slipChildren = transform.GetComponentsInChildren<SlipTubeObstacle>();
    }

    public override void OnRespawn() {
        base.OnRespawn();
    }

    // 트리거 영역에 플레이어가 들어 왔을 때,
    public void OnAreaDetected(GameObject targetObject, GameObject myObject) {
            // Each trigger entry starts another staggered pass over all children.
            StartCoroutine(SlipChildren());
    }

    // 트리거 영역에서 플레이어가 벗어났을 때
    public void OnAreaExit(GameObject gameobject) {

    }

    IEnumerator SlipChildren() {
        // Children start in hierarchy order, waitTime seconds apart.
        for(int i =0; i<slipChildren.Length; i++) {
            slipChildren[i].GoSlipping();
            yield return new WaitForSeconds(waitTime);
        }
    }
    public void OnAreaStay(GameObject targetObject, GameObject myObject) {

    }
}
