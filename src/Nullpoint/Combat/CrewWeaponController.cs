/*
 * Adds a pickup and a physical collider to a crew weapon: owner changes equip or drop the pickup,
 * and the physics toggles enable or disable the collider after the base behaviour has run.
 */
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Combat
{
    public class CrewWeaponController : WeaponController
    {
        [SerializeField]
        private WeaponPickup pickup;
        [SerializeField]
        private Collider physicalCollision;

        public Collider PhysicalCollision
        {
            get { return physicalCollision; }
        }

        public override void SetOwner(WeaponModule Owner)
        {
            base.SetOwner(Owner);

            // _owner, as left by base.SetOwner, decides the outcome: no owner drops the pickup and
            // any owner equips it.
            if (_owner == null)
                pickup.Drop();
            else
                pickup.Equip();
        }

        public override void EmployPhysics()
        {
            base.EmployPhysics();
            physicalCollision.enabled = true;
        }

        public override void UnemployPhysics()
        {
            base.UnemployPhysics();
            physicalCollision.enabled = false;
        }
    }
}
