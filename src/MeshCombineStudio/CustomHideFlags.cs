/*
 * Hide options as distinct powers of two from 1 to 32, so values can be combined bitwise.
 */
namespace MeshCombineStudio
{
    public enum CustomHideFlags
    {
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32
    }
}
