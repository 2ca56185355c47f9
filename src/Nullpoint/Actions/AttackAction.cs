using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior.Events;
using RENNOTIA.Nullpoint.Behavior.Events.Data;
using RENNOTIA.Nullpoint.Behavior.Events.Values;
using RENNOTIA.Nullpoint.CombatSystem;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Utils;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// T is limited to CommandAction types. The returned action need not be of type T.
    /// </summary>
    public interface IBypassOverride<T>
        where T : CommandAction
    {
        CommandAction BypassOverride(T overriddenAction);
    }

    public interface IExitDeploy
    {
        CommandAction ExitDeploy(CommandAction currentAction);
    }
}
