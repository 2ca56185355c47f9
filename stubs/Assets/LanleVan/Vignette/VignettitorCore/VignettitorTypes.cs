// Stand-in for LanleVan Vignette's editor types VignettePasteResult and VignettitorDataController: named by the clipboard interface only.
namespace LanleVan.Vignette.VignettitorCore
{
	public class VignettePasteResult
	{
	}

	public class VignettitorDataController
	{
	}
}
