using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 각각의 특정 축에 오브젝트들을 순차생성 시키는 오브젝트
public class SequentialGenerateParent : ResetableGameObject, IEventPlay {
    public float waitTime;                      // 다른 오브젝트를 순차적으로 행동시킬 때 기다리는 시간
    private SequentialGenerateObject[] sequentialObj;       // 순차 생성해야하는 오브젝트들
    protected override void Awake() {
        base.Awake();
        sequentialObj = GetComponentsInChildren<SequentialGenerateObject>();
    }

    // 재생성시 실행
    public override void OnRespawn() {
        base.OnRespawn();
    }

    // 트리거 영역에 플레이어가 들어 왔을 때, 순차 생성 코루틴을 시작한다.
    public void OnAreaDetected(GameObject gameObject, GameObject myObject) {
        // Each entry into the area starts a new coroutine, so repeated entries run overlapping
        // sequences.
        StartCoroutine(SequentialGenerate());
    }

    // 트리거 영역에서 플레이어가 벗어났을 때
    public void OnAreaExit(GameObject gameObject) {

    }
    IEnumerator SequentialGenerate() {
        // Children are started in GetComponentsInChildren order, with waitTime seconds between
        // each start.
        for(int i =0; i<sequentialObj.Length; i++) {
            sequentialObj[i].BoolChange();
            yield return new WaitForSeconds(waitTime);
        }
    }
    public void OnAreaStay(GameObject targetObject, GameObject myObject) {
        
    }
}
