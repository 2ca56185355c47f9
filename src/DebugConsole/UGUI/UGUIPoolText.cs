/*
 * Pools Text controls for console output; each new control is a bare GameObject holding a Text
 * that uses the shared default font.
 */
using UnityEngine;
using UnityEngine.UI;


namespace RENNOTIA.DebugConsole.UGUI
{
	[AddComponentMenu("")]
	internal class UGUIPoolText : UGUIPool<Text>
	{
		[SerializeField] UGUIResources _resources;

		public UGUIPoolText() { }

		protected override void OnAwake()
		{
			base.OnAwake();
			if (this._resources == null)
			{
				this._resources = UGUIResources.GetInstance();
			}
		}

		protected override Text CreateControl()
		{
			return this.CreateOutputMessage(this._resources.DefaultFont);
		}

		protected override void SetText(Text control, string text)
		{
			control.text = text;
		}

		private Text CreateOutputMessage(Font font)
		{
			// The RectTransform stretches along the parent's bottom edge: anchors run from (0,0)
			// to (1,0) and the pivot is bottom-centre, so a zero sizeDelta gives the parent's full
			// width and zero height.
			GameObject content = new GameObject("OutputContent", typeof(CanvasRenderer));
			RectTransform rect = content.AddComponent<RectTransform>();

			rect.pivot = new Vector2(0.5f, 0f);
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = new Vector2(1, 0f);
			rect.anchoredPosition = Vector2.zero;
			rect.sizeDelta = Vector2.zero;

			Text result = content.AddComponent<Text>();
			result.font = font;
			return result;
		}
	}
}
