/*
 * Plain structs for a voxel contour and a mesh of Int3 vertices with triangle indices; copying
 * either one shares its arrays.
 */
namespace Pathfinding.Voxels
{
    public struct VoxelContour
    {
        public int nverts;
        public int[] verts;
        public int[] rverts;
        public int reg;
        public int area;
    }

    public struct VoxelMesh
    {
        public Int3[] verts;
        public int[] tris;
    }
}
