using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Core;
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;
using RENNOTIA.Nullpoint.UI;

namespace RENNOTIA.Nullpoint.Environment
{
  /// <summary>
  /// An IEO for returning to the ship. This class will handle
  /// cleaning up the crew who did not return.
  /// </summary>
  public class ReturnToShipIEO : BaseLevelTransitionIEO
  {
    [SerializeField]
    private DetectionVolume _detectionVolume;

    /// <summary>
    /// Handle transitions back to the ship.
    /// </summary>
    public override void LaunchTransition()
    {
      // Demo flow ends the run at a success screen instead of returning to the ship.
      if(NullpointApp.App.UseDemoFlow)
      {
        SignalDispatcher.Broadcast<SaveManager.PurgeSignal>(this, null);
        Minimap.Instance.enabled = false;
        GameManager.current.MenuManager.InitializeSuccessScreen();
      }
      else
      {
        // Snapshot to an array, because crewInShip is changed inside the loop below.
        List<CompoundEntity> crewInShip = new List<CompoundEntity>(CrewManager.current.ActiveCrew);
        CompoundEntity[] deployedCrew = crewInShip.ToArray();
        List<VisibleEntity> crewAtSignal = new List<VisibleEntity>(_detectionVolume.VisibleEntities);
        for (int i = 0; i < deployedCrew.Length; ++i)
        {
          // Crew which does not return towards the end of
          // level transition sequence are set to deceased.
          if(!crewAtSignal.Contains(deployedCrew[i]))
          {
            crewInShip.Remove(deployedCrew[i]);
            // Destroyed crew can leave null entries; they are dropped from the list without being
            // recorded.
            if (deployedCrew[i] != null)
            {
              // Dies as from damage: DeathAction records the casualty and removes the member
              // from the crew; a monster targeting it then holds a dead target, which saves.
              deployedCrew[i].behavior.Die(new DamageData());
            }
          }
        }

        _saveManager.ReturnToLastSuperStructureLevel();
      }
    }
  }
}
