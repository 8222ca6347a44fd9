/*
 * Holds a wave's path points and its start indicator.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour
{
    [field: SerializeField] public WaveIndicator Indicator { get; private set; }
    [field: SerializeField] public Transform[] waypoints { get; private set; }
}
