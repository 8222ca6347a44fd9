/*
 * Component with empty Start and Update; it does nothing.
 */
using UnityEngine;

public class IconChecker : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
