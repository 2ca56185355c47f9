using RENNOTIA.Nullpoint.Core;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{

  /// <summary>
  /// Base class for IEOs which interface with Ship Systems.
  /// </summary>
  public abstract class ShipSystemIEO : SingleAgentIEO
  {

    protected CompoundEntity _lastUser;

    private Coroutine _watchDistanceCoroutine = null;

    /// <summary>
    /// Initiate interaction with this IEO for the provided user UserEntity.
    /// </summary>
    /// <param name="entity">UserEntity interacting with this Switch.</param>
    /// <returns>
    /// True if UserEntity is within interaction distance.
    /// </returns>
    public override bool Interact(CompoundEntity entity)
    {
      // Completes at once with no progress phase, unlike notes.
      if (!base.Interact(entity))
      {
        return false;
      }

      user = entity;
      if (Claimed != null)
      {
        Claimed(user);
      }

      Complete();
      return true;
    }

    /// <summary>
    /// Handle completing interaction.
    /// </summary>
    protected override void Complete()
    {
      // Saved before the base Complete clears the user, because OpenSystem and the distance watch
      // need it.
      _lastUser = user;

      base.Complete();

      OpenSystem();

      // Re-opening restarts the watch so only one coroutine ever tracks distance.
      if(_watchDistanceCoroutine != null)
      {
        StopCoroutine(_watchDistanceCoroutine);
      }

      _watchDistanceCoroutine = StartCoroutine(AsyncWatchDistance());
    }

    /// <summary>
    /// Open the corresponding ship system.
    /// </summary>
    protected abstract void OpenSystem();

    /// <summary>
    /// Close the corresponding ship system.
    /// </summary>
    protected abstract void CloseSystem();

    /// <summary>
    /// Handle early termination of system menus.
    /// </summary>
    /// <returns></returns>
    private IEnumerator AsyncWatchDistance()
    {
      // Squared range avoids a square root each frame, for example a range of 3 is compared
      // against 9.
      float sqrRange = interactionRange * interactionRange;

      while(true)
      {
        // A destroyed last user also closes the system, since a destroyed Unity object tests
        // false.
        if(_lastUser)
        {
          Vector3 lastUserToIEO = _lastUser.transform.position - transform.position;
          if(lastUserToIEO.sqrMagnitude <= sqrRange)
          {
            yield return null;
            continue;
          }
        }

        CloseSystem();
        break;
      }

      // Cleared so the next Complete does not try to stop a coroutine that has already finished.
      _watchDistanceCoroutine = null;
    }
  }
}
