/*
 * Creates portrait objects under one container, links each to a CompoundEntity and keeps them in a
 * list so a portrait can later be found and removed by its entity. Hide and Show switch the whole
 * container.
 */
using System.Collections.Generic;
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI {
    public class GUIPortraitManager : MonoBehaviour {
        private static readonly Notify Log = NotifyManager.GetInstance<GUIPortraitManager>();

        public GameObject PortraitPrefab;
        public GameObject PortraitContainer;
        private readonly List<PortraitController> Portraits = new List<PortraitController>();

        public void Hide() {
            PortraitContainer.SetActive(false);
        }

        public void Show() {
            PortraitContainer.SetActive(true);
        }

        public PortraitController GeneratePortrait(CompoundEntity entity) {
            var portrait = Instantiate(PortraitPrefab);
            portrait.transform.SetParent(PortraitContainer.transform);

            var controller = portrait.GetComponent<PortraitController>();
            // A prefab without a PortraitController gives null and is not added to the list.
            if (controller == null) {
                Log.Error(this, "Invalid Portrait Prefab Entity.");
                return null;
            }

            // The entity is assigned before Initialize so that initialization can read it.
            controller.myCrewEntity = entity;
            controller.Initialize();
            Portraits.Add(controller);
            return controller;
        }

        /// <summary>
        /// Removes and cleans up only the first portrait for the entity, then returns at once so
        /// the loop never runs over the changed list; an unknown entity does nothing.
        /// </summary>
        public void ClearPortrait(CompoundEntity entity) {
            for (var i = 0; i < Portraits.Count; i++)
                if (Portraits[i].myCrewEntity == entity) {
                    var port = Portraits[i];
                    Portraits.Remove(port);
                    port.CleanUp();
                    return;
                }
        }
    }
}
