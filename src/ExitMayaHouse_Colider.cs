/*
 * Reacts to no trigger contact, since its handler body is empty.
 */
using UnityEngine;

public class ExitMayaHouse_Colider : MonoBehaviour
{
    [SerializeField] GameObject EnterDetector;

    private void OnTriggerEnter(Collider other)
    {
    }
}
