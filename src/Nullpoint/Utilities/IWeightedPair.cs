/*
 * Pairs a value with a float weight; being covariant, it lets a derived-type pair be used as a
 * base-type pair.
 */
#region INCLUDES
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.Utilities 
{
	public interface IWeightedPair<out T>
	{
		T Value { get; }
		float Weight { get; }
	}
}
#endregion
