/*
 * Drives one crew member's portrait panel: name, sprite, health and sanity bars, bleeding icons,
 * ammo count, weapon durability, control-group number, selection highlight, interaction progress
 * ring and the deploy, walk and hold-fire toggles. OnEnable calls Initialize, which subscribes to
 * the entity's component events and pulls their current values once, and OnDisable removes the
 * same handlers, so myCrewEntity must be assigned before the panel is enabled. Handlers update
 * cached fields such as _ammoInGun, _totalAmmo and _durabilityPercent and redraw from them, while
 * Update fades the damage and sanity splats. Clicks route through the selection system, the camera
 * and any pending use-on command.
 */
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.SimpleSelect;
using Selectable = RENNOTIA.Nullpoint.SimpleSelect.Selectable;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;


namespace RENNOTIA.Nullpoint.UI {
	public class PortraitController : MonoBehaviour {
		public AudioClip GUI_AudioBleep;

		public GameObject BleedingIconGroup;
		public Image BleedingIcon;
		public Image MoveBleedingIcon;

		public CompoundEntity myCrewEntity;
		public Text Name;
		public Image Portrait;

		public GameObject AmmoGroup;
		public Image AmmoType;
		public Text Ammo;

		public EnergyBar DurabilityBar;
		public GameObject DurabilityGroup;

		public GameObject FireToggle_Standing;
		public GameObject FireToggle_Deployed;

		public GameObject SelectedHighlight;
		public EnergyBar Health;
		public Text ControlGroup;

		public bool AllowOpenCrewMenu = false;

		[Header("Toggle Buttons")]
		public Toggle Toggle_Deploy;
		public Toggle Toggle_Walk;
		public Toggle Toggle_HoldFireStand;
		public Toggle Toggle_HoldFireDeploy;

		[Header("Splat Values: ")]
		public Image SplatGraphic;
		public Color MinColor;
		public Color MaxColor;
		public float DecaySpeed;
		/// <summary>
		/// Fade progress of the damage splat, from 0 at MaxColor to 1 at MinColor; starting at 1
		/// means no fade runs until a hit resets it.
		/// </summary>
		private float SplatTimeCounter = 1f;

		public Color Sanity_MinColor = Color.white;
		public Color Sanity_MaxColor = Color.white;
		public float Sanity_DecaySpeed = 2f;
		[Header("Sanity: ")]
		public EnergyBar SanityBar;
		public Image Sanity_SplatGraphic;
		/// <summary>
		/// Same fade progress for the sanity splat, driven by Sanity_DecaySpeed.
		/// </summary>
		private float Sanity_SplatTimeCounter = 1f;

		[Header("Progress Values: ")]
		public EnergyBar ProgressRing;

		[Header("Inventory Values: ")]
		public InventoryGUI inventoryGUI;

		private float _durabilityPercent;
		private bool _showDurability;
		/// <summary>
		/// A _totalAmmo of -1 means no weapon or no ammo item and hides the ammo display;
		/// _ammoInGun is set to -1 only when the weapon is removed.
		/// </summary>
		private int _ammoInGun = -1;
		private int _totalAmmo = -1;

		//Before Start:
		private void Awake() {
			// Starts the splat at its resting colour and hides the progress ring until an
			// interaction begins.
			if (SplatGraphic != null) {
				SplatGraphic.color = MinColor;
			}

			if (ProgressRing != null) {
				ProgressRing.gameObject.SetActive(false);
			}
		}

		public void Initialize() {
			// Without an entity no events are hooked and the panel stays as authored.
			if (!myCrewEntity) {
				return;
			}

			RegisterEvents();
			SetPortrait();
			UpdateControlGroup();

			UpdateTotalAmmo();
			SetAmmoVisuals();

			// Durability is read directly here because no DurabilityUpdated event has fired yet;
			// no weapon counts as 0.
			int durability = myCrewEntity && myCrewEntity.weaponMod && myCrewEntity.weaponMod.Weapon ? myCrewEntity.weaponMod.Weapon.Durability : 0;
			UpdateDurability(durability);
			SetDurabilityVisuals();
			InitializeInventory();

			// Bleeding state is pulled once here, and later changes arrive through UpdateHealth.
			ShowBleedingIcons(myCrewEntity.healthMod.IsBleeding());
		}

		private void SetDurabilityVisuals() {
			if (!_showDurability) {
				ShowDurabilityDisplay(false);
				return;
			}

			ShowDurabilityDisplay(true);
			DurabilityBar.ValueF = _durabilityPercent;

		}

		/// <summary>
		/// Each block pushes the current value to the UI before subscribing, so the panel is
		/// correct before the first event arrives.
		/// </summary>
		private void RegisterEvents() {

			if (myCrewEntity != null) {

				//Register for name changes:
				if (myCrewEntity.stats != null) {
					Name.text = myCrewEntity.stats.Name;
					myCrewEntity.stats.NameChange += UpdateName;
				}

				//Register events for updating the health bar:
				if (myCrewEntity.healthMod != null) {
					UpdateHealth();
					myCrewEntity.healthMod.DamagedEvent += UpdateHealth;
					myCrewEntity.healthMod.HealedEvent += UpdateHealth;
				}

				//Register for updateing the Ammo visuals:
				if (myCrewEntity.inventory != null) {
					myCrewEntity.inventory.InventoryUpdated += AmmoEvent_ClipsUpdated;
				}

				if (myCrewEntity.weaponMod != null) {
					myCrewEntity.weaponMod.AmmoUpdated += AmmoEvent_WpnAmmo;
					myCrewEntity.weaponMod.EquipmentChanged += AmmoEvent_WpnSwap;
					myCrewEntity.weaponMod.DurabilityUpdated += AmmoEvent_WpnDurability;
				}

				//Register events for updating the seleciton boxes:
				if (myCrewEntity.selectableMod != null) {
					OnSelectionChanged(myCrewEntity.selectableMod.IsSelected());
					myCrewEntity.selectableMod.SelectedEvent += OnSelected;
					myCrewEntity.selectableMod.DeselectedEvent += OnDeselected;
				}

				//Register events for updaing the moveBleeding setup:
				if (myCrewEntity.agent != null) {
					myCrewEntity.agent.StartedMovingEvent.AddListener(MoveStartEvent);
					myCrewEntity.agent.StoppedMovingEvent.AddListener(MoveStopEvent);

					// Feeding the agent's current ForceWalkSpeed through OnWalkRunChanged writes
					// the same value back to the agent, so in effect only the toggle changes.
					OnWalkRunChanged(myCrewEntity.agent.ForceWalkSpeed);
					myCrewEntity.agent.WalkRunChanged += OnWalkRunChanged;

					SetFireToggleMode(myCrewEntity.agent.IsDeployed);
					OnDeployChanged(myCrewEntity.agent.IsDeployed);
					// Both handlers listen to Deployed: one swaps which hold-fire toggle is
					// visible, the other syncs the deploy toggle and commands the behaviour.
					myCrewEntity.agent.Deployed += SetFireToggleMode;
					myCrewEntity.agent.Deployed += OnDeployChanged;
				}

				//Register events for changes to crew behavior:
				if (myCrewEntity.crewBehavior) {
					OnHoldFireStandChanged(myCrewEntity.crewBehavior.HoldFire.Value);
					myCrewEntity.crewBehavior.HoldFire.Updated += OnHoldFireStandChanged;

					OnHoldFireDeployChanged(myCrewEntity.crewBehavior.HoldFireDeployed.Value);
					myCrewEntity.crewBehavior.HoldFireDeployed.Updated += OnHoldFireDeployChanged;
				}

				//Register events for sanity changes:
				if (myCrewEntity.sanity != null) {
					// Passing null redraws the bar without a splat, because UpdateSanity flashes
					// only for data reporting sanity lost.
					UpdateSanity(null);
					myCrewEntity.sanity.SanityUpdated += UpdateSanity;
				}
			}

			if (CrewManager.current != null) {
				CrewManager.current.CrewSizeChanged += UpdateControlGroup;
			}


		}

		//On Gui enabled:
		private void OnEnable() {
			Initialize();
		}

		/// <summary>
		/// Removes the handlers RegisterEvents added, which keeps repeated enable and disable
		/// cycles from stacking duplicate handlers as long as the entity's components are the same
		/// objects.
		/// </summary>
		private void OnDisable() {
			//UnRegister the from stats:
			if (myCrewEntity != null) {
				if (myCrewEntity.stats != null) {
					myCrewEntity.stats.NameChange -= UpdateName;
				}

				if (myCrewEntity.healthMod != null) {
					myCrewEntity.healthMod.DamagedEvent -= UpdateHealth;
					myCrewEntity.healthMod.HealedEvent -= UpdateHealth;
				}

				if (myCrewEntity.inventory != null) {
					myCrewEntity.inventory.InventoryUpdated -= AmmoEvent_ClipsUpdated;
				}

				if (myCrewEntity.weaponMod != null) {
					myCrewEntity.weaponMod.AmmoUpdated -= AmmoEvent_WpnAmmo;
					myCrewEntity.weaponMod.EquipmentChanged -= AmmoEvent_WpnSwap;
					myCrewEntity.weaponMod.DurabilityUpdated -= AmmoEvent_WpnDurability;
				}

				if (myCrewEntity.selectableMod != null) {
					myCrewEntity.selectableMod.SelectedEvent -= OnSelected;
					myCrewEntity.selectableMod.DeselectedEvent -= OnDeselected;
				}

				if (myCrewEntity.agent) {
					myCrewEntity.agent.StartedMovingEvent.RemoveListener(MoveStartEvent);
					myCrewEntity.agent.StoppedMovingEvent.RemoveListener(MoveStopEvent);

					myCrewEntity.agent.WalkRunChanged -= OnWalkRunChanged;

					myCrewEntity.agent.Deployed -= SetFireToggleMode;
					myCrewEntity.agent.Deployed -= OnDeployChanged;
				}

				if (myCrewEntity.crewBehavior) {
					myCrewEntity.crewBehavior.HoldFire.Updated -= OnHoldFireStandChanged;
					myCrewEntity.crewBehavior.HoldFireDeployed.Updated -= OnHoldFireDeployChanged;
				}

				if (myCrewEntity.sanity != null) {
					myCrewEntity.sanity.SanityUpdated -= UpdateSanity;
				}
			}

			if (CrewManager.current != null) {
				CrewManager.current.CrewSizeChanged -= UpdateControlGroup;
			}
		}

		/// <summary>
		/// Each splat lerps from its max to its min colour while its counter climbs by DecaySpeed
		/// per second; with DecaySpeed 2 the fade takes half a second.
		/// </summary>
		private void Update() {
			if (SplatTimeCounter < 1f) {
				SplatGraphic.color = Color.Lerp(MaxColor, MinColor, SplatTimeCounter);
				SplatTimeCounter += Time.deltaTime * DecaySpeed;
			}

			if (Sanity_SplatTimeCounter < 1f && Sanity_SplatGraphic != null) {
				Sanity_SplatGraphic.color = Color.Lerp(Sanity_MaxColor, Sanity_MinColor, Sanity_SplatTimeCounter);
				Sanity_SplatTimeCounter += Time.deltaTime * Sanity_DecaySpeed;
			}
		}

		private void OnSelectionChanged(bool isSelected) {
			if (isSelected) {
				OnSelected();
			}
			else {
				OnDeselected();
			}
		}

		private void OnSelected() {
			if (SelectedHighlight != null) {
				SelectedHighlight.SetActive(true);
			}
		}
		private void OnDeselected() {
			if (SelectedHighlight != null) {
				SelectedHighlight.SetActive(false);
			}
		}

		/// <summary>
		/// Overload without damage data, so redraws through it never show the splat.
		/// </summary>
		private void UpdateHealth() {
			UpdateHealth(null);
		}

		private void UpdateHealth(DamageData dd) {
			SetHealthPercent(myCrewEntity.healthMod.CurrentHealthPercent());
			ShowBleedingIcons(myCrewEntity.healthMod.IsBleeding());

			// Bleed-out damage updates the bar and icons but does not flash the splat.
			if (dd != null && !dd.fromBleedOut) {
				ApplyDamageSplat();
			}
		}

		private void AmmoEvent_WpnAmmo(int ammo) {
			_ammoInGun = ammo;
			UpdateTotalAmmo();
			SetAmmoVisuals();
		}

		private void AmmoEvent_ClipsUpdated() {
			UpdateTotalAmmo();
			SetAmmoVisuals();
		}

		private void AmmoEvent_WpnDurability(int durability) {
			UpdateDurability(durability);
			SetDurabilityVisuals();
		}

		/// <summary>
		/// A null weapon hides the ammo display through -1 and zeroes durability; otherwise loaded
		/// ammo is taken from the weapon before the carried total is recounted.
		/// </summary>
		private void AmmoEvent_WpnSwap(WeaponController weapon) {
			if (weapon == null) {
				_ammoInGun = -1;
				_totalAmmo = -1;
			}
			else {
				_ammoInGun = weapon.Ammo;
				UpdateTotalAmmo();
			}

			SetAmmoVisuals();

			UpdateDurability(weapon ? weapon.Durability : 0);
			SetDurabilityVisuals();
		}

		private void InitializeInventory() {
			if (inventoryGUI && myCrewEntity) {
				inventoryGUI.SetInventory(myCrewEntity.inventory);
			}
		}

		private void UpdateDurability(int durability) {
			if (myCrewEntity && myCrewEntity.weaponMod && myCrewEntity.weaponMod.Weapon) {

				_showDurability = myCrewEntity.weaponMod.Weapon.Item.UseDurability;
				if (_showDurability) {
					// Durability becomes a fraction of the item's maximum; 30 of 120 gives 0.25
					// for the bar.
					_durabilityPercent = (float)durability / myCrewEntity.weaponMod.Weapon.Item.MaxDurability;
				}
				else {
					_durabilityPercent = 0f;
				}

			}
			else {
				_showDurability = false;
				_durabilityPercent = 0f;
			}
		}

		/// <summary>
		/// Query CrewManager and set the Control Group visuals to the properly crew group.
		/// </summary>
		private void UpdateControlGroup() {
			if (CrewManager.current != null && myCrewEntity != null) {
				SetControlGroup(CrewManager.current.GetCrewSlot(myCrewEntity));
			}
		}

		private void UpdateSanity(SanityData sanityData) {
			if(myCrewEntity != null && myCrewEntity.sanity != null) {
				SetSanityPercent(myCrewEntity.sanity.CurrentSanityPercent());
			}
			// A tick loss pulls the sanity splat back half a step, so repeated ticks deepen the
			// flash gradually, while any other loss restarts it at full colour; a counter at 0.8
			// drops to 0.3, and Color.Lerp clamps anything below 0.
			if (sanityData != null && sanityData.sanityLost > 0) {
				if(sanityData.fromTick && Sanity_SplatTimeCounter > 0) {
					Sanity_SplatTimeCounter -= 0.5f;

				}
				else {
					Sanity_SplatTimeCounter = 0f;
				}
			}


		}

		//Query our crew member's inventory and determine how many rounds they have total for their ammo type.
		private void UpdateTotalAmmo() {


			// The total is the inventory count for the weapon's ammo item, and the same pass
			// refreshes _ammoInGun and the ammo icon; a weapon without an ammo item gets -1.
			if (myCrewEntity != null && myCrewEntity.weaponMod != null && myCrewEntity.weaponMod.Weapon != null) {

				AmmoItem ammoType = myCrewEntity.weaponMod.Weapon.Item.Ammo;
				if (ammoType != null) {
					SetAmmoType(ammoType.AmmoTypeIcon);

					_totalAmmo = CountAmmoOfType(ammoType);
					_ammoInGun = myCrewEntity.weaponMod.Weapon.Ammo;
				}
				else {
					_totalAmmo = -1;
				}
			}
			else {
				_totalAmmo = -1;
			}
		}

		private int CountAmmoOfType(AmmoItem ammotype) {
			if (myCrewEntity.inventory != null) {
				return myCrewEntity.inventory.GetTotalCountOfType(ammotype);
			}
			return 0;
		}

		private void SetAmmoVisuals() {
			if (_totalAmmo < 0) {
				ShowAmmoDisplay(false);
			}
			else {
				ShowAmmoDisplay(true);
				// Shown as loaded over carried, for example "12 / 48".
				Ammo.text = string.Format("{0} / {1}", _ammoInGun, _totalAmmo);
			}
		}

		private void UpdateName(string newName) {
			Name.text = newName;
		}

		public void SetPortrait() {
			if (myCrewEntity != null && myCrewEntity.stats != null) {
				Portrait.sprite = myCrewEntity.stats.Portrait.sprite;
			}
		}

		//Controls the Bleedign/MoveBleeding visuals, and enables them if necessary.
		public void ShowBleedingIcons(bool show) {
			if (BleedingIconGroup != null) {
				BleedingIconGroup.SetActive(show);
			}
		}
		public void MoveStartEvent() {
			ShowMoveBleeding(true);
		}
		public void MoveStopEvent() {
			ShowMoveBleeding(false);
		}
		/// <summary>
		/// With move-bleeding enabled, the plain and moving icons swap as the agent starts and
		/// stops; otherwise the plain icon shows and the moving one stays hidden.
		/// </summary>
		private void ShowMoveBleeding(bool show) {
			if (BleedingIcon != null) {
				if (myCrewEntity.healthMod != null && myCrewEntity.healthMod.EnableMoveBleed) {
					BleedingIcon.gameObject.SetActive(!show);
				}
				else {
					BleedingIcon.gameObject.SetActive(true);
				}
			}


			if (MoveBleedingIcon != null) {
				if (myCrewEntity.healthMod != null && myCrewEntity.healthMod.EnableMoveBleed) {
					MoveBleedingIcon.gameObject.SetActive(show);
				}
				else {
					MoveBleedingIcon.gameObject.SetActive(false);
				}
			}
		}


		public void SetPortrait(Sprite portrait) {
			Portrait.sprite = portrait;
		}

		public void ShowDurabilityDisplay(bool show) {

			DurabilityGroup.SetActive(show);
		}

		public void ShowAmmoDisplay(bool show) {
			AmmoGroup.SetActive(show);
		}

		public void SetAmmoType(Sprite ammoType) {
			AmmoType.sprite = ammoType;
		}

		public void ApplyDamageSplat() {
			if (SplatGraphic == null) {
				return;
			}
			SplatTimeCounter = 0f;
		}

		public void SetControlGroup(int group) {
			if (ControlGroup != null) {
				// Crew slots are zero-based but shown one-based, so slot 0 displays "1".
				int displayIndex = group + 1;
				ControlGroup.text = "" + displayIndex;
			}
		}

		public void SetHealthPercent(float percent) {
			// The bar takes whole percents, and the cast truncates: 0.456 becomes 45.
			Health.valueCurrent = (int)(percent * 100f);
		}

		/// <summary>
		/// Routine for cleaning up the GUI asset once they're no longer needed, or the player is defeated.
		/// </summary>
		public void CleanUp() {
			// The two-second delay leaves the panel on screen briefly before the object is
			// destroyed.
			Destroy(this.gameObject, 2f);
		}

		public void SetSanityPercent(float percent) {
			if(SanityBar != null) {
				SanityBar.valueCurrent = (int)(percent * 100f);
			}
		}

		//Context Clicking the portrait screen does various things:
		public void ContextClickPortrait() {
			//Check if we're trying to perform a Use-On command:
			if (ClaimedUseOnEvent()) {
				return;
			}

			Selectable[] selectedAgents = Selections.GetSelected();
			//Play audio bleep:
			PlayGUIBleep();

			//Check for Multiselection first:
			bool multiSelected = Selections.IsMultiPressed();
			int selectedIndex = -1;
			// Without the multi-select modifier, a click while several members are selected clears
			// them all, and this member is then selected alone.
			if (selectedAgents.Length > 1 && !multiSelected) {
				//Clear Selections, because we don't want multi-selection.
				Selections.ClearSelection();
			}
			else if (selectedAgents.Length > 0) {
				//Look for us in the existing selections:
				for (int i = 0; i < selectedAgents.Length; i++) {
					if (selectedAgents[i].Entity == myCrewEntity) {
						if (!multiSelected) {
							if (GameManager.current.RTSCamControls != null) {

								GameManager.current.RTSCamControls.JumpTo(myCrewEntity.transform);
							}

							break;
						}

						selectedIndex = i;
					}
				}
				//If we found ourself, while multi-selecting, we DESELECT ourself:
				if (selectedIndex >= 0) {
					Selections.RemoveSelection(selectedAgents[selectedIndex]);
					return;
				}
			}

			//Add our selection:
			if (myCrewEntity != null && myCrewEntity.selectableMod != null) {
				Selections.AddSelection(myCrewEntity.selectableMod, !multiSelected);
			}
		}

		public void OpenCrewMenu() {
			if (ClaimedUseOnEvent()) {
				return;
			}

			if (AllowOpenCrewMenu) {
				GameManager.current.MenuManager.ActivateCrewMenu(myCrewEntity);
			}
		}

		//Resolves any Use-On events.
		//Returns true if it claimed the event. 
		//False if we didn't need to do anything.
		private bool ClaimedUseOnEvent() {
			// The click is claimed only when a use-on mode is active and this member is
			// selectable, but the mode is cleared whenever an owner exists.
			CrewAgentBehaviors useOnEventOwner = GameManager.current.InputController.UseOnEventOwner;
			if(useOnEventOwner != null) {
				GameManager.current.InputController.ClearUseOnMode();

				if(myCrewEntity.selectableMod.IsSelectable) {
					useOnEventOwner.CommandUseItemOnAgent(myCrewEntity);

					return true;
				}
			}
			return false;
		}

		//Only plays the Bleep if there's an AudioClip to bleep with
		private void PlayGUIBleep() {
			if (GUI_AudioBleep != null && GUIAudioManager.current != null) {
				GUIAudioManager.current.PlaySound(GUI_AudioBleep);
			}
		}

		public void OnHoldFireStandChanged(bool state) {
			OnHoldFireChanged(state, false);
		}
		public void OnHoldFireDeployChanged(bool state) {
			OnHoldFireChanged(state, true);
		}

		/// <summary>
		/// Serves both the toggles' callbacks and the behaviour's Updated events, so it both sets
		/// the toggle and writes the state back to the behaviour.
		/// </summary>
		private void OnHoldFireChanged(bool state, bool deploy) {
			Toggle crewToggle = deploy ? Toggle_HoldFireDeploy : Toggle_HoldFireStand;
			if (crewToggle) {
				crewToggle.isOn = state;
			}

			if (!myCrewEntity || !myCrewEntity.crewBehavior) {
				return;
			}

			if (deploy) {
				myCrewEntity.crewBehavior.SetHoldFireDeployed(state);
			}
			else {
				myCrewEntity.crewBehavior.SetHoldFire(state);
			}
		}

		public void SetFireToggleMode(bool deployed) {
			FireToggle_Standing.SetActive(!deployed);
			FireToggle_Deployed.SetActive(deployed);
		}

		public void OnWalkRunChanged(bool state) {
			if(myCrewEntity && 
				myCrewEntity.agent) {
				myCrewEntity.agent.ForceWalkSpeed = state;
			}

			if (Toggle_Walk) {
				Toggle_Walk.isOn = state;
			}
			
		}

		private void SetVisibleProgressBar(bool active) {
			// A component that is not active and enabled cannot start coroutines, so the ring is
			// switched at once; otherwise the change waits for the end of the frame.
			if (isActiveAndEnabled) {
				StartCoroutine(ProgressBarVisibilityRoutine(active));
			}
			else if (ProgressRing != null) {
				ProgressRing.gameObject.SetActive(active);
			}
		}

		//Because people come and go from the team automatically, we can attempt to start a profress bar 
		//BEFORE being enabled.
		//So, we run a progress bar enable/disable routine as a coroutine.
		IEnumerator ProgressBarVisibilityRoutine(bool active) {
			yield return new WaitForEndOfFrame();
			if (ProgressRing != null) {
				ProgressRing.gameObject.SetActive(active);
			}
		}

		public void SetInteractionProgress(float percent) {
			if (ProgressRing != null) {
				ProgressRing.valueCurrent = (int)(percent * 100f);
			}
		}

		/// <summary>
		/// The ring is reset to 0 before being shown, so it opens from 0 instead of the last
		/// interaction's value.
		/// </summary>
		public void StartNewInteraction() {
			if (ProgressRing != null) {
				ProgressRing.valueCurrent = 0;

			}
			SetVisibleProgressBar(true);
		}

		public void CompleteInteraction(bool success) {
			if (ProgressRing != null) {
				ProgressRing.valueCurrent = 0;
			}
			SetVisibleProgressBar(false);
		}

		public void OnDeployChanged(bool state) {

			// Only CrewAgentBehaviors receive the deploy command; with other behaviours just the
			// toggle updates.
			if(myCrewEntity && myCrewEntity.behavior is CrewAgentBehaviors) {
				((CrewAgentBehaviors)myCrewEntity.behavior).CommandSetDeployState(state);
			}

			if (Toggle_Deploy) {
				Toggle_Deploy.isOn = state;
			}
		}
		
	}
}
