using garvirel;
using UnityEngine;

/// <summary>
/// Swings the blade from 360 to 270 degrees on Z once, with a bounce at the end, after the player
/// enters its area.
/// </summary>
public class GuillotineComponent : ResetableGameObject, IEventPlay
{
    [Range(0.0f, 5.0f)]
    public float Duration = 1f;
    public float elaspedTime = 0;
    private float currentAngle = 0;
    private bool isWorking = false;

    public Transform TargetTransform = null;

    // Start is called before the first frame update
    void Start()
    {
        TargetTransform.eulerAngles = new Vector3(0,0,360);
        currentAngle = 360f;
    }

    // Update is called once per frame
    void Update()
    {
        // The swing stops once elapsed time reaches Duration, so it runs once per respawn.
        if (isWorking && elaspedTime < Duration)
        {
            elaspedTime += Time.deltaTime;
            // Ratio example: with Duration 1 and 0.5 s elapsed, the eased value is taken at 0.5 of
            // the way from 360 to 270.
            var elaspedAngle = Ease.EaseOutBounce(360, 270, elaspedTime / Duration);
            TargetTransform.eulerAngles = new Vector3(0, 0, elaspedAngle);
            currentAngle = elaspedAngle;
        }
    }

    public void OnAreaDetected(GameObject targetObject, GameObject myObject)
    {
        isWorking = true;
    }

    public override void OnRespawn()
    {
        base.OnRespawn();
        isWorking = false;
        elaspedTime = 0;
        TargetTransform.eulerAngles = new Vector3(0, 0, 360);
        currentAngle = 360f;
    }

    public void OnAreaExit(GameObject targetObject)
    {
    }

    public void OnAreaStay(GameObject targetObject, GameObject myObject)
    {
    }
}
