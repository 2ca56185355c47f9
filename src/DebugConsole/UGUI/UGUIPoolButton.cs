/*
 * Pools labeled buttons: new ones take the shared sprite and font, text goes to the label, and
 * recycled ones lose their click handlers.
 */
using UnityEngine;
using UnityEngine.UI;


namespace RENNOTIA.DebugConsole.UGUI
{
	[AddComponentMenu("")]
	internal class UGUIPoolButton : UGUIPool<LabeledButton>
	{
		[SerializeField] UGUIResources _resources;

		public UGUIPoolButton() { }

		protected override void OnAwake()
		{
			base.OnAwake();
			// Falls back to the shared resources when none were assigned, so CreateControl has a
			// sprite and font to build with.
			if (this._resources == null)
			{
				this._resources = UGUIResources.GetInstance();
			}
		}

		protected override LabeledButton CreateControl()
		{
			return UGUIControlBuilder.CreateButton(null, this._resources.UISprite, this._resources.DefaultFont, string.Empty, Color.black);
		}

		protected override void SetText(LabeledButton control, string text)
		{
			control.Label.text = text;
		}

		protected override void OnRecycleChild(Transform child)
		{
			base.OnRecycleChild(child);

			LabeledButton button = child.GetComponent<LabeledButton>();
			if (button != null)
			{
				// Stops a reused button from still running handlers that were added for its
				// earlier message.
				button.onClick.RemoveAllListeners();
			}
		}
	}
}
