/*
 * Lists two prefab hide modes, with Open as zero.
 */
namespace PrefabEvolution
{
    public enum PrefabHideMode
    {
        Open,
        Closed
    }
}
