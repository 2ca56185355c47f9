/*
 * Declares pathfinding graph capabilities. Linecast overloads add, step by step, a start-node
 * hint, hit info and a node trace. Area updates come with an init step and an async-threading
 * query, alongside enums for four or eight neighbours and ray direction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public interface IRaycastableGraph
    {
        bool Linecast(Vector3 start, Vector3 end);
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint);
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
    }

    public interface IUpdatableGraph
    {
        void UpdateArea(GraphUpdateObject o);
        void UpdateAreaInit(GraphUpdateObject o);
        GraphUpdateThreading CanUpdateAsync(GraphUpdateObject o);
    }

    public enum NumNeighbours
    {
        Four,
        Eight
    }

    public enum RayDirection
    {
        Up,
        Down,
        Both
    }
}
