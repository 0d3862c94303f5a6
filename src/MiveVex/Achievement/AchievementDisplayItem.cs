/*
 * Holds the Inspector-set images, title text, three progress sliders and star labels of one
 * achievement notice. The displayer looks this component up among its children and fills in the
 * title, icon and three-star label.
 */
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex.Achievement
{
	public class AchievementDisplayItem : MonoBehaviour
	{
		public Image BackgroundLocked;

		public Image BackgroundUnlocked;

		public Image Icon;

		public TextMeshProUGUI Title;

		public Color SliderFillColor = MiveVexUtil.ConvertColor("6E95ADFF");

		public Slider OneStarProgressSlider;

		public Slider TwoStarProgressSlider;

		public Slider ThreeStarProgressSlider;

		public TextMeshProUGUI OneStarText;

		public Image OneStarBack;

		public TextMeshProUGUI TwoStarText;

		public Image TwoStarBack;

		public TextMeshProUGUI ThreeStarText;

		public Image ThreeStarBack;
	}
}
