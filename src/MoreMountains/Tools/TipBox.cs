using System.Collections;
using UnityEngine;
using TMPro;

namespace MoreMountains.Tools
{
	/// <summary>
	/// A short floating tip ("not enough diamonds", "unlocks at level N") shown over a UI element: the Tip child
	/// rises from one offset of the anchor to another, then hides.
	/// </summary>
	public class TipBox : MonoBehaviour
	{
		public static TipBox Instance { get; private set; }

		/// the floating object, hidden between tips
		public RectTransform Tip;
		public TextMeshProUGUI TipText;

		protected Coroutine _showCoroutine;

		protected virtual void Awake()
		{
			Instance = this;
			if (Tip != null)
			{
				Tip.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Shows text at anchor + offsetFrom, moves it to anchor + offsetTo over duration seconds of real time, then hides
		/// it. A new tip replaces the one shown.
		/// </summary>
		public virtual void ShowMessage(RectTransform anchor, string text, Vector3 offsetFrom, Vector3 offsetTo, float duration)
		{
			Debug.Log(text);
			if (_showCoroutine != null)
			{
				StopCoroutine(_showCoroutine);
			}
			TipText.text = text;
			Tip.gameObject.SetActive(true);
			_showCoroutine = StartCoroutine(Float(anchor.position, offsetFrom, offsetTo, duration));
		}

		protected virtual IEnumerator Float(Vector3 anchorPosition, Vector3 offsetFrom, Vector3 offsetTo, float duration)
		{
			for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
			{
				Tip.position = anchorPosition + Vector3.Lerp(offsetFrom, offsetTo, t / duration);
				yield return null;
			}
			Tip.position = anchorPosition + offsetTo;
			Tip.gameObject.SetActive(false);
			_showCoroutine = null;
		}
	}
}
