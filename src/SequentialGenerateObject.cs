using UnityEngine;

// 순차 생성 오브젝트부에게 특정 축으로 이동해야 함을 알려주는 오브젝트
public class SequentialGenerateObject : ResetableGameObject {
    public Vector3 moveTo;                      // 상대적으로 이동하려는 위치
    public float duration = 1f;                 // 이동하려는 시간
    private bool isGenerate;

    private float xSpeed;             // x 방향의 이동 속도
    private float ySpeed;             // y 방향의 이동 속도
    private float zSpeed;             // z 방향의 이동 속도
    private float elaspedTime;        // 경과시간
    private Vector3 finishVec3;       // 이동 완료 위치
    protected override void Awake() {
        base.Awake();
        // Units per second along each local axis; example: moveTo.z 4 with duration 1 gives 4
        // units per second.
        xSpeed = moveTo.x / duration;
        ySpeed = moveTo.y / duration;
        zSpeed = moveTo.z / duration;
        // Target is computed once from the position at Awake, so the object always ends at that
        // spot plus moveTo.
        finishVec3 = new Vector3(transform.localPosition.x + moveTo.x, transform.localPosition.y + moveTo.y, transform.localPosition.z + moveTo.z);
    }

    // 재생성 시 실행한다.
    public override void OnRespawn() {
        base.OnRespawn();
        // OnRespawn does not move the object back to its starting position.
        elaspedTime = 0;
        isGenerate = false;
    }

    // 순차 생성 해야 하는 오브젝트에 의해서 호출됨
    public void BoolChange() {
        isGenerate = true;
    }

    // 경과 시간에 걸쳐서 각각의 축으로 이동시킨다.
    // 이동이 끝나면, 그 상태로 계속 존재해야 합니다.
    private void Update() {
        if (isGenerate) {
            if (elaspedTime < duration) {
                Vector3 nowMove = this.transform.localPosition;
                Vector3 resultMove = 
                    new Vector3(
                        nowMove.x + xSpeed * Time.deltaTime, 
                        nowMove.y + ySpeed * Time.deltaTime, 
                        nowMove.z + zSpeed * Time.deltaTime);
                this.transform.localPosition = resultMove;
                elaspedTime += Time.deltaTime;
                // Snapping to finishVec3 removes the overshoot from the last frame's deltaTime
                // step.
                if (elaspedTime > duration) {
                    this.transform.localPosition = finishVec3;
                    isGenerate = false;
                }
            }
        }
    }
}
