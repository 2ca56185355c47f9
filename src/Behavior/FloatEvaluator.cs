/*
 * Keeps two floats to be compared by whichever Evaluator the caller picks.
 */
using UnityEngine;

namespace RENNOTIA.Behavior
{
    /// <summary>
    /// Compares a with b by an Evaluator; equality is taken as Mathf.Approximately.
    /// </summary>
    public class FloatEvaluator
    {
        public float a;
        public float b;

        public bool Evaluate(Evaluator op)
        {
            switch (op)
            {
                case Evaluator.EqualTo: return Mathf.Approximately(a, b);
                // The ordering tests are exact, so with a = 1.0000001 and b = 1, EqualTo gives
                // true while LessThanEqualTo gives false.
                case Evaluator.LessThan: return a < b;
                case Evaluator.GreaterThan: return a > b;
                case Evaluator.LessThanEqualTo: return a <= b;
                case Evaluator.GreaterThanEqualTo: return a >= b;
                case Evaluator.NotEqualTo: return !Mathf.Approximately(a, b);
                // Any value outside the six members, such as a cast integer, throws.
                default: throw new System.ArgumentOutOfRangeException("op", op, null);
            }
        }
    }
}
