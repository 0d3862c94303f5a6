/*
 * Drives a runner character that jumps a limited number of times between landings; its last
 * allowed jump may instead swing from a rope anchored on ground geometry. Update refreshes
 * grounding, refills jumps on landing and keeps an active swing going. For a hang, IsHangable
 * casts from a hand and creates an anchor, PrepareHang sets up a DistanceJoint2D to it, and HangTo
 * shortens the rope each frame. HangEndMotion tears the rope down once the hand swings nearly
 * level ahead of the anchor or the button is released.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.Tools;
namespace MoreMountains.InfiniteRunnerEngine
{
	// このクラスはPlayableCharacterを継承しています
	public class RocatJumper : PlayableCharacter
	{
		public float JumpForce = 20;
		public int NumberOfJumpsAllowed = 2;
		public float JumpReleaseSpeed = 50;
		public float CooldownBetweenJumps;
		public bool JumpsAllowedWhenGroundedOnly;

		/// <summary>
		/// Jumps remaining before the next landing; refilled in Update and decremented in Jump.
		/// </summary>
		public int _numberOfJumpsLeft;

		public enum STATE
		{
			Run,
			Jump,
			Hang,
			HangEnd
		};

		/// <summary>
		/// Hang blocks further jumps; landing always returns the state to Run.
		/// </summary>
		protected STATE state = STATE.Run;
		protected float _lastJumpTime;


		[Header("Death Zone")]
		[Space(10)]
		public GameObject LeftHand;
		public GameObject RightHand;
		public GameObject HangPointPrefab;
		/// <summary>
		/// Anchor of the current swing, parented to the hit collider so it follows that collider;
		/// destroyed in RemoveHang.
		/// </summary>
		GameObject LastHangPoint;
		/// <summary>
		/// Toggled in Jump after a successful hang test, so successive hangs alternate the rope
		/// hand.
		/// </summary>
		bool isRightHand = false;
		/// <summary>
		/// Multiplies the rope length every frame of a swing, so values below 1 reel the character
		/// in.
		/// </summary>
		public float ReduceHangDistancePercentPerframe;
		public float HangForce;

		//---------------------------
		//　　初期化処理
		//---------------------------
		protected override void Start()
		{
			// Does not call base.Start(); only the jump timer is set here.
			_lastJumpTime = Time.time;
		}



		//---------------------------
		//　　アップデート
		//---------------------------
		protected override void Update()
		{
			// Grounding is recomputed first because _grounded is read further down this frame.
			ComputeDistanceToTheGround();
			UpdateAnimator();
			ResetPosition();
			CheckDeathConditions();

			// 着地しているとき 
			if (_grounded)
			{
				// Landing mid-swing removes the anchor, both rope lines and the joint.
				if (state == STATE.Hang)
				{
					RemoveHang();
				}
				state = STATE.Run;

				// ジャンプの許容回数を再設定  // 連続ジャンプを防ぐためにジャンプした直後は 0.02s までは回数が再設定されないような条件式を用意
				if ((Time.time - _lastJumpTime > 0.02f))
				{
					_numberOfJumpsLeft = NumberOfJumpsAllowed;
				}
			}

			// Keeps shortening the rope and testing for the end of the swing every frame of a
			// hang.
			if (state == STATE.Hang)
			{
				HangTo();
			}
		}

		protected void RemoveHang()
		{
			if (LastHangPoint != null)
			{
				Destroy(LastHangPoint.gameObject);
				LastHangPoint = null;
			}
			LeftHand.GetComponent<LineRenderer>().enabled = false;
			RightHand.GetComponent<LineRenderer>().enabled = false;
			// The joint component is only disabled, so the next hang reuses it.
			GetComponent<DistanceJoint2D>().enabled = false;

		}



		protected override void UpdateAllMecanimAnimators()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "Grounded", _grounded);
			MMAnimator.UpdateAnimatorFloat(_animator, "VerticalSpeed", _rigidbodyInterface.Velocity.y);
		}

		public override void MainActionStart()
		{
			Jump();
		}


		// ジャンプ関数
		public virtual void Jump()
		{
			// No jumps while swinging; releasing the button ends a swing instead.
			if (state == STATE.Hang)
			{
				return;
			}
			if ((JumpsAllowedWhenGroundedOnly) && (!_grounded))
			{
				return;
			}
			if (_numberOfJumpsLeft == 0)
			{
				return;
			}

			// ジャンプクールタイム内は作動させない
			if ((Time.time - _lastJumpTime < CooldownBetweenJumps) && (_numberOfJumpsLeft != NumberOfJumpsAllowed))
			{
				return;
			}
			_lastJumpTime = Time.time;
			_numberOfJumpsLeft--;

			// 落下中の速度をリセットする
			if (_rigidbodyInterface.Velocity.y < 0.0f)
				_rigidbodyInterface.Velocity = Vector3.zero;

			// The last allowed jump becomes a hang when ground lies within reach of the hand;
			// otherwise it is an ordinary jump.
			if (_numberOfJumpsLeft == 0)
			{
				// On a hit, IsHangable also creates LastHangPoint, which PrepareHang reads.
				if (IsHangable())
				{ 
					isRightHand = !isRightHand;   
					PrepareHang();
					HangTo();
					SetAnimatorToHang(isRightHand);
					MMEventManager.TriggerEvent(new MMGameEvent("Hang"));
					_lastJumpTime = Time.time;
					state = STATE.Hang;
				}
				else
				{
					MMAnimator.UpdateAnimatorTrigger(_animator, "Jump");
					_rigidbodyInterface.AddForce(Vector3.up * JumpForce, ForceMode.Force);
					MMEventManager.TriggerEvent(new MMGameEvent("Jump"));
					_lastJumpTime = Time.time;
					state = STATE.Jump;

				}
				return;
			}

			MMAnimator.UpdateAnimatorTrigger(_animator, "Jump");
			// ジャンプの力を加える（自由落下に任せた場合、重力の影響を受け適切な飛距離をキープできないため）
			_rigidbodyInterface.AddForce(Vector3.up * JumpForce, ForceMode.Force);
			MMEventManager.TriggerEvent(new MMGameEvent("Jump"));
			_lastJumpTime = Time.time;
			state = STATE.Jump;

		}
		protected void SetAnimatorToHang(bool isRight)
		{
			if (isRight)
			{
				MMAnimator.UpdateAnimatorTrigger(_animator, "HangRight");

			}
			else
			{
				MMAnimator.UpdateAnimatorTrigger(_animator, "HangLeft");
			}
		}

		protected RaycastHit2D IsHangable()
		{
			GameObject Hand = isRightHand ? RightHand : LeftHand;
			Vector3 HandP = Hand.transform.position;
			// The cast runs 10 units right and 10 units up from the hand, a 45-degree diagonal
			// about 14.1 units long.
			Vector3 sideP = new Vector3(Hand.transform.position.x + 10, Hand.transform.position.y + 10, Hand.transform.position.z);
			int layerMask = 1 << LayerMask.NameToLayer("Ground");
			RaycastHit2D hit = Physics2D.Linecast(HandP, sideP, layerMask);
			// RaycastHit2D converts to true only when a collider was hit, so the hit itself serves
			// as the hangable answer.
			if (hit)
			{
				LastHangPoint = CreateHangPoint(hit.point, hit.transform);
			}
			return hit;
		}

		protected GameObject CreateHangPoint(Vector3 positionCreate, Transform parent)
		{
			GameObject obj = Instantiate(HangPointPrefab, positionCreate, transform.rotation);
			obj.transform.SetParent(parent);
			return obj;
		}

		protected void PrepareHang()
		{
			GameObject Hand = isRightHand ? RightHand : LeftHand;
			Vector3 HandP = Hand.transform.position;
			Vector3 PointP = LastHangPoint.transform.position;
			DistanceJoint2D joint = GetComponent<DistanceJoint2D>();
			joint.anchor = Hand.transform.localPosition;
			joint.connectedAnchor = PointP;
			joint.maxDistanceOnly = false;
			// The rope length is set by hand to the current hand-to-anchor distance, and with
			// maxDistanceOnly off the joint keeps that length rigid rather than slack.
			joint.autoConfigureDistance = false;
			joint.distance = Vector3.Distance(HandP, PointP);
			joint.enabled = true;
			// A sideways push starts the swing forward.
			this._rigidbodyInterface.AddForce(Vector3.right * HangForce, ForceMode.Force);
		}

		protected void HangTo()
		{
			if (LastHangPoint == null)
			{
				return;
			}
			else
			{
				GameObject Hand = isRightHand ? RightHand : LeftHand;
				Vector3 HandP = Hand.transform.position;
				Vector3 PointP = LastHangPoint.transform.position;
				// Draws the rope from the holding hand to the anchor.
				Vector3[] renderPoints = { HandP, PointP };
				Hand.GetComponent<LineRenderer>().SetPositions(renderPoints);
				DistanceJoint2D joint = GetComponent<DistanceJoint2D>();
				// Anchors are refreshed each frame because both the hand and the anchor can move.
				joint.anchor = Hand.transform.localPosition;
				joint.connectedAnchor = PointP;
				// Example: with distance 4 and a factor of 0.95, the next frames give 3.8 and then
				// 3.61.
				joint.distance = joint.distance * ReduceHangDistancePercentPerframe;
				if (isRightHand)
				{
					LeftHand.GetComponent<LineRenderer>().enabled = false;
					RightHand.GetComponent<LineRenderer>().enabled = true;
				}
				else
				{
					LeftHand.GetComponent<LineRenderer>().enabled = true;
					RightHand.GetComponent<LineRenderer>().enabled = false;
				}

				// Ends the swing once the direction from anchor to hand is within 15 degrees of
				// straight right, meaning the hand is roughly level with and ahead of the anchor.
				if (Vector3.Angle(Vector3.right, HandP - PointP) < 15.0f)
				{
					state = STATE.HangEnd;
					HangEndMotion();
				}
			}
		}

		protected void HangEndMotion()
		{
			RemoveHang();
			MMAnimator.UpdateAnimatorTrigger(_animator, "HangEnd");
			// Release adds a small upward force of 5.
			this._rigidbodyInterface.AddForce(Vector3.up * 5 , ForceMode.Force);
		}

		//2Dベクトルのデバッグ（Unityのシーンビューから確認するためのメソッド）
		private void DebugRaycasting(Transform StartP, Transform EndP)
		{
			Debug.DrawLine(StartP.position, EndP.position, Color.yellow);
		}

		//ベクトルのデバッグ用オーバーロードメソッド
		private void DebugRaycasting(Vector3 StartP, Vector3 EndP)
		{
			Debug.DrawLine(StartP, EndP, Color.yellow);
		}

		//---------------------------
		//　　ジャンプボタン上昇
		//----------------------------
		public override void MainActionEnd()
		{
			// Run as a coroutine so the slowdown can span several frames.
			StartCoroutine(ButtonUp());
		}



		public virtual IEnumerator ButtonUp()
		{
			// 上昇処理　の場合のみ
			if (state == STATE.Jump)
			{
				// The state is checked once, at release. Example: with JumpReleaseSpeed 50 and a
				// 0.02 s frame, upward speed drops by 1 per frame until it is no longer positive.
				while (_rigidbodyInterface.Velocity.y > 0)
				{
					// 上昇力を JumpReleaseSpeed * Time.deltaTime ずつ計算して下げていく処理 
					// （ジャンプボタンを離している間下がり、0になったとき終了する）
					Vector3 newForce = Vector3.up * (_rigidbodyInterface.Velocity.y - JumpReleaseSpeed * Time.deltaTime);
					_rigidbodyInterface.Velocity = new Vector3(_rigidbodyInterface.Velocity.x, newForce.y, _rigidbodyInterface.Velocity.z);

					yield return 0;
				}
			}
			else if(state == STATE.Hang)
			{
				// Releasing the button mid-swing lets go of the rope.
				state = STATE.HangEnd;
				HangEndMotion();
			}
		}

		protected override bool DetermineIfGroudedConditionsAreMet()
		{
			// A distance of -1 counts as no ground found, never as grounded.
			if (DistanceToTheGround == -1)
			{
				return false;
			}

			if (DistanceToTheGround < _groundDistanceTolerance)
			{
				return true;
			}

			return false;
		}

		protected override void CheckDeathConditions()
		{
			if (LevelManager.Instance.CheckDeathCondition(GetPlayableCharacterBounds()))
			{
				LevelManager.Instance.KillCharacter(this, true);
			}
		}

	}
}
