/*
 * Fires a named animator trigger on the game state machine when its button is pressed. The name is
 * hashed at Start and again whenever TriggerName is set, so each press uses the cached int.
 */
using RENNOTIA.GameDebug;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace RENNOTIA.Nullpoint.UI
{
	public class AdvanceStateButtonHandler : MonoBehaviour
	{
		public string TriggerName
		{
			get
			{
				return _triggerName;
			}
			set
			{
				_triggerName = value;
				CreateHash();
			}
		}

		#region MONOBEHAVIOR
		protected void Start()
		{
			CreateHash();
		}
		#endregion

		#region PUBLIC_METHODS
		public void OnButtonPressed()
		{
			GameStateMachine.Instance.SetTrigger(_triggerHash);
		}
		#endregion

		#region PRIVATE_METHODS
		private void CreateHash()
		{
			_triggerHash = Animator.StringToHash(_triggerName);
		}
		#endregion

		[SerializeField]
		private string _triggerName;

		/// <summary>
		/// Cached Animator.StringToHash of _triggerName; it stays 0 until Start runs or TriggerName
		/// is set.
		/// </summary>
		[HideInInspector]
		private int _triggerHash;
	}
}
