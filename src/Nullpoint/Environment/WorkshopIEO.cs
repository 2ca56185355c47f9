/*
 * On completion, opens the workshop for the last user and shows its menu; when that user leaves
 * range, closes both, through the ShipSystemIEO open and close hooks.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
  /// <summary>
  /// Environmental interface object for the workshop.
  /// </summary>
  public class WorkshopIEO : ShipSystemIEO
  {
    [SerializeField]
    private WorkshopModule _workshop;

    protected override void OpenSystem()
    {
      _workshop.OpenWorkshop(_lastUser);
      GameManager.current.MenuManager.ActivateWorkshopMenu(_workshop);
    }

    protected override void CloseSystem()
    {
      _workshop.CloseWorkshop();
      GameManager.current.MenuManager.DeactivateWorkshopMenu(_workshop);
    }
  }
}
