using UnityEngine;
using UnityEngine.UI;


namespace RENNOTIA.DebugConsole.UGUI
{
	/// <summary>
	/// A button that keeps a reference to the text showing its label.
	/// </summary>
	[AddComponentMenu("")]
	internal class LabeledButton : Button
	{
		[SerializeField] Text _label;

		public Text Label
		{
			get { return this._label; }
			set { this._label = value; }
		}
	}
}
