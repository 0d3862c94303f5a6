/*
 * Holds a rotation setting that GoSlipping plays through EaseRotation on this transform, unless
 * noSlipping is set. Awake also works out a step direction and a step size for Slipping. Slipping
 * moves the local Y angle from its initial value toward rotationY by speed degrees per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 일정 거리마다 slip 되는 원기둥 형태의 장애물
public class SlipTubeObstacle : ResetableGameObject {
    public bool noSlipping;
    public bool fastMove;      // 슬립 속도
    private bool isPlusY;      // + Y
    private float initRotationY;       // 첫 위치
    public float rotationY;            // Y각도
    private float speed = 1f;

    public EaseRotation.RotationValue rotationValue;
    protected override void Awake() {
        base.Awake();
        initRotationY = transform.localRotation.eulerAngles.y;
        // An initial 0 is treated as 360, so with rotationY 270 the steps go down from 360 rather
        // than up from 0.
        if (initRotationY == 0) initRotationY = 360.0f;
        // The step is per frame, not per second, so the turn rate depends on frame rate.
        if (fastMove) speed = 2;
        else speed = 1;
        if (initRotationY > rotationY) isPlusY = false;
        else isPlusY = true;
    }

    public override void OnRespawn() {
        base.OnRespawn();
    }

    public void GoSlipping() {
        // Each call starts another coroutine on the same transform.
        if (!noSlipping)
            StartCoroutine(EaseRotation.Start(rotationValue, transform));
    }

    IEnumerator Slipping() {
        float y = initRotationY;
        Quaternion rot = this.transform.localRotation;
        if (!isPlusY) {
            while (y > rotationY) {
                y -= speed;
                rot.eulerAngles = new Vector3(0, y, 0);
                this.transform.localRotation = rot;
                yield return null;

                // From 360 toward 270 with speed 2, y lands exactly on 270 after 45 frames, which
                // ends the loop.
                if (y == rotationY) {
                    rot.eulerAngles = new Vector3(0, rotationY, 0);
                    this.transform.localRotation = rot;
                }
            }
        } else {
            while (y < rotationY) {
                y += speed;
                rot.eulerAngles = new Vector3(0, y, 0);
                this.transform.localRotation = rot;
                yield return null;

                if (y == rotationY) {
                    rot.eulerAngles = new Vector3(0, rotationY, 0);
                    this.transform.localRotation = rot;
                }
            }
        }  
    }
}
