/*
 * An empty MonoBehaviour with no fields or methods, usable only as a scene marker.
 */
using UnityEngine;

public class GameanaleticsEvents : MonoBehaviour
{
}
