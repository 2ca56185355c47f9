namespace RENNOTIA.Core
{
	using System;

	/// <summary>
	/// Supports an integer range, i.e. [1, 10].
	/// </summary>
	[Serializable]
	public class IntRange
	{
		public int Minimum;
		public int Maximum;
		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="IntRange"/> class.
		/// </summary>
		public IntRange()
		{
			
		}
		
		/// <summary>
		/// Determines whether this instance contains the specified input integer.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance contains the specified input; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='input'>
		/// Input.
		/// </param>
		public bool Contains(int input)
		{
			// Both bounds are inclusive, so with Minimum 1 and Maximum 10 both 1 and 10 are
			// contained. If Minimum > Maximum, nothing is contained.
			return (Minimum <= input && input <= Maximum);
		}
	}
}
