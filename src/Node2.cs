/*
 * A moving note in the timing minigame. It holds its index, color type and hit state, and is moved
 * left by its owner's per-frame call. It reports Target and DeadZone collisions back to its
 * INodeDetector by index.
 */
using UnityEngine;

public class Node2 : MonoBehaviour
{
	[HideInInspector]
	public bool isHitted;
	[HideInInspector]
	public bool isMoving;

	public SpriteRenderer spriteImage;
	public SpriteRenderer childImage;
	int index;
	[HideInInspector]
	public int type;

	public Transform tf;
	INodeDetector detector;
	Color initColor;


	public void Init (int index, int type, Color color, INodeDetector detector)
	{
		this.index = index;
		this.type = type;
		this.detector = detector;
		this.initColor = color;
	}

    void Awake()
    {
	    // initColor is whatever Init or an early ChangeColor stored before this runs; otherwise it
	    // is the default color.
	    spriteImage.color = initColor;
    }

	public void ChangeColor(Color color)
	{
		// Without a sprite renderer the color is kept in initColor instead, for Awake to apply.
		if (spriteImage)
		{
			spriteImage.color = color;
		}
		else
		{
			initColor = color;
		}
	}
	
	public void Ready ()
	{
		isMoving = false;
		isHitted = false;
		// Ready shows the sprites again after Hit hid them, so a node can be reused each round.
		spriteImage.enabled = true;
		childImage.enabled = true;
	}

	public void Hit ()
	{
		isHitted = true;
		spriteImage.enabled = false;
		childImage.enabled = false;
	}

	public void SetPosition (Vector2 pos)
	{
		tf.localPosition = pos;
	}

	public void MoveTo(Vector2 delta)
	{
		var currentTimeScale = Time.timeScale;
		if (Mathf.Approximately(currentTimeScale, 0f)) return;

		// Dividing by timeScale turns scaled frame time back into real time, so at scale 0.5 a
		// node still covers its full distance. At scale 0 the move is skipped to avoid dividing by
		// zero.
		float time = Time.deltaTime * (1 / currentTimeScale);
		tf.localPosition += new Vector3(delta.x * time, delta.y * time, 0f);
	}

	// Delay 에서 재생해주는 Target 끝 부분 데드존 Collider
	void OnCollisionEnter2D (Collision2D other)
	{
		var tagName = other.collider.tag;
		if (tagName.Equals("DeadZone"))
		{
			detector.DeadZoneEnter(index);
		}
		else if (tagName.Equals ("Target"))
		{
			detector.TargetEnter(index);
		}
	}

	void OnCollisionExit2D (Collision2D other)
	{
		if (other.collider.tag.Equals ("Target"))
		{
			detector.TargetExit(index);
		}

	}
}
