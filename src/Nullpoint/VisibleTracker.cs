namespace RENNOTIA.Nullpoint
{
	/// <summary>
	/// Concrete VisibleEntity for objects that just need to be seen.
	/// </summary>
	public class VisibleTracker : VisibleEntity
	{
		// No extra functionality needed.
	}
}
