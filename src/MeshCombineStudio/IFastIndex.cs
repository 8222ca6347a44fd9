namespace MeshCombineStudio
{
    /// <summary>
    /// Both properties are settable, so the owning list can rewrite them when the item moves.
    /// </summary>
    public interface IFastIndex
    {
        /// <summary>Reference to the list that this node is stored in</summary>
        IFastIndexList List { get; set; }

        /// <summary>Exact index of this node in the list</summary>
        int ListIndex { get; set; }
    }
}
