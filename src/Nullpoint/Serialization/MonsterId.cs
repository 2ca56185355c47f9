/*
 * Tags a monster's CompoundEntity with its token and keeps it registered with LevelDirector while
 * it is alive.
 */
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization {
	[RequireComponent( typeof(CompoundEntity) )]
	public class MonsterId : MonoBehaviour {
		[NullpointPicker( typeof(MonsterToken), ResourceTypes.Monster, "Select Monster Token", false, "Assets/Data/Monster Tokens" )]
		public string Token;

		[SerializeField]
		private CompoundEntity _compoundEntity;
		public CompoundEntity CompoundEntity {
			get { return _compoundEntity; }
		}

		private bool _markedAsDead;

		#region MonoBehaviour

		/// <summary>
		/// Throws if the entity or token is unset, and registers only after both checks pass.
		/// </summary>
		private void Awake() {
			if(!_compoundEntity) {
				throw new MissingReferenceException( "CompoundEntity is unset" );
			}

			if(string.IsNullOrEmpty( Token )) {
				throw new MissingReferenceException( "Token is unset" );
			}

			LevelDirector.Instance.Track( this );
		}


		private void OnDestroy() {
			// Skips untracking when OnDeath already did it or when the director is shutting down.
			if(!_markedAsDead && !LevelDirector.ShuttingDown) {
				LevelDirector.Instance.UnTrack( this );
			}
		}

		private void Reset() {
			_compoundEntity = GetComponent<CompoundEntity>();
		}

		#endregion //MonoBehaviour

		#region Interface Methods

		/// <summary>
		/// Untracks immediately and sets the flag that stops OnDestroy from untracking a second
		/// time.
		/// </summary>
		public void OnDeath() {
			_markedAsDead = true;
			LevelDirector.Instance.UnTrack( this );
		}
		#endregion //Interface Methods
	}
}
