// Stand-in for Unity's Random: a seedable xorshift128 generator; the seed is fixed at start so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		private static uint s_X, s_Y, s_Z, s_W;

		static Random() { InitState(0); }

		/// <summary>Seeds the generator (the state is spread from the seed with splitmix steps).</summary>
		public static void InitState(int seed)
		{
			ulong s = (uint)seed;
			s_X = Mix(ref s); s_Y = Mix(ref s); s_Z = Mix(ref s); s_W = Mix(ref s);
			if ((s_X | s_Y | s_Z | s_W) == 0) s_W = 1;
		}

		private static uint Mix(ref ulong s)
		{
			ulong z = s += 0x9E3779B97F4A7C15UL;
			z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
			z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
			return (uint)((z ^ (z >> 31)) >> 32);
		}

		private static uint Next()
		{
			uint t = s_X ^ (s_X << 11);
			s_X = s_Y; s_Y = s_Z; s_Z = s_W;
			return s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
		}

		/// <summary>A number from 0 to 1, both included.</summary>
		public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

		/// <summary>A number from min to max, both included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>A whole number from min (included) to max (excluded); min when they are equal.</summary>
		public static int Range(int min, int max)
		{
			long span = (long)max - min;
			if (span == 0) return min;
			return span > 0 ? (int)(min + (long)(Next() % (ulong)span)) : (int)(min - (long)(Next() % (ulong)(-span)));
		}
	}
}
