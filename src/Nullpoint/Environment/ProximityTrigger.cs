/*
 * Turns a Collider on the same GameObject into a trigger volume and relays Unity's enter and exit
 * callbacks to the EnterVolume and ExitVolume UnityEvents for any collider; subclasses override
 * the callbacks to filter which colliders count.
 */
using System;
using RENNOTIA.Core;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.Nullpoint.Environment
{
    public class ProximityTrigger : MonoBehaviour
    {
        private static readonly Notify Log = NotifyManager.GetInstance<ProximityTrigger>();

        protected Collider Collider;

        public UnityEvent EnterVolume = new UnityEvent();
        public UnityEvent ExitVolume = new UnityEvent();

        protected virtual void Awake()
        {
            this.Collider = this.GetComponent<Collider>();
            // Without a Collider no trigger callbacks can arrive, so the GameObject is deactivated
            // instead of sitting inert.
            if (this.Collider == null)
            {
                Log.Error(this, "A ProximityTrigger must have a Collider!");
                this.gameObject.SetActive(false);
                return;
            }

            this.Collider.isTrigger = true;
        }

        protected virtual void OnTriggerEnter(Collider col)
        {
            this.EnterVolume.Invoke();
        }

        protected virtual void OnTriggerExit(Collider col)
        {
            this.ExitVolume.Invoke();
        }
    }
}
