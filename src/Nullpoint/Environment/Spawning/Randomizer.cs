/*
 * The non-generic Randomizer base lets spawners find any randomizer with one
 * GetComponentInChildren call, while Randomizer<T> resolves an inspector-assigned behaviour to
 * IRandomizable<T> in Awake and leaves drawing a value between min and max to subclasses.
 */
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public abstract class Randomizer : MonoBehaviour
    {
        protected static readonly Notify Log = NotifyManager.GetInstance<Randomizer>();

        public abstract void Randomize();
    }

    public abstract class Randomizer<T> : Randomizer where T : struct
    {
        [RequireInterface(typeof(IRandomizable))]
        public MonoBehaviour referencedBehavior;
        protected IRandomizable<T> randomizable;
        [SerializeField]
        protected T min;
        [SerializeField]
        protected T max;

        protected virtual void Awake()
        {
            if (this.referencedBehavior == null)
            {
                Log.Error(this, "Randomizer's referenced Behaviour is null.");
                return;
            }

            // The as-cast fails for a behaviour that implements only the non-generic interface or
            // a different T, and that case is logged.
            this.randomizable = this.referencedBehavior as IRandomizable<T>;
            if (this.randomizable == null)
            {
                Log.Error(this, string.Format("Cannot randomize, as the referenced Behaviour is not an IRandomizable<{0}>!", typeof(T).ToString()));
            }
        }
    }
}
