/** DeployGUIController.cs
 *  
 *  This class controls the behavior of the Line of sight displayed at the character's feet
 */




using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;

using UnityEngine;

using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.SimpleSelect;

namespace RENNOTIA.Nullpoint.Modules
{
    /// <summary>
    /// Shows the weapon firing cone at the crewman's feet while that crewman is selected and, when
    /// RequireDeployment is set, deployed.
    /// </summary>
    public class DeployGUIController : MonoBehaviour
    {
        // Whether this behaviour waits to render less-than-perfect sightlines only after
        // character has deployed
        public bool RequireDeployment = true;

        public CompoundEntity myCrewEntity;
        public Transform LoSAngleGroup;
        public Transform AngleLeft;
        public Transform AngleRight;
        public Transform ScalarLeft;
        public Transform ScalarRight;

        //Default values for LoSAngle, meaning when the player has no weapons or unit is not deployed
        public float DefaultRange = 0.5f;
        public float DefaultAngle = 45f;
        public float AngleOffsetFromBase = 1f;
        
        private bool selected = false;
        private bool deployed = false;
        private bool forceHide = false;
        private bool initialized = false;

        #region INIT 

        public void ForceHide(bool hidden) {
            forceHide = hidden;
            EvaluateDeployVisibility();
        }

        public bool IsVisible() {
            return LoSAngleGroup.gameObject.activeSelf;
        }

        public bool IsInitialized() {
            return initialized;
        }

        /// <summary>
        /// The cone is hidden before Initialize so it never shows stale values. If myCrewEntity is
        /// unset, it stays hidden until Initialize is called later.
        /// </summary>
        void OnEnable() {
            //hide while waiting on initialization
            SetVisibleAngles(false);
            Initialize();
        }

        public void Initialize() {
            // Guarded so the handlers are subscribed only once. OnDisable unsubscribes and clears
            // initialized, so a re-enable subscribes again.
            if(initialized || !myCrewEntity) {
                return;
            }

            // This first call runs with selected and deployed still false, so it only hides the
            // cone. The real state is applied after initialized is set.
            EvaluateDeployVisibility();

            if(myCrewEntity.selectableMod != null) {
                selected = myCrewEntity.selectableMod.IsSelected();
                myCrewEntity.selectableMod.SelectedEvent += SelectedEvent;
                myCrewEntity.selectableMod.DeselectedEvent += DeselectedEvent;
            }
            
            if(myCrewEntity.agent != null) {
                deployed = myCrewEntity.agent.IsDeployed;
                myCrewEntity.agent.Deployed += DeployEvent;
            }

            if(myCrewEntity.weaponMod != null) {
                myCrewEntity.weaponMod.EquipmentChanged += EquipmentEvent;
            }

            initialized = true;
            EvaluateDeployVisibility();
        }

        void OnDisable() {
            // Skipped when Initialize never subscribed anything.
            if(!initialized) {
                return;
            }

            if (myCrewEntity.selectableMod != null)
            {
                myCrewEntity.selectableMod.SelectedEvent -= SelectedEvent;
                myCrewEntity.selectableMod.DeselectedEvent -= DeselectedEvent;
            }

            if (myCrewEntity.agent != null)
            {
                myCrewEntity.agent.Deployed -= DeployEvent;
            }

            if (myCrewEntity.weaponMod != null)
            {
                myCrewEntity.weaponMod.EquipmentChanged -= EquipmentEvent;
            }

            initialized = false;
        }
        #endregion

        #region EVENT HANDLING
        private void EquipmentEvent(WeaponController weapon) {
            EvaluateDeployVisibility();
        }
        
        private void DeployEvent(bool isDeployed) {
            deployed = isDeployed;
            EvaluateDeployVisibility();
        }

        private void SelectedEvent() {
            selected = true;
            EvaluateDeployVisibility();
        }

        private void DeselectedEvent() {
            selected = false;
            EvaluateDeployVisibility();
        }
        #endregion

        #region GUI AND TRANSFORMS
        private void SetVisibleAngles(bool visible) {
            if (!LoSAngleGroup) {
                return;
            }
            LoSAngleGroup.gameObject.SetActive(visible);
        }

        // Determine whether show LoSAngle
        public void EvaluateDeployVisibility(){
            // All three conditions are needed: selected, deployed or not requiring deployment, and
            // not force-hidden.
            if(selected && (deployed || !RequireDeployment) && !forceHide) {
                UpdateAnglesAndRange();
                SetVisibleAngles(true);
            }
            else {
                SetVisibleAngles(false);
            }
        }


        // Function to update LoSAngle based on weapon attack range and note that angles will default when not
        // deployed
        void UpdateAnglesAndRange()
        {
            // Set the W axis of LoSAngle to correspond with weapon's attack range
            // No weapons will mean setting default range
            float range = DefaultRange;
            if(myCrewEntity.weaponMod != null && myCrewEntity.weaponMod.Weapon != null) {
                range = myCrewEntity.weaponMod.Weapon.Item.MaxRange;
            }

            SetRange(ScalarLeft, range);
            SetRange(ScalarRight, range);

            float angle = DefaultAngle;
            if(myCrewEntity.weaponMod != null && myCrewEntity.weaponMod.Weapon != null) {
                // DeployedAttackAngle is the full cone width, split evenly to each side. For
                // example, 90 degrees gives arms at -45 and +45. The fallback DefaultAngle is used
                // as a half-angle directly.
                angle = myCrewEntity.weaponMod.Weapon.Item.DeployedAttackAngle / 2.0f;
            }

            SetAngles(AngleLeft, -angle);
            SetAngles(AngleRight, angle);
        }

        private void SetAngles(Transform LoSAngle, float angle)
        {
            if(!LoSAngle) {
                return;
            }
            
            Vector3 rot = LoSAngle.transform.localEulerAngles;
            rot.y = angle;
            LoSAngle.transform.localEulerAngles = rot;
        }
        
        private void SetRange(Transform scalar, float distance)
        {
            if(!scalar) {
                return;
            }

            // Scale the width of the sightline (but not the height or length)
            Vector3 scale = scalar.transform.localScale;
            // Local Y holds the length here, so the scalar mesh's Y axis must point along the
            // sightline.
            scale.y = distance;

            // Stretch the sightline out so that the base is centered at the character's feet
            Vector3 pos = scalar.transform.localPosition;
            // The mesh is centred on its position, so moving it half its length plus the offset
            // puts its near end at AngleOffsetFromBase. For example, range 4 and offset 1 give z
            // 3, spanning 1 to 5.
            pos.z = (distance/2f) + AngleOffsetFromBase;


            // Apply changes
            scalar.transform.localScale = scale;
            scalar.transform.localPosition = pos;
        }
        #endregion
    }
}
