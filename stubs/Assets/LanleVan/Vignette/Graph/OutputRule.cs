// Stand-in for LanleVan Vignette's OutputRule: how many outputs a node has, fixed or variable.
namespace LanleVan.Vignette.Graph
{
	public struct OutputRule
	{
		public bool IsVariable;
		public int Count;

		public static OutputRule Static(int count)
		{
			return new OutputRule { Count = count };
		}

		public static OutputRule Variable()
		{
			return new OutputRule { IsVariable = true };
		}
	}
}
