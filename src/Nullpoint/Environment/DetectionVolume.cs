/*
 * Keeps a list of visible entities currently inside this object's trigger collider whose
 * visibility passes the aggro mask. Trigger enter and exit add and remove entities, and they log a
 * warning on a repeated enter or on an exit for an entity not in the list. While enabled, the
 * volume also listens to a static event that removes an entity from line of sight. Awake disables
 * the whole object if the collider is not a trigger. Subclasses can react through the virtual
 * AddEntity and RemoveEntity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Environment {
    [RequireComponent(typeof(Collider))]
    public class DetectionVolume : MonoBehaviour {
        private static readonly Notify Log = NotifyManager.GetInstance<DetectionVolume>();

        /// <summary>
        /// Bit flags; only entities that pass EvaluateMask against this value are ever tracked.
        /// </summary>
        [EnumFlags]
        [SerializeField]
        protected Visibility aggroMask;

        private Collider _collider;

        /// <summary>
        /// Holds each matching entity at most once; NonSerialized keeps it out of saved data, so it
        /// starts empty.
        /// </summary>
        [NonSerialized]
        protected List<VisibleEntity> visibleEntities = new List<VisibleEntity>();
        /// <summary>
        /// Returns a copy, so callers cannot change the list.
        /// </summary>
        public VisibleEntity[] VisibleEntities { get { return visibleEntities.ToArray(); } }
        
        protected virtual void Awake() {
            _collider = GetComponent<Collider>();
            if(!_collider.isTrigger) {
                Log.Error(this, "Collider should be set to a trigger. Deactivating this GameObject.");
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Subscribed only while enabled; unsubscribing in OnDisable keeps the static event from
        /// holding on to a disabled volume.
        /// </summary>
        protected virtual void OnEnable() {
            VisibleEntity.ForceRemovedFromLOS += OnEntityForceRemovedFromLOS;
        }

        protected virtual void OnDisable() {
            VisibleEntity.ForceRemovedFromLOS -= OnEntityForceRemovedFromLOS;

        }

        protected virtual void OnEntityForceRemovedFromLOS(VisibleEntity entity) {
            // Applies the same mask test as entry, so only entities this volume could have added
            // are removed.
            if (entity != null && entity.EvaluateMask(aggroMask) && visibleEntities.Contains(entity)) {
                RemoveEntity(entity);
            }
        }

        protected virtual void OnTriggerEnter(Collider other) {
            var ve = other.GetComponent<VisibleEntity>();
            if (ve != null && ve.EvaluateMask(aggroMask)) {
                // A repeated enter is logged and ignored, keeping each entity in the list once.
                if (!visibleEntities.Contains(ve)) {
                    AddEntity(ve);
                } else {
                    Log.Warning(this, string.Format("Received OnTriggerEnter for VisibleEntity '{0}' but the Entity is already considered contained within this volume.", ve.RichTextName));
                }
            }
        }

        protected virtual void OnTriggerExit(Collider other) {
            var ve = other.GetComponent<VisibleEntity>();
            if(ve != null && ve.EvaluateMask(aggroMask)) {
                if(visibleEntities.Contains(ve)) {
                    RemoveEntity(ve);
                } else {
                    Log.Warning(this, string.Format("Received OnTriggerExit for VisibleEntity '{0}' but the Entity is not considered contained within this volume.", ve.RichTextName));
                }
            }
        }

        /// <summary>
        /// In this class every add and remove goes through these two methods.
        /// </summary>
        protected virtual void AddEntity(VisibleEntity entity) {
            visibleEntities.Add(entity);
        }

        protected virtual void RemoveEntity(VisibleEntity entity) {
            visibleEntities.Remove(entity);
        }
    }
}
