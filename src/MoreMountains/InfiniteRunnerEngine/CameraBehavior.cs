using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// Moves the main camera after the playing character, at an offset chosen by the state, shakes it on hits and
	/// turns it around the character in photo mode. Sits on the main camera, beside its MobileBlur.
	/// </summary>
	public class CameraBehavior : Singleton<CameraBehavior>
	{
		/// IDLE stays where it is; FOLLOW keeps the offset exactly; SMOOTH_FOLLOW eases to it; ACROBATIC_JUMP eases
		/// to a side view that looks at the character; ROCKET eases to a higher, farther view
		public enum CameraState { IDLE, FOLLOW, SMOOTH_FOLLOW, ACROBATIC_JUMP, ROCKET }
		/// NULL freezes the camera (the tutorial does while it stops the player); ON_FIXEDUPDATE follows each physics step
		public enum UpdateState { NULL, ON_FIXEDUPDATE }

		/// the camera's place relative to the character while running
		public Vector3 FollowOffset = new Vector3(0f, 3f, -6f);
		/// the side view during trick jumps, on the right when isRightTurn (x mirrored otherwise)
		public Vector3 AcrobaticOffset = new Vector3(4f, 2f, -3f);
		/// the view while the rocket flies
		public Vector3 RocketOffset = new Vector3(0f, 5f, -9f);
		/// the point looked at in the side view, relative to the character
		public Vector3 LookAtOffset = new Vector3(0f, 1f, 0f);
		/// how fast the smooth states catch up, and how fast the offset and the rotation change between states
		public float SmoothSpeed = 3f;

		public CameraState currentState = CameraState.IDLE;
		public UpdateState updateState = UpdateState.ON_FIXEDUPDATE;
		public bool isRightTurn;

		protected Vector3 _zoomOffset;
		protected Vector3 _basePosition;
		protected Quaternion _followRotation;
		/// x amplitude, y seconds left, z amplitude lost per second
		protected Vector3 _shake;

		protected override void Awake()
		{
			base.Awake();
			_followRotation = transform.rotation;
			_basePosition = transform.position;
			_zoomOffset = FollowOffset;
		}

		public virtual void ChangeState(CameraState newState)
		{
			currentState = newState;
		}

		/// <summary>
		/// Starts following from the running offset again.
		/// </summary>
		public virtual void InitZoomPosition()
		{
			_zoomOffset = FollowOffset;
		}

		/// <summary>
		/// Shakes the camera: x the amplitude, y the duration in seconds, z the amplitude lost per second.
		/// </summary>
		public virtual void Shake(Vector3 shakeParameters)
		{
			_shake = shakeParameters;
		}

		/// <summary>
		/// Places the camera at once where the current state wants it (after a revive).
		/// </summary>
		public virtual void SetCameraPositionToPlayer()
		{
			Transform target = Target();
			if (target == null)
			{
				return;
			}
			_zoomOffset = TargetOffset();
			_basePosition = target.position + _zoomOffset;
			transform.position = _basePosition;
			transform.rotation = TargetRotation(target);
		}

		/// <summary>
		/// Photo mode: turns the camera around the character by angle degrees about axis.
		/// </summary>
		public virtual void RotateAroundToPlayer(Vector3 axis, float angle)
		{
			Transform target = Target();
			if (target != null)
			{
				transform.RotateAround(target.position, axis, angle);
			}
		}

		protected virtual void FixedUpdate()
		{
			if (updateState == UpdateState.ON_FIXEDUPDATE)
			{
				UpdateCamera(Time.deltaTime);
			}
		}

		protected virtual void UpdateCamera(float deltaTime)
		{
			Transform target = Target();
			if (currentState == CameraState.IDLE || target == null)
			{
				return;
			}
			_zoomOffset = Vector3.Lerp(_zoomOffset, TargetOffset(), deltaTime * SmoothSpeed);
			Vector3 desired = target.position + _zoomOffset;
			_basePosition = currentState == CameraState.FOLLOW ? desired : Vector3.Lerp(_basePosition, desired, deltaTime * SmoothSpeed);
			transform.position = _basePosition + ShakeOffset(deltaTime);
			transform.rotation = Quaternion.Slerp(transform.rotation, TargetRotation(target), deltaTime * SmoothSpeed);
		}

		protected virtual Vector3 TargetOffset()
		{
			switch (currentState)
			{
				case CameraState.ACROBATIC_JUMP:
					return new Vector3(isRightTurn ? AcrobaticOffset.x : -AcrobaticOffset.x, AcrobaticOffset.y, AcrobaticOffset.z);
				case CameraState.ROCKET:
					return RocketOffset;
				default:
					return FollowOffset;
			}
		}

		/// <summary>
		/// The side view looks at the character; the other states keep the camera's own rotation from the scene.
		/// </summary>
		protected virtual Quaternion TargetRotation(Transform target)
		{
			if (currentState != CameraState.ACROBATIC_JUMP)
			{
				return _followRotation;
			}
			Vector3 direction = target.position + LookAtOffset - transform.position;
			return direction == Vector3.zero ? transform.rotation : Quaternion.LookRotation(direction, Vector3.up);
		}

		protected virtual Vector3 ShakeOffset(float deltaTime)
		{
			if (_shake.y <= 0f || _shake.x <= 0f)
			{
				return Vector3.zero;
			}
			_shake.y -= deltaTime;
			_shake.x = Mathf.Max(0f, _shake.x - _shake.z * deltaTime);
			return new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * _shake.x;
		}

		/// <summary>
		/// The character being played, if a level holds one.
		/// </summary>
		protected virtual Transform Target()
		{
			if (!LevelManager.IsExist() || LevelManager.Instance.CurrentPlayingCharacter == null)
			{
				return null;
			}
			return LevelManager.Instance.CurrentPlayingCharacter.transform;
		}
	}
}
