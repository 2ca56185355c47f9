/*
 * A chainable command action for a basic-behaviors owner that caches the owner's compound entity
 * when constructed and does nothing per frame.
 */
using UnityEngine;


using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;

using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Actions
{
    public class RespawnAction : CommandAction<BasicBehaviors>
    {
        CompoundEntity Entity;
        public RespawnAction(BasicBehaviors owner) : base(owner)
        {
            Entity = Owner.Entity;
        }

        public override bool IsChainable
        {
            get { return true; }
        }

        public override void Update()
        {
        }
    }
}
