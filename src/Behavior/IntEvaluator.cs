/*
 * Keeps two ints to be compared by an Evaluator; all six comparisons are exact, unlike the float
 * version.
 */
namespace RENNOTIA.Behavior
{
    /// <summary>
    /// Compares a with b by an Evaluator.
    /// </summary>
    public class IntEvaluator
    {
        public int a;
        public int b;

        public bool Evaluate(Evaluator op)
        {
            switch (op)
            {
                case Evaluator.EqualTo: return a == b;
                case Evaluator.LessThan: return a < b;
                case Evaluator.GreaterThan: return a > b;
                case Evaluator.LessThanEqualTo: return a <= b;
                case Evaluator.GreaterThanEqualTo: return a >= b;
                case Evaluator.NotEqualTo: return a != b;
                // An Evaluator value outside the six handled members throws instead of returning
                // false.
                default: throw new System.ArgumentOutOfRangeException("op", op, null);
            }
        }
    }
}
