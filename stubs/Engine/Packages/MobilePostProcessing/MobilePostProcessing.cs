// Stand-in for the Mobile Post Processing asset's MobilePostProcessing camera effect (global namespace; not available here): keeps its settings.
using UnityEngine;

public class MobilePostProcessing : MonoBehaviour
{
    public float Saturation = 1f;
}
