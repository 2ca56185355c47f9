/*
 * Holds a Transform marking an entity's attack center, for objects that have a DestructableEntity.
 */
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules {

    [RequireComponent(typeof(DestructableEntity))]
    public class AttackCenterModule : BaseModule<DestructableEntity> {

        #region Fields

        public Transform center;

        #endregion

    }

}
