/*
 * Keeps one crew entity's name, health, bleeding icons, sanity, interaction progress and damage
 * number UI in step with its CompoundEntity. It subscribes to whichever modules the entity has
 * when the component is enabled and unsubscribes when it is disabled. Name, health and sanity each
 * follow a GUIElementDisplayType rule: Always, Never or WhenSelected, the last driven by the
 * selection events. Damage and sanity changes can show their bars for a while; Update counts each
 * timer down and then puts back the visibility the rule asks for. myCrewEntity has to be set
 * before enabling, because registration happens in OnEnable.
 */
#region

using System.Collections;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace RENNOTIA.Nullpoint.UI {
    /// <summary>
    ///     This controller is responsible for setting in motion visuals being tied to game
    ///     objects that are indicating
    /// </summary>
    public class GUIController : MonoBehaviour {
        /// <summary>
        /// Set from code. If it is null when OnEnable runs, nothing is subscribed and no initial
        /// values are shown.
        /// </summary>
        [HideInInspector] public CompoundEntity myCrewEntity;

        public GUIElementDisplayType DisplaySanity;

        public bool
            DisableOnDeath; // the gameobject will be marked inactive when the death is reached. Suitable when you want to remove the Character gui entirely after the death.

        #region Hookups (Group: "Hookups")

        [Header("Hookups")] public Text Name;
        public LayoutElement NameLayout;

        public EnergyBar HealthBar;
        public GameObject BleedingIconGroup;
        public Image BleedingIcon;
        public Image MoveBleedingIcon;
        public Text DamageText;
        public GameObject HealthContainer;

        public EnergyBar ProgressBar;
        public Text ProgressAction;
        public GameObject ProgressContainer;

        public EnergyBar SanityBar;
        public GameObject SanityBarContainer;

        #endregion

        public GUIElementDisplayType DisplayName = GUIElementDisplayType.WhenSelected;
        public GUIElementDisplayType DisplayHealth = GUIElementDisplayType.WhenSelected;

        #region Sanity Variables (Group: "Sanity Variables")

        [Header("Sanity Variables")] public bool DisplaySanityOnLoss = true;
        public bool CriticalSanityDisplayOnly = true;

        public float SanityLossTimeOut = 2f;
        /// <summary>
        /// Seconds left before a sanity bar that was shown on loss returns to its rule-based
        /// visibility; it is only counted while SanityTimeOutActive is true.
        /// </summary>
        private float SanityTimeOutTracker;
        private bool SanityTimeOutActive;

        #endregion

        #region Damage Health Bar Variables (Group: "Damage Health Bar Variables")

        [Header("Damage Health Bar Variables")]
        public bool DisplayHealthOnDamageTaken = true;

        public float DamageOnHealthTimeOut = 2f;

        public bool DisplayDamageNumbers = true;
        /// <summary>
        /// Seconds left before a health bar that was shown on damage is hidden again, counted while
        /// TimeOutActive is true.
        /// </summary>
        private float DamageTimeOutTracker;
        private bool TimeOutActive;
        /// <summary>
        /// Sum of hits within one timeout window: hits of 5 and then 7 show 5 and then 12. It is
        /// reset to 0 when the window ends.
        /// </summary>
        private float AccumulatedDamage;

        /// <summary>
        /// Fetched in OnEnable. When it is null, damage numbers are shown without their animation
        /// trigger.
        /// </summary>
        private Animator DamageTextAnimController;

        #endregion

        #region Progress Variables (Group: "Progress Variables")

        [Header("Progress Variables")] public bool DisplayProgressText = true;

        #endregion

        #region Name Variables (Group: "Name Variables")

        [Header("Name Variables")] public float MaxNameWidth = 400f;

        #endregion

        /// <summary>
        /// Hides the progress bar and the damage number, then applies each display rule.
        /// WhenSelected elements are only set when the entity has a selectable module; otherwise
        /// they keep their current state.
        /// </summary>
        public void ApplyGUISettings() {
            SetVisibleProgressBar(false);
            SetVisibleDamageNumbers(false);
            SetVisibleProgressText(DisplayProgressText);

            if (myCrewEntity != null && myCrewEntity.selectableMod != null) {
                if (myCrewEntity.healthMod != null) SetVisibleBleedingIcons(myCrewEntity.healthMod.IsBleeding());

                var selected = myCrewEntity.selectableMod.IsSelected();

                if (DisplayName == GUIElementDisplayType.WhenSelected) SetVisibleName(selected);

                if (DisplayHealth == GUIElementDisplayType.WhenSelected) SetVisibleHealthBar(selected);

                if (DisplaySanity == GUIElementDisplayType.WhenSelected) SetVisibleSanityBar(selected);
            }


            if (DisplayName == GUIElementDisplayType.Never)
                SetVisibleName(false);
            else if (DisplayName == GUIElementDisplayType.Always) SetVisibleName(true);

            if (DisplayHealth == GUIElementDisplayType.Never)
                SetVisibleHealthBar(false);
            else if (DisplayHealth == GUIElementDisplayType.Always) SetVisibleHealthBar(true);

            if (DisplaySanity == GUIElementDisplayType.Never)
                SetVisibleSanityBar(false);
            else if (DisplaySanity == GUIElementDisplayType.Always) SetVisibleSanityBar(true);
        }

        

        public void Initialize() {
            RegisterEvents();
        }

        /// <summary>
        /// Starts with every bar hidden. The progress container is also deactivated directly,
        /// because SetVisibleProgressBar only acts at the end of the frame.
        /// </summary>
        private void Awake() {
            SetVisibleHealthBar(false);
            SetVisibleSanityBar(false);
            SetVisibleProgressBar(false);

            ProgressContainer.SetActive(false);
        }

        private void DeathEvent() {
            if (DisableOnDeath) gameObject.SetActive(false);
        }

        /// <summary>
        /// Registration comes first. Its initial UpdateHealth call passes no damage data, so it
        /// never shows damage numbers and does not yet need the Animator.
        /// </summary>
        private void OnEnable() {
            Initialize();

            DamageTextAnimController = DamageText.GetComponent<Animator>();
        }

        /// <summary>
        /// Mirrors RegisterEvents handler for handler, so a disabled GUI stops reacting, and
        /// re-enabling subscribes again without stacking duplicates.
        /// </summary>
        private void OnDisable() {
            if (myCrewEntity != null) {
                if (myCrewEntity.stats != null) myCrewEntity.stats.NameChange -= UpdateName;

                if (myCrewEntity.healthMod != null) {
                    myCrewEntity.healthMod.DamagedEvent -= UpdateHealth;
                    myCrewEntity.healthMod.HealedEvent -= UpdateHealth;
                    myCrewEntity.healthMod.DeathEvent.RemoveListener(UpdateHealth);
                    myCrewEntity.healthMod.DeathEvent.RemoveListener(DeathEvent);
                }

                if (myCrewEntity.selectableMod != null) {
                    myCrewEntity.selectableMod.SelectedEvent -= SelectedEventRaised;
                    myCrewEntity.selectableMod.DeselectedEvent -= DeselectedEventRaised;
                }

                if (myCrewEntity.agent != null) {
                    myCrewEntity.agent.StartedMovingEvent.RemoveListener(MoveStartEvent);
                    myCrewEntity.agent.StoppedMovingEvent.RemoveListener(MoveStopEvent);
                }

                if (myCrewEntity.sanity != null) myCrewEntity.sanity.SanityUpdated -= UpdateSanity;
            }
        }

        /// <summary>
        /// Each module is optional. Current values are pushed before subscribing so the UI starts
        /// out correct. The initial UpdateHealth call shows the health bar for one timeout when
        /// DisplayHealthOnDamageTaken is set, and UpdateSanity(null) shows the sanity bar only when
        /// CriticalSanityDisplayOnly is off.
        /// </summary>
        private void RegisterEvents() {
            if (myCrewEntity != null) {
                if (myCrewEntity.stats != null) {
                    UpdateName(myCrewEntity.stats.Name);
                    myCrewEntity.stats.NameChange += UpdateName;
                }

                if (myCrewEntity.healthMod != null) {
                    UpdateHealth();
                    myCrewEntity.healthMod.DamagedEvent += UpdateHealth;
                    myCrewEntity.healthMod.HealedEvent += UpdateHealth;
                    myCrewEntity.healthMod.DeathEvent.AddListener(UpdateHealth);
                    myCrewEntity.healthMod.DeathEvent.AddListener(DeathEvent);
                }

                if (myCrewEntity.selectableMod != null) {
                    myCrewEntity.selectableMod.SelectedEvent += SelectedEventRaised;
                    myCrewEntity.selectableMod.DeselectedEvent += DeselectedEventRaised;
                }

                if (myCrewEntity.agent != null) {
                    myCrewEntity.agent.StartedMovingEvent.AddListener(MoveStartEvent);
                    myCrewEntity.agent.StoppedMovingEvent.AddListener(MoveStopEvent);
                }

                if (myCrewEntity.sanity != null) {
                    UpdateSanity(null);
                    myCrewEntity.sanity.SanityUpdated += UpdateSanity;
                }
            }
        }

        private void Update() {
            UpdateDamageNumberVisibility();
            UpdateSanityBarVisibility();
        }

        /// <summary>
        /// With a 2 s timeout and 0.5 s frames the tracker goes 2, 1.5, 1, 0.5, 0, and visibility
        /// is restored on the frame after it reaches 0.
        /// </summary>
        private void UpdateSanityBarVisibility() {
            if (SanityBarContainer == null) return;

            if (SanityTimeOutActive) {
                if (SanityTimeOutTracker > 0f)
                    SanityTimeOutTracker -= Time.deltaTime;
                else {
                    SanityTimeOutTracker = 0f;
                    // Hidden first, then restored when WhenSelected and selected, or when Always.
                    SetVisibleSanityBar(false);

                    if (myCrewEntity != null && myCrewEntity.selectableMod != null) {
                        var selected = myCrewEntity.selectableMod.IsSelected();
                        if (DisplaySanity == GUIElementDisplayType.WhenSelected) SetVisibleSanityBar(selected);
                    }

                    // Never and Always are applied after the WhenSelected case.
                    if (DisplaySanity == GUIElementDisplayType.Never) SetVisibleSanityBar(false);
                    else if (DisplaySanity == GUIElementDisplayType.Always) SetVisibleSanityBar(true);

                    SanityTimeOutActive = false;
                }
            }
        }

        /// <summary>
        /// Always needs no case here: the bar was already shown by UpdateHealth and simply stays
        /// visible.
        /// </summary>
        private void UpdateDamageNumberVisibility() {
            // if damage numbers are enabled and they are actually visible.
            if (DisplayHealthOnDamageTaken)
                // If they have previously been displayed but are currently timing out.
                if (TimeOutActive) {
                    // if they have not yet timed out.
                    if (DamageTimeOutTracker > 0f) {
                        DamageTimeOutTracker -= Time.deltaTime;
                    }
                    // the numbers have timed out.
                    else {
                        DamageTimeOutTracker = 0f;
                        SetVisibleDamageNumbers(false);
                        if (myCrewEntity != null && myCrewEntity.selectableMod != null) {
                            var selected = myCrewEntity.selectableMod.IsSelected();
                            if (DisplayHealth == GUIElementDisplayType.WhenSelected) SetVisibleHealthBar(selected);
                        }

                        if (DisplayHealth == GUIElementDisplayType.Never) SetVisibleHealthBar(false);
                        AccumulatedDamage = 0f;

                        TimeOutActive = false;
                    }
                }
        }

        /// <summary>
        /// Only WhenSelected elements react here. Deselecting hides the health or sanity bar at
        /// once, even while its timeout is still running.
        /// </summary>
        private void SelectedEventRaised() {
            if (DisplayHealth == GUIElementDisplayType.WhenSelected) SetVisibleHealthBar(true);
            if (DisplayName == GUIElementDisplayType.WhenSelected) SetVisibleName(true);
            if (DisplaySanity == GUIElementDisplayType.WhenSelected) SetVisibleSanityBar(true);
        }

        private void DeselectedEventRaised() {
            if (DisplayHealth == GUIElementDisplayType.WhenSelected) SetVisibleHealthBar(false);
            if (DisplayName == GUIElementDisplayType.WhenSelected) SetVisibleName(false);
            if (DisplaySanity == GUIElementDisplayType.WhenSelected) SetVisibleSanityBar(false);
        }

        /// <summary>
        /// Movement swaps which bleeding icon is shown; whether the bleeding group is visible at
        /// all is set separately by SetVisibleBleedingIcons.
        /// </summary>
        private void MoveStartEvent() {
            SetMoveBleedingIcon(true);
        }

        private void MoveStopEvent() {
            SetMoveBleedingIcon(false);
        }

        /// <summary>
        /// Used by events that carry no data. Null means no damage number is shown and nothing is
        /// added to AccumulatedDamage.
        /// </summary>
        private void UpdateHealth() {
            UpdateHealth(null);
        }

        /// <summary>
        /// With CriticalSanityDisplayOnly set, only non-null data marked critical shows the bar, so
        /// the initial null call shows nothing. The percent is updated in every case.
        /// </summary>
        private void UpdateSanity(SanityData sanityData) {
            // Check if we are displaying on sanity loss
            if (DisplaySanityOnLoss)
                // IF we are only displaying on critical changes AND this is a critical change..
                // OR if we are displaying on all changes.
                if (!CriticalSanityDisplayOnly || (sanityData != null && sanityData.critical)) {
                    SetVisibleSanityBar(true);
                    SanityTimeOutTracker = SanityLossTimeOut;
                    SanityTimeOutActive = true;
                }

            if (myCrewEntity != null && myCrewEntity.sanity != null) SetSanityPercent(myCrewEntity.sanity.CurrentSanityPercent());
        }

        /// <summary>
        /// Bleed-out damage neither shows the bar nor restarts the timer, but it still updates the
        /// percent, and below it still adds to AccumulatedDamage.
        /// </summary>
        private void UpdateHealth(DamageData damageData) {
            if (myCrewEntity.healthMod != null) SetVisibleBleedingIcons(myCrewEntity.healthMod.IsBleeding());

            if (DisplayHealthOnDamageTaken)
                if (damageData == null || !damageData.fromBleedOut) {
                    if (DisplayDamageNumbers && damageData != null) SetVisibleDamageNumbers(true);

                    SetVisibleHealthBar(true);
                    DamageTimeOutTracker = DamageOnHealthTimeOut;
                    TimeOutActive = true;
                }


            // The percent is written even while the bar is hidden, so it is current whenever the
            // bar is next displayed.
            SetHealthPercent(myCrewEntity.healthMod.CurrentHealthPercent());

            // True when either flag is set, so damage is summed even when numbers are not
            // displayed.
            if ((DisplayDamageNumbers || DisplayHealthOnDamageTaken) && damageData != null) {
                // LastHitAmount is added only when damage data is present, because heal and death
                // events share this handler.
                AccumulatedDamage = AccumulatedDamage + myCrewEntity.healthMod.LastHitAmount;
                SetDamageNumber(AccumulatedDamage);
            }
        }

        private void UpdateName(string newName) {
            Name.text = newName;
            // -1 leaves the layout width unset so short names take their natural width. A name
            // wanting 520 with MaxNameWidth 400 is capped at 400.
            NameLayout.preferredWidth = Name.preferredWidth <= MaxNameWidth ? -1f : MaxNameWidth;
        }

        public void SetSanityPercent(float percent) {
            // Expects 0 to 1 and truncates when scaling: 0.999 becomes 99, not 100.
            if (SanityBar != null) SanityBar.valueCurrent = (int) (percent * 100);
        }

        public void SetHealthPercent(float percent) {
            if (HealthBar != null) HealthBar.valueCurrent = (int) (percent * 100);
        }

        public void CleanUp() {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The bar is reset to 0 before being shown, so a new interaction never starts with the
        /// last one's value.
        /// </summary>
        public void StartNewInteraction() {
            ProgressBar.valueCurrent = 0;
            SetVisibleProgressBar(true);
        }

        public void CompleteInteraction(bool success) {
            ProgressBar.valueCurrent = 0;
            SetVisibleProgressBar(false);
        }

        public void SetInteractionProgress(float percent) {
            ProgressBar.valueCurrent = (int) (percent * 100);
        }

        private void SetVisibleHealthBar(bool active) {
            HealthContainer.SetActive(active);
        }

        private void SetVisibleName(bool active) {
            Name.gameObject.SetActive(active);
        }

        /// <summary>
        /// With EnableMoveBleed, the still and moving icons take turns as the agent starts and
        /// stops. Without it, the still icon is always on and the moving icon always off.
        /// </summary>
        private void SetMoveBleedingIcon(bool active) {
            // sets the non-moving bleeding icon
            if (BleedingIcon != null) {
                if (myCrewEntity.healthMod != null && myCrewEntity.healthMod.EnableMoveBleed)
                    BleedingIcon.gameObject.SetActive(!active);
                else
                    BleedingIcon.gameObject.SetActive(true);
            }

            // sets the moving bleeding icon
            if (MoveBleedingIcon != null) {
                if (myCrewEntity.healthMod != null && myCrewEntity.healthMod.EnableMoveBleed)
                    MoveBleedingIcon.gameObject.SetActive(active);
                else
                    MoveBleedingIcon.gameObject.SetActive(false);
            }
        }

        private void SetVisibleBleedingIcons(bool active) {
            if (BleedingIconGroup != null) BleedingIconGroup.SetActive(active);
        }

        /// <summary>
        /// Visibility changes at the end of the current frame, through the coroutine below, not
        /// straight away.
        /// </summary>
        private void SetVisibleProgressBar(bool active) {
            StartCoroutine(ProgressBarVisibilityRoutine(active));
        }

        private void SetVisibleProgressText(bool active) {
            ProgressAction.gameObject.SetActive(active);
        }

        private void SetVisibleDamageNumbers(bool active) {
            DamageText.gameObject.SetActive(active);

            // The trigger restarts the damage text animation each time the number is shown.
            if (active && DamageTextAnimController != null) DamageTextAnimController.SetTrigger("InitializeAnim");
        }

        private void SetDamageNumber(float number) {
            // Rounds to the nearest whole number for display: 12.4 shows 12 and 12.6 shows 13.
            DamageText.text = Mathf.RoundToInt(number).ToString();
        }

        private void SetVisibleSanityBar(bool active) {
            if (SanityBarContainer != null) SanityBarContainer.SetActive(active);
        }

        private IEnumerator ProgressBarVisibilityRoutine(bool active) {
            yield return new WaitForEndOfFrame();
            ProgressContainer.SetActive(active);
        }
    }
}
