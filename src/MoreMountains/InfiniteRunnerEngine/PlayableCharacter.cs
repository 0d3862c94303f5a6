using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// Base of the playable characters: finds its body and animator, measures the distance to the ground,
	/// checks the level's death condition and receives the input calls that the InputManager forwards.
	/// </summary>
	public class PlayableCharacter : MonoBehaviour
	{
		/// the distance between the bottom of the character and the ground below, -1 when there is none in reach
		public float DistanceToTheGround { get; protected set; }

		protected Vector3 _initialPosition;
		protected bool _grounded;
		protected Animator _animator;
		protected RigidbodyInterface _rigidbodyInterface;
		/// how far down the ground is looked for
		protected float _distanceToTheGroundRaycastLength = 50f;
		/// below this distance to the ground the character counts as grounded
		protected float _groundDistanceTolerance = 0.05f;
		/// the speed (units per second) at which ResetPosition brings the character back to its initial x
		protected float _resetPositionSpeed = 2f;

		/// <summary>
		/// Characters are set up in Awake, since the LevelManager starts them right after instantiating them.
		/// </summary>
		protected virtual void Awake()
		{
			Initialize();
		}

		protected virtual void Initialize()
		{
			_rigidbodyInterface = GetComponent<RigidbodyInterface>();
			if (_animator == null)
			{
				_animator = GetComponentInChildren<Animator>();
			}
			_initialPosition = transform.position;
			DistanceToTheGround = -1;
		}

		/// <summary>
		/// Nothing left to set up once Initialize has run; subclasses add their own start.
		/// </summary>
		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
			ComputeDistanceToTheGround();
			CheckDeathConditions();
		}

		/// <summary>
		/// The animators follow the body, which moves on the physics step.
		/// </summary>
		protected virtual void FixedUpdate()
		{
			UpdateAnimator();
		}

		public virtual void SetInitialPosition(Vector3 initialPosition)
		{
			_initialPosition = initialPosition;
		}

		/// <summary>
		/// Casts down from the centre of the character to the Ground layer and decides whether it stands on it.
		/// </summary>
		protected virtual void ComputeDistanceToTheGround()
		{
			Bounds bounds = GetPlayableCharacterBounds();
			RaycastHit hit = MMDebug.Raycast3D(bounds.center, Vector3.down, _distanceToTheGroundRaycastLength + bounds.extents.y,
				1 << LayerMask.NameToLayer("Ground"), Color.gray, false);
			// a miss comes back with no normal
			DistanceToTheGround = hit.normal == Vector3.zero ? -1 : Mathf.Max(0f, hit.distance - bounds.extents.y);
			_grounded = DetermineIfGroudedConditionsAreMet();
		}

		protected virtual bool DetermineIfGroudedConditionsAreMet()
		{
			return DistanceToTheGround != -1 && DistanceToTheGround <= _groundDistanceTolerance;
		}

		/// <summary>
		/// The character dies (as out of bounds) once the level finds its bounds in the death zone; outside a level
		/// (no LevelManager) it never dies.
		/// </summary>
		protected virtual void CheckDeathConditions()
		{
			if (LevelManager.IsExist() && LevelManager.Instance.CheckDeathCondition(GetPlayableCharacterBounds()))
			{
				LevelManager.Instance.KillCharacter(this);
			}
		}

		/// <summary>
		/// The collider's bounds, else the renderer's, else a point at the character's position.
		/// </summary>
		public virtual Bounds GetPlayableCharacterBounds()
		{
			Collider characterCollider = GetComponent<Collider>();
			if (characterCollider != null)
			{
				return characterCollider.bounds;
			}
			Renderer characterRenderer = GetComponentInChildren<Renderer>();
			if (characterRenderer != null)
			{
				return characterRenderer.bounds;
			}
			return new Bounds(transform.position, Vector3.zero);
		}

		protected virtual void UpdateAnimator()
		{
			if (_animator != null)
			{
				UpdateAllMecanimAnimators();
			}
		}

		protected virtual void UpdateAllMecanimAnimators()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "Grounded", _grounded);
			if (_rigidbodyInterface != null)
			{
				MMAnimator.UpdateAnimatorFloat(_animator, "VerticalSpeed", _rigidbodyInterface.Velocity.y);
			}
		}

		/// <summary>
		/// In a level that scrolls past the character, brings a grounded character that was pushed aside back
		/// towards its initial x.
		/// </summary>
		protected virtual void ResetPosition()
		{
			if (!_grounded || Mathf.Approximately(transform.position.x, _initialPosition.x))
			{
				return;
			}
			Vector3 position = transform.position;
			position.x = Mathf.MoveTowards(position.x, _initialPosition.x, _resetPositionSpeed * Time.deltaTime);
			if (_rigidbodyInterface != null)
			{
				_rigidbodyInterface.MovePosition(position);
			}
			else
			{
				transform.position = position;
			}
		}

		/// <summary>
		/// Fed by the physics and by the other objects that send "OnTriggerEnter" to the character.
		/// </summary>
		protected virtual void OnTriggerEnter(Collider other)
		{
			TriggerEnter(other.gameObject);
		}

		/// <summary>
		/// The same for a character that lives in 2-D (SBall and its blocks).
		/// </summary>
		protected virtual void OnTriggerEnter2D(Collider2D other)
		{
			TriggerEnter(other.gameObject);
		}

		protected virtual void TriggerEnter(GameObject collidingObject)
		{
		}

		/// <summary>
		/// Called by the LevelManager on a new chapter and on a revive, once the character stands at its
		/// initial position: the ground is measured again.
		/// </summary>
		public virtual void StartChapter()
		{
			_grounded = false;
			DistanceToTheGround = -1;
		}

		public virtual void Revive()
		{
			StartChapter();
		}

		/// <summary>
		/// Called by the LevelManager's KillCharacter (not the other way round): the body stops.
		/// The character stays in the level, to be revived.
		/// </summary>
		public virtual void Die()
		{
			if (_rigidbodyInterface != null)
			{
				_rigidbodyInterface.Velocity = Vector3.zero;
			}
		}

		public virtual void OutOfBoundDie()
		{
			if (_rigidbodyInterface != null)
			{
				_rigidbodyInterface.Velocity = Vector3.zero;
			}
		}

		// Input, forwarded by the InputManager; each character reacts to the ones it uses.
		public virtual void FeverButtonDown() { }
		public virtual void OnTouchStart() { }
		public virtual void OnTouchEnd() { }
		public virtual void MainActionStart() { }
		public virtual void MainActionOngoing() { }
		public virtual void MainActionEnd() { }
		public virtual void LeftStart() { }
		public virtual void LeftOngoing() { }
		public virtual void LeftEnd() { }
		public virtual void RightStart() { }
		public virtual void RightOngoing() { }
		public virtual void RightEnd() { }
		public virtual void UpStart() { }
		public virtual void UpOngoing() { }
		public virtual void UpEnd() { }
		public virtual void DownStart() { }
		public virtual void DownOngoing() { }
		public virtual void DownEnd() { }
	}
}
