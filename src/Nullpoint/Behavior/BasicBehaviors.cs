using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior {
    [RequireComponent(typeof(CompoundEntity))]
    public abstract class BasicBehaviors : BaseModule<CompoundEntity>, IDestructable {

        protected static readonly Notify Log = NotifyManager.GetInstance(typeof(BasicBehaviors));

        #region Fields

        /// <summary>
        /// Cached reference to the ActionBehavior variable struct. Do not read or write 
        /// to this Action outside of BasicBehaviors class.
        /// 
        /// It is public to make it easier to take advantage of polymorphism, they are type safe as long
        /// as all extending BasicBehavior classes use their respective ActionBehavior implementation.
        /// </summary>
        [NonSerialized]
        public CommandAction CurrentCommandAction;

        [Tooltip("The list of strings this entity will consider hostile.")]
        public List<string> AggroTags = new List<string>();

        #endregion

        #region Fields
        public Transform Target;
        public DestructableEntity TargetEntity;
        #endregion

        #region Methods

        protected virtual void Start() { }

        public virtual CommandAction GetDefaultCommandAction() {
            // The base version returns null, so subclasses supply a real default.
            return null;
        }

        public void ClearTargets() {
            TargetEntity = null;
            this.Target = null;
        }

        protected virtual void Update() {
            CurrentCommandAction.Update();
        }

        public void CommandStop() {
            CurrentCommandAction.Cancel(true);
        }

        #region IDestructable

        /// <summary>
        /// Not supported here; calling it throws.
        /// </summary>
        public virtual void Revive() {
            throw new NotImplementedException();
        }

        public virtual void Die(DamageData damageData) {
            
        }

        public virtual string LogState() {
            return CurrentCommandAction.RichTextName;
        }

        #endregion

        #endregion

    }

}
