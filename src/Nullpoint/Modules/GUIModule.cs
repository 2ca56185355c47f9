/*
 * Creates and feeds an overhead GUI for an entity and, optionally, a portrait in the game's
 * portrait manager. Start first builds the GUI instance, then copies the Inspector display
 * settings into its controller, then registers a portrait if requested. Interaction calls are
 * relayed to both the overhead GUI and the portrait, and each target is skipped when absent.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using RENNOTIA.Nullpoint.Core;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(CompoundEntity))]
    public class GUIModule : BaseModule<CompoundEntity>
    {
        /* Game manager portrait controller. */
        GUIPortraitManager manager;
        /* Local portrait controller. */
        PortraitController myPortrait;
        /* Local GUI controller. */
        GUIController myGUI;
        protected static readonly Notify Log = NotifyManager.GetInstance(typeof(GUIModule));

        public Transform GUIMountPosition;
        public GameObject GUIPrefab;

        [Header("Settings pushed to GUI Controller:")]
        public GUIElementDisplayType DisplayName;
        public GUIElementDisplayType DisplayHealth;

        [Header("Portrait Settings: ")]
        [Tooltip("Register a nameplate in the user's interface.")]
        public bool RegisterGUIPortrait = true;

        [Header("Standard GUI Settings:")]
        public bool ShowGUI = true;
        [Tooltip("Should the Health bar appear when damaged? This setting overrides the Display Health Setting.")]
        public bool DisplayHealthOnDamageTaken = true;
        [Tooltip("How long should the health bar (and damage numbers) remain onscreen for after damage?")]
        public float DamageOnHealthTimeOut = 2f;
        [Tooltip("Displays Damage numbers when damage is taken. Uses DamageOnHealthTimeOut to gate visibility.")]
        public bool DisplayDamageNumbers = true;
        [Tooltip("Whether or not a context message should be displayed under the progress bar when interacting.")]
        public bool DisplayProgressText = true;
        

        private void Start(){

            GenerateGUIInstance();
            // Must follow GenerateGUIInstance, because PushGUISettings does nothing while myGUI is
            // still null.
            PushGUISettings();

            // Get GUI manager;
            manager = GameManager.current.PortraitManager;

            // Without a portrait manager an error is logged and no portrait is registered.
            // myPortrait then stays null, so interaction relays reach only the overhead GUI.
            if(manager == null) {
                Log.Error(this, "No Game Manager detected in scene.");
            } else {
                if(RegisterGUIPortrait){
                    RegisterPortrait();
                }
            }
        }

        /// <summary>
        /// Settings pushed to GUI controller.
        /// </summary>
        public void PushGUISettings()
        {
            if(myGUI != null)
            {
                myGUI.DisplayName = this.DisplayName;
                myGUI.DisplayHealth = this.DisplayHealth;
                myGUI.DisplayHealthOnDamageTaken = this.DisplayHealthOnDamageTaken;
                myGUI.DamageOnHealthTimeOut = this.DamageOnHealthTimeOut;
                myGUI.DisplayDamageNumbers = this.DisplayDamageNumbers;
                myGUI.DisplayProgressText = this.DisplayProgressText;

                // Fields are only copied here, so changes made to them after Start reach the
                // controller only through another PushGUISettings call.
                myGUI.ApplyGUISettings();
            }
        }

        private void GenerateGUIInstance(){
            GameObject GUIObject = Instantiate(GUIPrefab);
            // Parented under the shared overhead mount with worldPositionStays false, so the
            // prefab keeps its local position, rotation and scale relative to that mount.
            GUIObject.transform.SetParent(GameManager.current.MenuManager.OverheadMount,false);

            TrackWorldPosition TWP = GUIObject.GetComponent<TrackWorldPosition>();
            if(TWP){
                // The UI object follows GUIMountPosition instead of being a child of the entity.
                TWP.Track(GUIMountPosition);
            } else {
                Log.Error(this, "{0} is attempting to instantiate a GUI object that doesn't have TrackWorldPosition.", name);
            }

            myGUI = GUIObject.GetComponent<GUIController>();
            if(myGUI){
                // The controller receives its entity before Initialize runs.
                myGUI.myCrewEntity = this.Entity;
                myGUI.Initialize();
            } else {
                Log.Error(this, "{0} is attempting to instantiate a GUI object that doesn't have a GUI Controller.", name);
            }
        }

        public void RegisterPortrait(){
            // Relies on the manager set in Start. The returned portrait receives the relayed
            // interaction calls.
            myPortrait = manager.GeneratePortrait(Entity);
        }

        public void UnRegisterPortrait(){
            manager.ClearPortrait(Entity);
        }

        /* Interaction */
        public void StartNewInteraction(){
            // Each target is checked separately, so an entity with only the overhead GUI or only a
            // portrait still gets updates.
            if(myGUI != null)
            {
                myGUI.StartNewInteraction();
            }

            if(myPortrait != null)
            {
                myPortrait.StartNewInteraction();
            }

        }

        public void CompleteInteraction(bool success){
            if(myGUI != null)
            {
                myGUI.CompleteInteraction(success);
            }

            if(myPortrait != null)
            {
                myPortrait.CompleteInteraction(success);
            }
        }

        public void SetInteractionProgress(float progress){
            if(myGUI != null)
            {
                myGUI.SetInteractionProgress(progress);
            }

            if(myPortrait != null)
            {
                myPortrait.SetInteractionProgress(progress);
            }
        }
    }
}
