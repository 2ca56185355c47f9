/*
 * Declares a single hook for objects entering a pool.
 */
namespace Pathfinding.Util
{
    public interface IAstarPooledObject
    {
        void OnEnterPool();
    }
}
