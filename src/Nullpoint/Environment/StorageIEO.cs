/*
 * Shows the storage menu for one serialized inventory when a user completes interaction, and hides
 * it once that user leaves interaction range or is gone; ShipSystemIEO makes both calls.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
  /// <summary>
  /// IEO for interfacing with storage systems.
  /// </summary>
  public class StorageIEO : ShipSystemIEO
  {
    [SerializeField]
    private InventoryModule _storage;

    protected override void OpenSystem()
    {
      GameManager.current.MenuManager.ActivateStorageMenu(_storage);
    }

    protected override void CloseSystem()
    {
      GameManager.current.MenuManager.DeactivateStorageMenu(_storage);
    }
  }
}
