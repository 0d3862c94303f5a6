/*
 * Reacts to an object entering, staying in and leaving a trigger area, and applies one of three
 * effects chosen by areaType: a one-off jump, continuous acceleration, or acceleration followed by
 * a jump on exit. OnAreaDetected runs its enter effect once until OnRespawn clears isOn. It also
 * caches the player's RigidbodyInterface and SnowBoardPlayer, looking in parents when the entered
 * object lacks them. OnAreaStay and OnAreaExit reuse those cached components, filling them from
 * the target's parents if they are still null.
 */
using UnityEngine;
using MoreMountains.Tools;
using MiveVex.State;
using MiveVex;
using MiveVex.Event;
using MiveVex.Achievement;
using MoreMountains.InfiniteRunnerEngine;

public class AreaEffector : ResetableGameObject, IEventPlay
{
	public enum AreaType { JUMP, ACCEL, CONTINUE_JUMP_SLOPE_PER_FRAME };
	public AreaType areaType;

	/// <summary>
	/// Only the direction matters, because it is normalized before use; with the defaults (0,0,1)
	/// and 10 the applied velocity is (0,0,10).
	/// </summary>
	public Vector3 velocityDirection = new Vector3(0, 0, 1);
	public float velocityLength = 10;

	public bool isAcrobatic;
	public JumpState.JumpRotateType jumpRotateType;

	/// <summary>
	/// Latches on the first detection so that enter effects fire once per life; only OnRespawn
	/// clears it.
	/// </summary>
	bool isOn;

	public override void OnRespawn()
	{
		base.OnRespawn();
		isOn = false;
	}

	GameObject player;
	RigidbodyInterface ri;
  SnowBoardPlayer sbp;

	public void OnAreaDetected(GameObject gameObject, GameObject myObject)
	{
		if (!isOn)
		{
			isOn = true;

			player = gameObject;

      ri = player.GetComponent<RigidbodyInterface>();
      sbp = player.GetComponent<SnowBoardPlayer>();

      if (sbp == null)
      {
        sbp = player.GetComponentInParent<SnowBoardPlayer>();
      }

			if (ri == null)
			{
				ri = player.GetComponentInParent<RigidbodyInterface>();
			}

			// On entry, ACCEL only records the achievement and plays a sound; the push itself is
			// applied every stay callback.
			if (areaType == AreaType.ACCEL)
			{
				EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(AchievementGameEventType.UseAccelPanel, 1, AchievementTypes.AddProgress));

				SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.AccelPedal, player.transform.position);
			}
			else if (areaType == AreaType.JUMP)
			{
				EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(AchievementGameEventType.UseJumpPanel, 1, AchievementTypes.AddProgress));

				sbp.JumpByAreaEffector(velocityDirection.normalized * velocityLength, false, isAcrobatic, jumpRotateType);

				if (!isAcrobatic)
				{
					SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.JumpPedal, player.transform.position);
				}
			}
			else if (areaType == AreaType.CONTINUE_JUMP_SLOPE_PER_FRAME)
			{
				// This type counts as an accel panel use and pushes like ACCEL while inside; its
				// jump is delivered in OnAreaExit.
				EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(AchievementGameEventType.UseAccelPanel, 1, AchievementTypes.AddProgress));
			}
		}
	}

	public void OnAreaStay(GameObject targetObject, GameObject myObject)
	{
    if (sbp == null)
    {
      sbp = targetObject.GetComponentInParent<SnowBoardPlayer>();
    }

    if (ri == null)
    {
      ri = targetObject.GetComponentInParent<RigidbodyInterface>();
    }

		if (areaType == AreaType.ACCEL || areaType == AreaType.CONTINUE_JUMP_SLOPE_PER_FRAME)
		{
			// The check is on ri, but the push goes through sbp's current state.
			if (ri != null)
			{
        sbp.CurrentState().OnAreaStay(velocityDirection.normalized * velocityLength, 20);
      }
		}
	}
 
	public void OnAreaExit(GameObject targetObject)
	{
		// Penguins are handled before the player lookup, whatever the areaType: they get the
		// velocity set directly and start their delayed jump.
		if(targetObject.layer == LayerMask.NameToLayer("Penguin"))
		{
			targetObject.GetComponent<Rigidbody>().velocity = velocityDirection.normalized * velocityLength;
			targetObject.GetComponent<PenguinAI>().ChangeToJump();
		}
		else
		{
      if(sbp == null)
      {
        sbp = targetObject.GetComponentInParent<SnowBoardPlayer>();
      }

      if(ri == null)
      {
        ri = targetObject.GetComponentInParent<RigidbodyInterface>();
      }

      if(areaType == AreaType.CONTINUE_JUMP_SLOPE_PER_FRAME)
      {
				// The exit jump always passes false for the acrobatic flag, unlike the JUMP panel.
				sbp.JumpByAreaEffector(velocityDirection.normalized * velocityLength, false, false, jumpRotateType);
			}
		}
	}
}
