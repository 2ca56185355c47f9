/*
 * A single-user interactable that, once claimed, shows an optional note GUI, fills Progress over
 * interactionTime and then ends the level. Awake builds the note GUI from a prefab and fills it
 * with note data. Interact starts the TrackInteractionProgress coroutine, while Cancel and
 * BreakInteraction clear user, which the coroutine checks every frame to abort and hide the GUI.
 * On success the order is Complete, then the subclass's LaunchTransition, then
 * LevelDirector.CompleteLevel.
 */
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;
using RENNOTIA.Nullpoint.UI;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// An IEO that allows an Enemy entity to interact with it.
    /// </summary>
    public abstract class BaseLevelTransitionIEO : SingleAgentIEO
	{
		[SerializeField] private NoteGUIController _guiPrefab;
		[SerializeField] private NoteData _data;
		[SerializeField] private NoteGUIController _noteGUI;

		[SerializeField] private Transform _interactPoint = null;

		protected LoSManager _los;
		protected SaveManager _saveManager;

		public override Vector3 InteractPosition
		{
			get
			{
				// Without an assigned interact point, the interact position falls back to the base
				// class position.
				if (_interactPoint == null)
				{
					return base.InteractPosition;
				}

				return _interactPoint.position;
			}
		}


		protected override void Awake()
        {
			base.Awake();

			_saveManager = NullpointApp.App.Save;
			_los = GetComponentInChildren<LoSManager>();

			// When a prefab is set, the instantiated copy replaces whatever _noteGUI was assigned
			// in the inspector.
			if (_guiPrefab != null)
			{
				GameObject go = Instantiate(_guiPrefab.gameObject);
				_noteGUI = go.GetComponent<NoteGUIController>();

				if (_data != null && _noteGUI != null)
				{
					_noteGUI.ApplyNoteData(_data);
				}
			}
		}

		public override bool Interact(CompoundEntity entity)
		{
			if (!base.Interact(entity))
			{
				return false;
			}

			this.user = entity;

			if(Claimed != null) { Claimed.Invoke(user); }

			// A new coroutine starts for each successful Interact, after Claimed listeners have
			// run.
			StartCoroutine(TrackInteractionProgress());

			return true;
		}

		public override void Cancel(CompoundEntity entity)
		{
			base.Cancel(entity);

			if (user == entity)
			{
				this.user = null;
			}
		}

		public override void BreakInteraction(CompoundEntity entity)
		{
			base.BreakInteraction(entity);

			if (user == entity)
			{
				this.user = null;
			}
			else
			{
				Log.Error(this, "Attempting to break interaction between the IEO '{0}' and the Entity '{1}', but it is not the current user!", name, entity.name);
			}
		}

		IEnumerator TrackInteractionProgress()
		{
			if (_noteGUI != null)
			{
				_noteGUI.Show(user);
			}

			float t = 0.0f;

			// With interactionTime 2, after 1 second t is 1 and Progress is 0.5. With
			// interactionTime 0 the loop is skipped and the transition runs at once.
			while (t < interactionTime)
			{
				// user becomes null through Cancel or BreakInteraction, which aborts the
				// transition and hides the note.
				if (user == null)
				{
					if (_noteGUI != null)
					{
						_noteGUI.Hide();
					}

					yield break;
				}

				t += Time.deltaTime;

				Progress = Mathf.Clamp01(t / interactionTime);

				yield return null;
			}

			if (_noteGUI != null)
			{
				_noteGUI.Hide();
			}

			Complete();
			LaunchTransition();

			LevelDirector.Instance.CompleteLevel();
		}

		public abstract void LaunchTransition();
	}
}
