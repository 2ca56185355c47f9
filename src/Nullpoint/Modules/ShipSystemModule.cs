/*
 * Registers a ship system with the level director and the inventory helper, and shows or hides its
 * GameObject by whether the ship's inventory holds a required item. Awake requires a token, tracks
 * the system and waits for the inventory helper to initialize. That handler enters debug mode,
 * where the object stays visible and no watch is set, when the ship manager or ship entity is
 * missing; otherwise it evaluates visibility and watches ship inventory changes. OnEnable and
 * OnDisable keep the registration in step with the object's active state.
 */
namespace RENNOTIA.Nullpoint.Modules
{
    using UnityEngine;
    using RENNOTIA.Core;
    using RENNOTIA.Nullpoint.Core;
    using RENNOTIA.Nullpoint.Inventory;
    using RENNOTIA.Nullpoint.Items;
    using RENNOTIA.Nullpoint.Managers;
    // ReSharper disable RedundantArgumentDefaultValue

    /// <inheritdoc />
    /// <summary>
    ///   The ship system module is a module attached to the various ship systems.
    ///   It provides a token (Data.ShipSystemToken) that is used to identify the system to the various managers
    ///   that need it.
    /// </summary>
    public class ShipSystemModule : BaseModule<CompoundEntity>
    {
        private static readonly Notify Log = NotifyManager.GetInstance<ShipSystemModule>();

        [SerializeField, NullpointPicker(typeof(Data.ShipSystemToken), ResourceTypes.ShipSystem, "Select Ship System Token", false, "Assets/Data/Ship System Tokens")] private string _token;
        [SerializeField] private Item _visbilityRequiredItem;
        [SerializeField] private bool _debugMode;
        [SerializeField] private InventoryHelper _inventoryHelper;

        public string Token { get { return this._token; } }

        private bool _tracked;

        protected override void Awake()
        {
            base.Awake();
            // An empty token aborts Awake with an exception, so the system is never tracked.
            if (string.IsNullOrEmpty(this._token))
            {
                throw new MissingReferenceException("Token is unset");
            }

            // Marked tracked here so the OnEnable that Unity runs right after Awake does not
            // register the system a second time.
            this._tracked = true;
            LevelDirector.Instance.Track(this);
            this._inventoryHelper.TrackShipSystemInventory(this.Entity.inventory);
            this._inventoryHelper.PostInitalize += this.OnInventoryHelperInitialized;
        }

        private void OnInventoryHelperInitialized()
        {
            // Unsubscribes first so this setup runs only once.
            this._inventoryHelper.PostInitalize -= this.OnInventoryHelperInitialized;

            if (!GameManager.current || !GameManager.current.ShipManager)
            {
                this._debugMode = true;
                Log.Warning(this, "{0}: Can't locate ShipManager, entering DebugMode",
                    this.gameObject.GetNodePath());
                return;
            }

            if (!GameManager.current.ShipManager.ShipEntity)
            {
                this._debugMode = true;
                Log.Warning(this, "{0}: Can't locate ShipEntity, entering DebugMode",
                    this.gameObject.GetNodePath());
                return;
            }

            this.EvaluateVisibility();
            // Evaluated once now, then again on each change in the ship inventory category.
            this._inventoryHelper.SetWatch(true, Inventory.InventoryHelper.InventoryCategories.Ship, this.EvaluateVisibility);
        }

        private void OnEnable()
        {
            if (this._tracked == false)
            {
                this._tracked = true;
                LevelDirector.Instance.Track(this);
                this._inventoryHelper.TrackShipSystemInventory(this.Entity.inventory);
            }
        }

        private void OnDisable()
        {
            // While LevelDirector reports it is shutting down, the system stays registered and
            // nothing is untracked.
            if (this._tracked == false || LevelDirector.ShuttingDown)
            {
                return;
            }

            this._tracked = false;
            LevelDirector.Instance.UnTrack(this);
            this._inventoryHelper.UnTrackShipSystemInventory(this.Entity.inventory);
        }

        private void OnDestroy()
        {
            // in debug mode we don't performed tracked inventory checks anyway
            if (this._debugMode)
            {
                return;
            }

            this._inventoryHelper.SetWatch(false, Inventory.InventoryHelper.InventoryCategories.Ship, this.EvaluateVisibility);
        }

        private void EvaluateVisibility()
        {
            var active = this._debugMode || // make me live
                         this._visbilityRequiredItem == null || // no data required to see
                         this._inventoryHelper.HasAny(
                             this._visbilityRequiredItem,
                             InventoryHelper.InventoryCategories.Ship);
            // Hiding the object runs OnDisable, which untracks it from the director and the
            // inventory helper; showing it again re-registers it through OnEnable, while the
            // inventory watch stays in place.
            this.gameObject.SetActive(active);
        }
    }
}
