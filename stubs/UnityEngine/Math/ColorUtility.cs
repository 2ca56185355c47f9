// Stand-in for Unity's ColorUtility: colour to HTML hex strings.
namespace UnityEngine
{
	public static class ColorUtility
	{
		/// <summary>"RRGGBBAA" in upper-case hex, each channel clamped to [0, 1] and scaled to a byte.</summary>
		public static string ToHtmlStringRGBA(Color color)
		{
			return $"{ToByte(color.r):X2}{ToByte(color.g):X2}{ToByte(color.b):X2}{ToByte(color.a):X2}";
		}

		private static byte ToByte(float value) => (byte)Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
	}
}
