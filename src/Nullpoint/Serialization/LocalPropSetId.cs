/*
 * Validates and controls which prop of a LocalPropSet is kept, by index into its weighted prop
 * list.
 */
using RENNOTIA.Nullpoint.Data;
using DunGen;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization {
	[RequireComponent( typeof(LocalPropSet) )]
	public class LocalPropSetId : MonoBehaviour {
		public string Token;

		public LocalPropSet LocalPropSet;

		/// <summary>
		/// Returns the index of the first non-null prop whose GameObject is active, or -1 when none
		/// is.
		/// </summary>
		public int ActiveValue {
			get {
				var list = LocalPropSet.Props.Weights;
				for(int i = 0; i < list.Count; ++i) {
					if (list[i].Value && list[i].Value.activeSelf) {
						return i;
					}
				}

				return -1;
			}

			set {
				var list = LocalPropSet.Props.Weights;
				for (int i = 0; i < list.Count; ++i) {
					// Keeps only the prop at the given index and destroys every other non-null
					// one. The kept prop is not activated, and -1 destroys them all.
					if (!list[i].Value || i == value)
						continue;
					
					// Destroy all other values in the prop set (no need)
					DestroyImmediate(list[i].Value);
				}
			}
		}

		private void Awake() {
			Check();
		}

		private void OnValidate() {
			Check();
		}

		private void Reset() {
			LocalPropSet = GetComponent<LocalPropSet>();
		}

		/// <summary>
		/// Runs on Awake and OnValidate, and throws when Token is empty or LocalPropSet is unset.
		/// </summary>
		private void Check() {
			if (string.IsNullOrEmpty(Token)) {
				throw new MissingReferenceException("Token is unset. Each LocalPropSetId MUST have a unique-per-tile string key.");
			}

			if (!LocalPropSet) {
				throw new MissingReferenceException("LocalPropSet is unset");
			}
		}
	}
}
