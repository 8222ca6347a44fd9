/*
 * Combine modes with explicit values: StaticObjects is 0 and DynamicObjects is 1.
 */
namespace MeshCombineStudio
{
    public enum CombineMode { StaticObjects = 0, DynamicObjects = 1 }
}
