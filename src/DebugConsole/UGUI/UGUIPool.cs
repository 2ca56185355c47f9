using UnityEngine;
using UnityEngine.UI;

using System;

namespace RENNOTIA.DebugConsole.UGUI
{
	/// <summary>
	/// Base for pools of UI controls. Spare controls wait under an inactive container, so they stay
	/// hidden until they are appended.
	/// </summary>
	internal abstract class UGUIPool<T> : MonoBehaviour where T : UnityEngine.EventSystems.UIBehaviour
	{
		[SerializeField] Transform _poolTransform;
		[SerializeField] int _maxSize;

		protected abstract T CreateControl();

		protected abstract void SetText(T control, string text);

		protected UGUIPool() { }

		protected void Awake()
		{
			GameObject container = new GameObject("ControlPool");
			container.transform.SetParent(this.gameObject.transform, false);
			// The inactive container keeps every pooled control from rendering or taking input.
			container.SetActive(false);

			this._poolTransform = container.transform;
			OnAwake();
		}

		protected virtual void OnAwake() { }

		public int MaxSize
		{
			get { return this._maxSize; }
			// Zero or negative sizes are clamped to 1.
			protected set { this._maxSize = value <= 0 ? 1 : value; }
		}

		/// <summary>
		/// Adds a control to the specified 'parent' and assigns it's text to 'message'
		/// </summary>
		public T Append(Transform parent, string message, int maxPoolSize)
		{
			T control = null;
			Transform recycleTransform = null;

			this.MaxSize = maxPoolSize;
			if (parent == null)
			{
				throw new ArgumentNullException("parent", "The tranform must be non NULL!");
			}

			//If the pool has resource avaliable
			if (this._poolTransform.childCount > 0)
			{
				//Recylcle the re-parent the item
				recycleTransform = this._poolTransform.GetChild(0);
				// Passing false keeps the control's local position, rotation and scale under the
				// new parent rather than its world pose.
				recycleTransform.transform.SetParent(parent, false);
				control = recycleTransform.GetComponent<T>();
			}
			//If the object being appended into is full push the first item in-front of the last
			else if (parent.childCount != 0 && parent.childCount >= this.MaxSize)
			{
				// The pool is empty and the parent is full, so the oldest control is moved to the
				// end and rewritten. E.g. MaxSize 3 with three lines: the first line becomes the
				// newest and the count stays 3.
				recycleTransform = parent.GetChild(0);
				recycleTransform.SetAsLastSibling();
				control = recycleTransform.GetComponent<T>();
			}
			else
			{
				//Create a new item because the parent is not full yet
				control = this.CreateControl();
				control.transform.SetParent(parent, false);
			}

			this.SetText(control, message);
			return control;
		}

		/// <summary>
		/// Recycles all items within the specified parent's transform
		/// </summary>
		public void Clear(Transform parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent", "The tranform must be non NULL!");
			}

			// Iterates backwards because each release removes a child from the parent and shifts
			// the later indices.
			for (int i = parent.childCount - 1; i >= 0; i--)
			{
				this.ReleaseChild(parent.GetChild(i));
			}
		}

		/// <summary>
		/// Recycles the speified child by re-parenting it to the pool's root transform and then removing it's event listeners
		/// </summary>
		public void ReleaseChild(Transform child)
		{
			child.SetParent(this._poolTransform, false);
			this.OnRecycleChild(child);
		}

		/// <summary>
		/// Called just after the UGUI control is re-parented to the pool
		/// </summary>
		protected virtual void OnRecycleChild(Transform child) { }
	}
}
