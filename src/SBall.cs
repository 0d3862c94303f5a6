using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

/// <summary>
/// Moves the ball between two lanes at x = -2 and x = 2 on each tap, and recolours it from the
/// sprites it passes over.
/// </summary>
public class SBall : PlayableCharacter
{
    public float speed = 3f;
    private float lastClickTime;
    private bool currentPositionIsLeft;

    /// <summary>
    /// STATE
    /// </summary>
    public enum SBallState { WAIT, MOVING }
    public SBallState currentState;
    private Vector2 targetPosition;

    private SpriteRenderer sr;

    private Color prevColor;

    /// <summary>
    /// ON START, WE CALL OUR BASE CLASS'Start()
    /// </summary>
    protected override void Start()
    {
        base.Start();
        sr = this.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// EVERY FRAME, WE CALL OUR BASE CLASS'UPDATE
    /// </summary>
    protected override void Update()
    {
        base.Update();
        switch (currentState)
        {
            case SBallState.WAIT:
                {
                    CheckInput();
                    break;
                }
            case SBallState.MOVING:
                {
                    // Input is still read while moving, so a new tap mid-move retargets the ball
                    // to the other lane.
                    CheckInput();

                    // Lerp covers a fraction of the remaining gap each frame, so the ball eases
                    // in. For example, speed 3 at 60 fps gives 0.05, or 5% of the gap per frame.
                    var step = speed * Time.deltaTime;
                    this.transform.position = Vector2.Lerp(this.transform.position, this.targetPosition, step);

                    // Only x and y are compared, and the move ends within 0.01 units of the
                    // target.
                    if ((new Vector2(this.transform.position.x, this.transform.position.y) - targetPosition).magnitude < 0.01f)
                    {
                        currentState = SBallState.WAIT;
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// WHEN WE COLLIDE WITH SOMETHING IN TRIGGER ZONE
    /// CHANGE OUR COLOR TO OUR COLLIDING OBJECT'S COLOR
    /// IF PLAYER HITS DEAD ZONE, LEVEL MANAGER KILLS THE CHARACTER
    /// <param name="collidingObject"></param>
    /// </summary>
    protected override void TriggerEnter(GameObject collidingObject)
    {
        if(collidingObject.CompareTag("DeadZone")){
            LevelManager.Instance.KillCharacter(this, true);
        }
        // The colour is sampled from the sprite under the ball at this trigger; with none, the last
        // one stays.
        var upperSprite = GetUpperSpriteRenderer();
        if (upperSprite != null)
        {
            prevColor = upperSprite.color;
        }
        this.ChangeColor(prevColor);
    }

    private SpriteRenderer GetUpperSpriteRenderer()
    {
        SpriteRenderer upperSprite = null;
        var colliders = Physics2D.OverlapPointAll(this.transform.position);
        foreach(var col in colliders)
        {
            var sprite = col.GetComponent<SpriteRenderer>();
            if (sprite == null)
            {
                continue;
            }
            if (upperSprite == null)
            {
                upperSprite = sprite;
                continue;
            }

            // With <=, a tie in sortingOrder goes to the later collider. Returns null when nothing
            // with a sprite is under the ball.
            if(upperSprite.sortingOrder <= sprite.sortingOrder)
            {
                upperSprite = sprite;
            }
        }
        return upperSprite;
    }

    /// <summary>
    /// CHANGE COLOR
    /// <param name="color"></param>
    /// </summary>
    private void ChangeColor(Color color)
    {
        sr.color = color;
    }

    /// <summary>
    /// WHEN PRESS LEFT MOUSE BUTTON, PLAYER STARTS MOVING
    /// </summary>
    private void CheckInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Taps less than 0.1 s after the last accepted tap are ignored.
            if((Time.time - lastClickTime) >= 0.1f)
            {
                lastClickTime = Time.time;
                // The flag is passed as toRight and toggled on every call, so lanes alternate. The
                // first tap goes to x = -2.
                this.MoveTo(currentPositionIsLeft);
                currentState = SBallState.MOVING;
            }
        }
    }

    /// <summary>
    /// MOVE BALL TO RIGHT OR LEFT
    /// <param name="toRight"></param>
    /// </summary>
    private void MoveTo(bool toRight)
    {
        if (toRight)
        {
            var currentPos = this.transform.position;
            // y is fixed at tap time, so the target keeps the ball's height from that moment.
            this.targetPosition = new Vector2(2, this.transform.position.y);
        }
        else
        {
            var currentPos = this.transform.position;
            this.targetPosition = new Vector2(-2, this.transform.position.y);
        }
        this.currentPositionIsLeft = !this.currentPositionIsLeft;
    }

}
