// Stand-in for LanleVan's custom namespace: imported by the game, none of its types used.
namespace LanleVan.custom
{
}
