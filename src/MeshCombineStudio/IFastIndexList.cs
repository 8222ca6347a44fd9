/*
 * List removal contract, by index or by IFastIndex item, each returning a bool.
 */
namespace MeshCombineStudio
{
    public interface IFastIndexList
    {
        bool RemoveAt(int index);
        bool Remove(IFastIndex item);
    }
}
