// Stand-in for MeadowGames UI Node Connect 4's context menu manager (not available here): the owner type that context items refer to.
using UnityEngine;

namespace MeadowGames.UINodeConnect4.UICContextMenu
{
    public class ContextMenuManager : MonoBehaviour
    {
    }
}
