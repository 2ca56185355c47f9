/*
 * Enumerates six comparison operators and two evaluation triggers, event or update.
 */
using UnityEngine;

namespace RENNOTIA.Behavior
{
    public enum Evaluator { EqualTo, LessThan, GreaterThan, LessThanEqualTo, GreaterThanEqualTo, NotEqualTo }
    public enum EvaluationType { Event, Update }
}
