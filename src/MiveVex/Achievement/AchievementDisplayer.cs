/*
 * Listens for achievement display events and fills a child notice with the achievement's title,
 * the title's tint, its icon and its target, then plays its unlock sound if it has one. Each new
 * event stops any running display coroutine before starting another, so the latest achievement is
 * the one left showing. Listening starts on enable and stops on disable.
 */
using MiveVex.Event;
using MoreMountains.InfiniteRunnerEngine;
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex.Achievement
{
	public class AchievementDisplayer : MonoBehaviour, EventListener<AchievementDisplayEvent>
	{
		[Header("Achievements")]
		public float AchievementDisplayDuration = 5f;

		public float AchievementFadeDuration = 0.2f;

		private AchievementDisplayItem displayItem;

		private CanvasGroup achievementCanvasGroup;

		public StringBuilder sb;

		/// <summary>
		/// Both lookups search this object and its children and take the first match. The notice
		/// starts fully opaque.
		/// </summary>
		private void Awake()
		{
			this.displayItem = base.GetComponentInChildren<AchievementDisplayItem>();
			this.achievementCanvasGroup = base.GetComponentInChildren<CanvasGroup>();
			this.sb = new StringBuilder();
			this.achievementCanvasGroup.alpha = 1f;
		}

		/// <summary>
		/// Has three cases. At or above the maximum, the back image takes the given color and the
		/// handle hides. At or below the minimum, the back turns white and the handle hides. In
		/// between, the handle shows the current value as text: with min 0, max 10 and current 4,
		/// the handle reads 4. The range is assigned before the value, so the value is clamped
		/// against the new range.
		/// </summary>
		private void SetSliderValue(Slider slider, Image maxValueBack, float currentValue, float minValue, float maxValue, Color maxValueBackColor)
		{
			if (currentValue >= maxValue)
			{
				maxValueBack.color = maxValueBackColor;
				slider.handleRect.gameObject.SetActive(false);
			}
			else if (currentValue <= minValue)
			{
				maxValueBack.color = Color.white;
				slider.handleRect.gameObject.SetActive(false);
			}
			else
			{
				maxValueBack.color = Color.white;
				slider.handleRect.gameObject.SetActive(true);
				slider.handleRect.GetComponentInChildren<TextMeshProUGUI>().text = currentValue.ToString();
			}
			slider.minValue = minValue;
			slider.maxValue = maxValue;
			slider.value = currentValue;
		}

		/// <summary>
		/// Every field is set before the single yield, so all of the work happens inside the
		/// StartCoroutine call.
		/// </summary>
		private IEnumerator DisplayAchievement(SnowRunAchievement achievement)
		{
			this.displayItem.Title.text = achievement.TitleWithCount;

			// The four BreakColor types tint the title with runtime color sets 0 to 3 at full
			// alpha. Every other type resets the title to white, so an earlier tint never carries
			// over.
			switch (achievement.eventType)
			{
				case AchievementGameEventType.BreakColor1:
					displayItem.Title.color = MiveVexUtil.GetAlphaColor(ThemeManager.Instance.runtimeColorSets[0].color, 1f);
					break;
				case AchievementGameEventType.BreakColor2:
					displayItem.Title.color = MiveVexUtil.GetAlphaColor(ThemeManager.Instance.runtimeColorSets[1].color, 1f);
					break;
				case AchievementGameEventType.BreakColor3:
					displayItem.Title.color = MiveVexUtil.GetAlphaColor(ThemeManager.Instance.runtimeColorSets[2].color, 1f);
					break;
				case AchievementGameEventType.BreakColor4:
					displayItem.Title.color = MiveVexUtil.GetAlphaColor(ThemeManager.Instance.runtimeColorSets[3].color, 1f);
					break;
				default:
					displayItem.Title.color = Color.white;
					break;
			}

			// Without an unlocked image, the icon keeps the sprite from the previous achievement.
			if (achievement.UnlockedImage != null)
			{
				this.displayItem.Icon.sprite = achievement.UnlockedImage;
			}
			this.displayItem.ThreeStarText.text = achievement.ProgressTarget.ToString();

			if (achievement.UnlockedSound != null)
			{
				SoundManager.Instance.PlaySoundOneTime(achievement.UnlockedSound, new Vector3?(Vector3.zero));
			}

			yield return null;
		}

		public void OnEvent(AchievementDisplayEvent eventType)
		{
			// Events are ignored when Awake found no display item.
			if (this.displayItem != null)
			{
				base.StopAllCoroutines();
				base.StartCoroutine(DisplayAchievement(eventType.achievement));
			}
		}

		protected virtual void OnEnable()
		{
			EventRegister.EventStartListening<AchievementDisplayEvent>(this);
		}

		protected virtual void OnDisable()
		{
			EventRegister.EventStopListening<AchievementDisplayEvent>(this);
		}
	}
}
