// Stand-in for Exoa Touch Camera Pro's Exoa.Cameras.CameraPerspective (not available here): the touch-driven perspective camera behaviour, switched on and off by its callers; no touch input is read.
using UnityEngine;

namespace Exoa.Cameras
{
    public class CameraPerspective : MonoBehaviour
    {
    }
}
