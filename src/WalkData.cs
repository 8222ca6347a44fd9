/*
 * Walking tuning: ControllerModifier applies its slope limit and avatar body offset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Skate Data", menuName = "Controllers/WalkData")]
public class WalkData : ScriptableObject
{
    public float SlopeLimit;
    public Vector3 bodyPosition;
}
