/*
 * Lists two trigger moments, on enter and on exit.
 */
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
    public enum TriggerType { OnEnter, OnExit }
}
