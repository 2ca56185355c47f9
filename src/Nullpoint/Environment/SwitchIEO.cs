using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// IEO implementing a basic interactable switch.
    /// </summary>
    /// <seealso cref="RENNOTIA.Nullpoint.Environment.IEO" />
    public class SwitchIEO : MultiAgentIEO
    {
        /// <summary>
        /// Initiate interaction with this SwitchIEO to the provided UserEntity.
        /// </summary>
        /// <param name="entity">UserEntity interacting with this Switch.</param>
        /// <returns>
        /// Always true.
        /// </returns>
        public override bool Interact(CompoundEntity entity)
        {
            // Accepts every interaction without adding the entity to users, so capacity and IsFull
            // never change.
            return true;
        }
    }
}
