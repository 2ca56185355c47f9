using UnityEngine;

using System;

namespace RENNOTIA.DebugConsole.UGUI
{
	/// <summary>
	/// Internal component used store the shared canvas used across all debug display panels
	/// </summary>
	[AddComponentMenu("")]
	internal class UGUISharedCanvas : MonoBehaviour
	{
		#region Exception message constants
		private const string TOOMANY_INSTANCES_EXCEPTION = "Only a single UGUISharedCanvas should exist!";
		#endregion
		private static UGUISharedCanvas _currentInstance;
		[SerializeField] Canvas _canvas;

		/// <summary>
		/// Null when no instance has been registered.
		/// </summary>
		public static Canvas Current { get { return _currentInstance == null ? null : _currentInstance._canvas; } }

		/// <summary>
		/// Creates the singleton instance by using the specified parent (may be null) for this to be added to
		/// </summary>
		public static void CreateInstance(Transform parent = null)
		{
			// Only one shared canvas may exist, so a second call throws.
			if (_currentInstance != null)
			{
				throw new InvalidOperationException(TOOMANY_INSTANCES_EXCEPTION);
			}

			GameObject container = new GameObject("DEBUG-SharedCanvas");
			// The canvas survives scene loads, so panels in later scenes share it.
			DontDestroyOnLoad(container);

			if (parent != null)
			{
				container.transform.SetParent(parent, false);
			}

			// AddComponent runs Awake here, which builds the canvas and registers the instance.
			_currentInstance = container.AddComponent<UGUISharedCanvas>();
		}

		public UGUISharedCanvas() { }

		protected void Awake()
		{
			if (_currentInstance != null)
			{
				throw new InvalidOperationException(TOOMANY_INSTANCES_EXCEPTION);
			}

			_currentInstance = this;
			this._canvas = UGUIControlBuilder.CreateCanvas(this.gameObject);
		}

		protected void OnDestroy()
		{
			if (_currentInstance == this)
			{
				_currentInstance = null;
			}
		}

		protected void OnEnable()
		{
			// Re-enabling an instance makes it current again, even if another one was registered.
			_currentInstance = this;
		}
	}
}
