using UnityEngine;

// 여기에 있는 게임오브젝트들은 회전에 대한 규칙을 따른다.
public class RepetitiveRotateObject : RepetitiveObj {
    public Vector3 rotateTo;                // 회전하고자 하는 축마다 각도
    protected override void Awake() {
        base.Awake();
        // Degrees per second per axis; example: rotateTo.y 90 with duration 1.5 gives 60 degrees
        // per second, so one swing covers 90 degrees.
        xSpeed = rotateTo.x / duration;
        ySpeed = rotateTo.y / duration;
        zSpeed = rotateTo.z / duration;
    }

    public override void OnRespawn() {
        base.OnRespawn();
        // Rotating objects start at once on respawn instead of waiting for the player distance or
        // trigger area.
        onTrigger = true;
    }

    // 회전 방향으로 이동하는 도중에는 아래의 축으로 각각 해당 속력을 가하여 회전시킨다.
    protected override void OnForwardDoingInUpdate() {
        // The angle is added per frame and never clamped, so the amount turned per swing follows
        // frame timing rather than landing exactly on rotateTo.
        this.transform.eulerAngles += new Vector3(
            xSpeed * Time.deltaTime, ySpeed * Time.deltaTime, zSpeed * Time.deltaTime);
    }
    // 회전 반대 방향으로 이동하는 도중에는 아래의 축으로 각각 해당 속력을 가하여 회전시킨다.
    protected override void OnBackwardDoingInUpdate() {
        this.transform.eulerAngles -= new Vector3(
            xSpeed * Time.deltaTime, ySpeed * Time.deltaTime, zSpeed * Time.deltaTime);
    }
}
