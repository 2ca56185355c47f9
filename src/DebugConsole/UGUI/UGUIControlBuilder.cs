using UnityEngine;
using UnityEngine.UI;


namespace RENNOTIA.DebugConsole.UGUI
{
	/// <summary>
	/// Builds the plain UI controls of the debug panels in code.
	/// </summary>
	internal static class UGUIControlBuilder
	{
		/// <summary>
		/// A sliced-sprite button with a centred label child; 'parent' may be null.
		/// </summary>
		public static LabeledButton CreateButton(Transform parent, Sprite sprite, Font font, string text, Color color)
		{
			GameObject buttonObject = new GameObject("Button", typeof(RectTransform));
			buttonObject.transform.SetParent(parent, false);

			Image image = buttonObject.AddComponent<Image>();
			image.sprite = sprite;
			image.type = Image.Type.Sliced;

			GameObject labelObject = new GameObject("Text", typeof(RectTransform));
			labelObject.transform.SetParent(buttonObject.transform, false);
			Text label = labelObject.AddComponent<Text>();
			label.font = font;
			label.text = text;
			label.color = color;
			label.alignment = TextAnchor.MiddleCenter;

			LabeledButton button = buttonObject.AddComponent<LabeledButton>();
			button.targetGraphic = image;
			button.Label = label;
			return button;
		}

		/// <summary>
		/// Makes 'go' an overlay canvas drawn above the game's own UI that receives pointer events.
		/// </summary>
		public static Canvas CreateCanvas(GameObject go)
		{
			Canvas canvas = go.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			canvas.sortingOrder = short.MaxValue;
			go.AddComponent<GraphicRaycaster>();
			return canvas;
		}
	}
}
