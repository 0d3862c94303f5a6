/*
 * Eases a transform's local Euler angle on one axis from Start to End over Duration seconds, as a
 * coroutine that writes one angle per frame. The span is computed from the chosen direction, so
 * the turn can wrap past 0/360. Each frame the elapsed time goes through the easing function
 * picked by Type, and the result replaces only the chosen axis. The other two axes keep their
 * starting values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EaseRotation {
    public enum Direction {  CCW, CW  }     // 회전 방향 CCW = counterclockwise (반시계 방향) , CW
    public enum RotationAxis { X, Y, Z  }

    [System.Serializable]
    public class RotationValue {
        [Range(0, 360)]
        public float Start;
        [Range(0, 360)]
        public float End;
        [Range(0, 5f)]
        public float Duration;

        public Direction Dir;
        public RotationAxis Axis;
        public EaseType Type = EaseType.EaseInCubic;
    }

    /// <summary>
    /// Must run as a coroutine, for example via StartCoroutine; called directly it does nothing
    /// until iterated.
    /// </summary>
    public static IEnumerator Start(RotationValue data, Transform targetTransform) {
        float startAngle = data.Start;          // 시작 각도
        float endAngle = data.End;              // 끝 각도

        EaseType type = data.Type;              // 알고리즘 종류
        float duration = data.Duration;         // 지속 시간
        RotationAxis axis = data.Axis;          // 회전축

        float length = 0.0f;
        // Captured once, so the untouched axes hold these values for the whole turn.
        Vector3 originAngles = targetTransform.localEulerAngles;
        // 각도에 대한 계산
        if (data.Dir == Direction.CCW) {
            // CCW 방향일 때 증가하는 각도를 구한다.
            if (startAngle > endAngle) {
                // CCW always increases the angle; with Start 350 and End 10 the span wraps to
                // 360+10-350 = 20.
                length = 360.0f + endAngle - startAngle;
            } else {
                // Start 10 and End 90 give 80. Equal angles give 0, so there is no full turn.
                length = endAngle - startAngle;
            }
        } else {
            // CW 방향일 때 감소하는 각도를 구한다.
            if (startAngle < endAngle) {
                // CW always decreases the angle; with Start 10 and End 90 the span is -(360-80) =
                // -280, ending at -270, the same orientation as 90.
                length = -(360.0f - (endAngle - startAngle));
            } else {
                // Start 90 and End 10 give -80.
                length = -(startAngle - endAngle);
            }
        }
        // The loop exits once elapsed reaches duration, so the eased curve never writes its own
        // end value. A Duration of 0 skips straight to the final snap.
        for (float elapsed = 0; elapsed < duration; elapsed += Time.deltaTime) {
            float result = 0.0f;
            // 지정된 알고리즘에 따라서 결과값을 반환 함
            if (type == EaseType.Linear) {
                // These functions take elapsed time, start value, change and total time, so they
                // use the signed span computed above.
                result = garvirel.Ease.Linear(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInQuad) {
                result = garvirel.Ease.EaseInQuad(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseOutQuad) {
                result = garvirel.Ease.EaseOutQuad(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInOutQuad) {
                result = garvirel.Ease.EaseInOutQuad(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInCubic) {
                result = garvirel.Ease.EaseInCubic(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseOutCubic) {
                result = garvirel.Ease.EaseOutCubic(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInOutCubic) {
                result = garvirel.Ease.EaseInOutCubic(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInQuart) {
                result = garvirel.Ease.EaseInQuart(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseOutQuart) {
                result = garvirel.Ease.EaseOutQuart(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInOutQuart) {
                result = garvirel.Ease.EaseInOutQuart(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInQuint) {
                result = garvirel.Ease.EaseInQuint(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseOutQuint) {
                result = garvirel.Ease.EaseOutQuint(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInOutQuint) {
                result = garvirel.Ease.EaseInOutQuint(elapsed, startAngle, length, duration);
            }
            else if (type == EaseType.EaseInSine) {
                result = garvirel.Ease.EaseInSine(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseOutSine) {
                result = garvirel.Ease.EaseOutSine(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInOutSine) {
                result = garvirel.Ease.EaseInOutSine(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInExpo) {
                result = garvirel.Ease.EaseInExpo(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseOutExpo) {
                result = garvirel.Ease.EaseOutExpo(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInOutExpo) {
                result = garvirel.Ease.EaseInOutExpo(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInCirc) {
                result = garvirel.Ease.EaseInCirc(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseOutCirc) {
                result = garvirel.Ease.EaseOutCirc(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInOutCirc) {
                result = garvirel.Ease.EaseInOutCirc(elapsed, startAngle, length, duration);
            } else if (type == EaseType.EaseInBounce) {
                // These variants take start, end and a 0-to-1 fraction instead, so they ignore the
                // span and Dir.
                result = garvirel.Ease.EaseInBounce(startAngle, endAngle, (elapsed / duration));
            } else if (type == EaseType.EaseOutBounce) {
                result = garvirel.Ease.EaseOutBounce(startAngle, endAngle, (elapsed / duration));
            } else if (type == EaseType.EaseInOutBounce) {
                result = garvirel.Ease.EaseInOutBounce(startAngle, endAngle, (elapsed / duration));
            } else if (type == EaseType.EaseInElastic) {
                result = garvirel.Ease.EaseInElastic(startAngle, endAngle, (elapsed / duration));
            } else if (type == EaseType.EaseOutElastic) {
                result = garvirel.Ease.EaseOutElastic(startAngle, endAngle, (elapsed / duration));
            } else if (type == EaseType.EaseInOutElastic) {
                result = garvirel.Ease.EaseInOutElastic(startAngle, endAngle, (elapsed / duration));
            }
            // 회전
            if (axis == RotationAxis.X) {
                // A type not matched above leaves result at 0, which is still written to the axis.
                targetTransform.localEulerAngles = new Vector3(result, originAngles.y, originAngles.z);
            } else if (axis == RotationAxis.Y) {
                targetTransform.localEulerAngles = new Vector3(originAngles.x, result, originAngles.z);
            } else if (axis == RotationAxis.Z) {
                targetTransform.localEulerAngles = new Vector3(originAngles.x, originAngles.y, result);
            }
            // One step per frame; the angle advances by Time.deltaTime each pass.
            yield return null;
        }
        // 마지막 각도 처리
        if (axis == RotationAxis.X) {
            // Snaps to End because the loop stops short of it; after the CW example the axis reads
            // 90 rather than about -270.
            targetTransform.localEulerAngles = new Vector3(endAngle, originAngles.y, originAngles.z);
        } else if (axis == RotationAxis.Y) {
            targetTransform.localEulerAngles = new Vector3(originAngles.x, endAngle, originAngles.z);
        } else if (axis == RotationAxis.Z) {
            targetTransform.localEulerAngles = new Vector3(originAngles.x, originAngles.y, endAngle);
        }
    }
}
