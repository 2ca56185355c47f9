/*
 * Shows a floating pickup label for a PickupIEO only while it is visible and not equipped. Equip,
 * Drop and visibility updates all feed into Evaluate, which creates the label from the prefab the
 * first time it should show and afterwards only toggles its Visible flag. Hover state is kept here
 * and passed to the label, including when it is created. Disabling unsubscribes and destroys the
 * label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.UI;
using Random = UnityEngine.Random;



namespace RENNOTIA.Nullpoint.Modules
{

    [RequireComponent(typeof(PickupIEO))]
    public class PickupGUIModule : BaseModule<PickupIEO>, IPointerEnterHandler, IPointerExitHandler
    {

	    [SerializeField] private Transform GUIMountRef;
	    [SerializeField] private GameObject GUIPrefab;

	    private bool _equipped;
	    private bool _mouseOver;
	    private PickupGUIController _refPickupController;

	    protected static readonly Notify Log = NotifyManager.GetInstance(typeof(PickupGUIModule));

	    private bool Equipped
	    {
		    get { return _equipped; }
		    set
		    {

				// Repeated Equip or Drop calls return here without running Evaluate again.
				if (_equipped == value) { return; }
			    _equipped = value;
			    Evaluate();
		    }
	    }

	    private bool MouseOver
	    {
		    get { return _mouseOver; }
		    set
		    {
			    // There is no duplicate check, so each pointer event is passed on to the label.
			    _mouseOver = value;
			    if (_refPickupController)
			    {
				    _refPickupController.MouseOver = _mouseOver;
			    }
		    }
	    }

	    public void Equip()
	    {
		    Equipped = true;
	    }

	    public void Drop()
	    {
		    Equipped = false;
	    }

	    private void OnEnable()
	    {
		    Entity.VisibilityUpdated += OnVisibilityUpdated;
	    }

	    private void OnDisable()
	    {
		    Entity.VisibilityUpdated -= OnVisibilityUpdated;
		    if (!_refPickupController) { return; }
		    // Destroying the label here means a later Evaluate after re-enabling builds a fresh
		    // one.
		    Destroy(_refPickupController.gameObject);
		    _refPickupController = null;
	    }

	    private void OnVisibilityUpdated(int visibilityCount)
	    {
		    Evaluate();
	    }

	    public void OnPointerEnter(PointerEventData eventData)
	    {
		    MouseOver = true;
	    }

	    public void OnPointerExit(PointerEventData eventData)
	    {
		    MouseOver = false;
	    }

	    private void Evaluate()
	    {
		    // With a VisibilityCount of 0, a dropped pickup still hides its label.
		    var flag = !Equipped && Entity.VisibilityCount > 0;
		    if (flag && !_refPickupController) 
		    {
			    if (!GUIPrefab || !GUIPrefab.GetComponent<PickupGUIController>()) {
				    Log.Error(this, "No GUI Prefab assigned, or an illegal prefab is assigned.");
				    // Disabling the module also runs OnDisable, which unsubscribes it from
				    // visibility updates.
				    enabled = false;
				    return;
			    }

			    var go = Instantiate(GUIPrefab);
			    _refPickupController = go.GetComponent<PickupGUIController>();
			    // Passing false keeps the prefab's local transform values under the mount.
			    _refPickupController.transform.SetParent(GameManager.current.MenuManager.PickupMount, false);
			    _refPickupController.DisplayText = ScrapeItemName();
			    _refPickupController.MouseOver = MouseOver;

			    var trackWorldPosition = go.GetComponent<TrackWorldPosition>();
			    // Without TrackWorldPosition, the label is still created but does not follow
			    // GUIMountRef.
			    if (!trackWorldPosition) { return; }

			    trackWorldPosition.Track(GUIMountRef);

		    }
		    else if (_refPickupController) {
			    _refPickupController.Visible = flag;
		    }

	    }

	    private string ScrapeItemName()
	    {
		    if (Entity.Item) {
			    return Entity.GetItemName();
		    }
		    Log.Error(this, "Attempting to scrape item name, but item is null.");
		    return null;

	    }
	}
}
