/*
 * Base for panels drawn on the shared debug canvas: Awake makes sure the canvas exists and has the
 * subclass build its root object under it, and this component's enable, disable and destroy are
 * mirrored onto that root.
 */
using UnityEngine;
using UnityEngine.UI;


namespace RENNOTIA.DebugConsole.UGUI
{
	internal abstract class UGUIVirtualPanel : MonoBehaviour
	{
		[SerializeField] GameObject _parent;

		/// <summary>
		/// Creates the parent for this virtual panel has a child
		/// </summary>
		protected abstract GameObject CreateParent(Canvas canvas);

		protected UGUIVirtualPanel() { }

		public GameObject Parent { get { return this._parent; } }

		#region Monobehaviour functionality
		protected virtual void Awake()
		{
			if (UGUISharedCanvas.Current == null)
			{
				UGUISharedCanvas.CreateInstance();
			}

			// The subclass receives the canvas and returns the root object that this panel later
			// shows, hides and destroys.
			this._parent = this.CreateParent(UGUISharedCanvas.Current);
		}

		protected virtual void OnDestroy()
		{
			if (this._parent != null)
			{
				Destroy(this._parent);
				this._parent = null;
			}
		}

		protected virtual void OnEnable()
		{
			if (this._parent != null && !this._parent.activeSelf)
			{
				this._parent.SetActive(true);
			}
		}

		protected virtual void OnDisable()
		{
			if (this._parent != null && this._parent.activeSelf)
			{
				this._parent.SetActive(false);
			}
		}
		#endregion
	}
}
