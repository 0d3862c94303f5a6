/*
 * Awake builds a LeanTween spline through the Paths positions and spawns BoardPrefab or
 * JewelPrefab under RewardPoint, chosen by RewardType. Start then moves Eagle along the spline
 * over five seconds and destroys this object when done. SetReward affects the spawned reward only
 * if it runs before Awake.
 */
using UnityEngine;

public class EagleEvent : MonoBehaviour {
    public GameObject Eagle;    // 움직이는 타겟
    public const int REWARD_BOARD = 0;
    public const int REWARD_JEWEL = 1;
    [HideInInspector]
    public int RewardType = REWARD_JEWEL;
    public Transform RewardPoint;
    public Transform[] Paths;
    LTSpline spline;
    private void Awake() {
        int pathNum = Paths.Length;
        Vector3[] positions = new Vector3[pathNum];
        for (int i = 0; i < pathNum; i++) {
            positions[i] = Paths[i].position;
        }
        spline = new LTSpline(positions);
        if (RewardType == REWARD_BOARD) {
            Instantiate(BoardPrefab, RewardPoint);
        } else if (RewardType == REWARD_JEWEL) {
            var jewelPref = Instantiate(JewelPrefab, new Vector3(0,0,0), Quaternion.identity, RewardPoint);
            // The offset is local to RewardPoint, so the jewel follows it as it moves.
            jewelPref.transform.localPosition = new Vector3(0, -0.161f, 0.258f);
        }
    }
    private void Start() {
        LeanTween.move(Eagle, spline, 5f).setOnComplete(
            () => { Destroy(this.gameObject); });
    }

    public void SetReward(int rewardType) {
        RewardType = rewardType;
    }

    public GameObject BoardPrefab;
    public GameObject JewelPrefab;
}
