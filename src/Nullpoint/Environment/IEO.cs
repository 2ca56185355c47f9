using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Core;
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
	/// <summary>
	/// IEOs are objects that allow an Entity to Interact with it through the use of the heal base class.
	/// To begin an interaction Entities use the RequestClaim command which ensures a valid IEO and that
	/// no other Entity is attempting to Interact with it.
	/// </summary>
	[RequireComponent(typeof(Rigidbody))]
	[RequireComponent(typeof(AudioSource))]

	public abstract class IEO : VisibleEntity {
		protected static readonly Notify Log = NotifyManager.GetInstance<IEO>();

		#region Enum types
		public enum IEOType : int { Basic, Pickup, Multi }

		#endregion

		/// <summary>
		/// Default is the layer an inactive IEO is meant to sit on, and Entity the layer for one
		/// that can be interacted with.
		/// </summary>
		protected int inactiveLayer { get { return Layer.Default; } }
		protected int activeLayer { get { return Layer.Entity; } }

		#region Properties
		public abstract Vector3 InteractPosition { get; }
		public virtual bool Interactive { get { return interactive; } protected set { interactive = value; } }
		public float Progress { get; protected set; }

		public abstract IEOType ieoType { get; }
		#endregion

		#region Actions
		public Action InteractionComplete;
		public Action<CommandAction> InteractionFail;
		public Action<CompoundEntity> Claimed;

		#endregion

		#region Public Variables
		public float interactionRange = 0;
		public float interactionTime = 0;

		[NonSerialized]
		public AudioSource audioSource;

		public AudioClip OnCompleteSFX;
		#endregion

		#region Private Variables



		[SerializeField]
		protected bool interactive = true;

		[NonSerialized]
		private Collider _collider;

		public Collider Collider {
			get {
				if(_collider == null) {
					// Cached lazily so it can be read before Awake, as OnDrawGizmos does in the
					// editor.
					_collider = GetComponent<Collider>();
				}

				return _collider;
			}
		}

		#endregion


		#region Behaviour Interface

		protected override void Awake() {
			base.Awake();

			audioSource = GetComponent<AudioSource>();
			if(audioSource == null) {
				Log.Error(this, "IEO '{0}' requires an AudioSource but no AudioSource was attached.", name);
			}
		}

		#endregion


		#region Public api

		/// <summary>
		/// Return whether or not the provided entity is currently interacting with this IEO.
		/// </summary>
		/// <param name="entity">Entity.</param>
		public abstract bool IsInteracting(CompoundEntity entity);

		/// <summary>
		/// Call this directly to interact with the IEO
		/// </summary>
		/// <param name="entity">Entity.</param>
		public abstract bool Interact(CompoundEntity entity);

		/// <summary>
		/// Invoke this method if the IEO needs to be revoked and is currently being used by the entity
		/// </summary>
		/// <param name="entity">Entity.</param>
		public abstract void BreakInteraction(CompoundEntity entity);

		/// <summary>
		/// Invoke this method if the entity wants to cancel its use of the IEO.
		/// </summary>
		/// <param name="entity">Entity.</param>
		public abstract void Cancel(CompoundEntity entity);

		/// <summary>
		/// Call this to determine ifthe IEO is within interaction range of the provided Transform
		/// </summary>
		/// <param name="t">T.</param>
		public bool IsInRange(Transform t) {
			// Measured to InteractPosition, which subclasses may move off the object's own
			// position.
			float distance = Vector3.Distance(t.position, InteractPosition);

			// With the default interactionRange of 0 only an exact position match is in range.
			return distance <= interactionRange;
		}

		#endregion

		private void OnDrawGizmos() {
			if(!Interactive) {
				return;
			}
			Gizmos.color = Color.cyan;
			Gizmos.DrawWireSphere(InteractPosition, interactionRange);
		}
	}
}
