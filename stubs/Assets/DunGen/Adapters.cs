// Stand-in for DunGen's Adapters namespace: imported by the game, none of its types used.
namespace DunGen.Adapters
{
}
