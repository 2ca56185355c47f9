/*
 * Switches a compound entity between animator-driven and physics-driven motion using every
 * Rigidbody beneath it. Awake gathers the bodies and repairs character joints that have no
 * connected body. Start puts the bodies into the kinematic, animated state. ConvertToRagdoll
 * disables the animator, frees the bodies and pushes the root body once, and ResetToAnimated
 * reverses this. A second conversion while a ragdoll is active is refused with an error.
 */
namespace RENNOTIA.Nullpoint.Modules
{
    using UnityEngine;

    [RequireComponent (typeof (CompoundEntity))]
    public class RagdollModule : BaseModule<CompoundEntity>
    {
        public Rigidbody RootJoint;
        public Vector3 DefaultDeathForce;

		/// <summary>
		/// Upward part added to every push, so the root body lifts as it is thrown.
		/// </summary>
		private static Vector3 TheatricalKnockbackLift = new Vector3(0, 0.5f, 0);

        protected static readonly RENNOTIA.Core.Notify Log = RENNOTIA.Core.NotifyManager.GetInstance (typeof (RagdollModule));

        private bool _ragdollInitiated;

        private Rigidbody[] _ragdollparts;

        private AnimationModule _animMod;

		private CharacterController _controller;
        protected override void Awake ()
        {
            base.Awake ();
            // GetComponentsInChildren also searches this object itself, so a Rigidbody on the root
            // is included.
            this._ragdollparts = base.GetComponentsInChildren<Rigidbody> ();
            var joints = base.GetComponentsInChildren<CharacterJoint> ();
            foreach (var joint in joints)
            {
                // if the joint is dangling, fix it dammit!
                if (joint.connectedBody == null)
                {
                    Log.Error ("The CharacterJoint on '{0}' in '{1}' " +
                               "does not have a connected Rigidbody. This will result " +
                               "in a broken ragdoll. Attempting to fix.",
                        joint.name, this.Entity.RichTextName);
                    var currentTransform = joint.transform.parent;
                    Rigidbody connected = null;
                    // Walks up the parent chain and connects the joint to the nearest ancestor
                    // that has a Rigidbody; when no ancestor has one, the joint stays unconnected.
                    while (currentTransform != null && connected == null)
                    {
                        connected = currentTransform.GetComponent<Rigidbody> ();
                        if (connected != null)
                        {
                            joint.connectedBody = connected;
                        }
                        else
                        {
                            currentTransform = currentTransform.parent;
                        }
                    }
                }
            }
        }

        private void Start ()
        {
            this._animMod = this.Entity.animationMod;
            // Kinematic bodies keep physics from moving the limbs while the animator drives them.
            this.ResetToAnimated ();
			this._controller = this.GetComponent<CharacterController> ();
            // Ragdoll module might be a problem, since the ragdoll module might expect an animation module to be there
            if (this._animMod.AgentAnimator == null)
            {
                Log.Error (this, "Ragdoll Module requipres a valid Animator on the AnimationModule component to use.");
            }
        }

        public void ConvertToRagdoll ()
        {
            if (this._ragdollInitiated)
            {
                Log.Error (this, "Double ragdoll conversion!");
                return;
            }

            Actions.ActionDebugger.LogTrace (this.Entity.behavior, this, "'{0}' is converting to ragdoll!",name);

            // Must be set before ApplyForceToRagdoll, which returns early while no ragdoll is
            // active.
            this._ragdollInitiated = true;
            this.ApplyForceToRagdoll (this.DefaultDeathForce);

            this._animMod.AgentAnimator.enabled = false;
        }

        public void ApplyForceToRagdoll (Vector3 Force)
        {
            if (!this._ragdollInitiated)
            {
                return;
            }

            // Every body becomes non-kinematic, but only RootJoint receives force; with RootJoint
            // unassigned the parts just fall.
            foreach (var part in this._ragdollparts)
            {
                part.isKinematic = false;
                // we only want to apply force on the main body of the disolved entity, but we might want to break it apart
                if (this.RootJoint != null && this.RootJoint == part)
                {
					if (this._controller != null)
					{
						// The controller's current velocity is added so the body keeps its
						// momentum; the sum is scaled by 5 and applied as a velocity change, which
						// ignores mass. For example, Force (2,0,0) with the controller at rest
						// gives (2,0.5,0)×5 = (10,2.5,0).
						part.AddForce ((Force + this._controller.velocity + RagdollModule.TheatricalKnockbackLift) * 5.0f, ForceMode.VelocityChange);    
					}
					else
					{
						part.AddForce ((Force + RagdollModule.TheatricalKnockbackLift) * 5.0f, ForceMode.VelocityChange);   
					}
                }
            }
        }

        /// <summary>
        /// public reset method used to allow game logic to stop an insta-death
        /// for client death animations</summary>
        public void ResetToAnimated ()
        {
            // Clearing the flag also makes later ApplyForceToRagdoll calls do nothing until the
            // next conversion.
            this._ragdollInitiated = false;
            this._animMod.AgentAnimator.enabled = true;
            foreach (var part in this._ragdollparts)
            {
                part.isKinematic = true;
            }
        }
    }
}
