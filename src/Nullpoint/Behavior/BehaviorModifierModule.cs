/*
 * Keeps an entity's behavior modifiers, with at most one modifier per concrete type. Adding a
 * modifier whose exact type is already present deactivates the old one, puts the new one in its
 * slot and activates it. Each frame only active modifiers are updated. Saving writes only active
 * modifiers and returns null when there are none, which SaveOptional allows. Loading calls each
 * saved modifier's Deserialize and then adds it through the same replace-by-type path.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior {

    public class BehaviorModifierModule : BaseModule<CompoundEntity>, IModifyBehavior, ISaveModule<BehaviorModifierModuleSave> {

        #region Fields

        /// <summary>
        /// Unity does not serialize this list; it is rebuilt empty in Awake and refilled only by
        /// AddModifier or Deserialize.
        /// </summary>
        [NonSerialized]
        protected List<BehaviorModifier> modifiers;

        #endregion

        #region Properties

        /// <summary>
        /// Returns an array of the current modifiers
        /// </summary>
        public BehaviorModifier[] Modifiers {
            get {
                // Returns a copy, so changing the returned array does not change the module's
                // list.
                return modifiers.ToArray();
            }
        }

        #endregion

        #region Methods

        protected override void Awake() {
            // Created before base.Awake, so the list exists before any other member of this class
            // can use it.
            modifiers = new List<BehaviorModifier>();
            base.Awake();
        }

        public void AddModifier(BehaviorModifier modifier) {
            // Determine if any other modifiers have the same type. If so then
            // remove the old and replace it with this new modifier
            Type type = modifier.GetType();

            for (int i = 0; i < modifiers.Count; i++) {
                // Exact type equality: a modifier of subclass B where A is present is added as a
                // separate entry instead of replacing A.
                if (modifiers[i].GetType().Equals(type)) {
                    // The old modifier is deactivated before the new one takes its index and is
                    // activated, so two modifiers of one type are never active together.
                    modifiers[i].Deactivate();
                    modifiers[i] = modifier;
                    modifier.Activate(this);
                    return;
                }
            }

            modifiers.Add(modifier);
            modifier.Activate(this);
        }

        public void RemoveModifier(BehaviorModifier modifier) {
            modifiers.Remove(modifier);
        }

        protected virtual void Update() {
            for (int i = 0; i < modifiers.Count; i++) {
                // Inactive modifiers stay in the list but are not updated, and Serialize leaves
                // them out.
                if (modifiers[i].Active) {
                    modifiers[i].Update();
                }
            }
        }

        #region ISaveModule<BehaviorModifierModuleSave> Members

        public bool SaveOptional {
            get {
                return true;
            }
        }

        /// <summary>
        /// Returns null if there are no active BehaviorModifiers
        /// </summary>
        /// <param name="existingSave"></param>
        /// <param name="referenceLookup"></param>
        /// <returns></returns>
        public ModuleSave Serialize(ModuleSave existingSave, Dictionary<UnityEngine.Object, int> referenceLookup) {
            //Return null if there are no modifiers
            if (this.modifiers == null || this.modifiers.Count < 1) {
                // Null means there is nothing to save; with SaveOptional true this module may then
                // be left out of the save.
                return null;
            }

            //Return null if all modifiers are not active
            if (!this.modifiers.Any(x => x.Active)) {
                return null;
            }

            BehaviorModifierModuleSave save = (existingSave as BehaviorModifierModuleSave) ?? ScriptableObject.CreateInstance<BehaviorModifierModuleSave>();

            // Only active modifiers are written, so inactive ones are gone after a load.
            save.Modifiers = modifiers.Where(x => x.Active).ToArray();

            return save;
        }

        public void Deserialize(SerializationManager manager, BehaviorModifierModuleSave save) {
            if (save.Modifiers == null) {
                return;
            }

            for (int i = 0; i < save.Modifiers.Length; ++i) {
                // The modifier restores its state against this module and the entity before
                // AddModifier activates it.
                save.Modifiers[i].Deserialize(this, Entity);
                this.AddModifier(save.Modifiers[i]);
            }
        }

        #endregion

        #endregion

    }

}
