using UnityEngine;

// 축마다 무한히 회전하는 클레스이다.
public class RotateXYZ : ResetableGameObject, IEventPlay {
    /// <summary>
    /// Degrees per second for each axis, applied in the chosen space.
    /// </summary>
    public Vector3 rotationVec3 = new Vector3(0, 0, 0);     // 회전 방향과 속력
    public Space space;                 // 회전 하는 축의 방법

    public bool isChangeRotate;         // 회전 방향과 속력을 바꿀것인가?
    private Vector3 resetVec3;          // 되돌릴 회전 방향과 속력

    private EventTriggerComponent etc;  // 이벤트 발동 스크립트
    private bool getIEventPlay;         // 트리거 이벤트 발동 여부
    private bool onTrigger;             // 자동 발동 되지 않으면, 발동 여부
    protected override void Awake() {
        base.Awake();
        onTrigger = false;
        // When a child has an EventTriggerComponent, rotation waits for the trigger; otherwise it
        // spins from the start.
        etc = transform.GetComponentInChildren<EventTriggerComponent>();
        if (etc != null) {
            getIEventPlay = true;
        }
        // Keeps the inspector value so a respawn undoes any ChangeRotate reversal.
        resetVec3 = rotationVec3;
    }

    // 재생성 시 실행한다.
    public override void OnRespawn() {
        base.OnRespawn();
        onTrigger = false;
        rotationVec3 = resetVec3;
    }

    // 트리거 이벤트 발동 여부에 따라서 회전 여부가 달라짐
    private void Update() {
        if (!getIEventPlay) {
            this.transform.Rotate(rotationVec3 * Time.deltaTime, space);
        } else {
            if (onTrigger) {
                this.transform.Rotate(rotationVec3 * Time.deltaTime, space);
            }
        }
    }

    // 회전 방향과 속력 바꾸기
    public void ChangeRotate() {
        // Negating every axis reverses the spin at the same speed; calling it twice restores the
        // original direction.
        rotationVec3.x = -rotationVec3.x;
        rotationVec3.y = -rotationVec3.y;
        rotationVec3.z = -rotationVec3.z;
    }
    // 객체가 해당 트리거 영역에 들어올 때
    public void OnAreaDetected(GameObject gameObject, GameObject myObject) {
        onTrigger = true;
    }
    // 객체가 해당 트리거 영역에 벗어날 때
    public void OnAreaExit(GameObject gameObject) {
        
    }
    // 객체가 해당 트리거 영역에 머무를 때
    public void OnAreaStay(GameObject targetObject, GameObject myObject) {
        
    }
}
