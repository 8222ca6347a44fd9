/*
 * Publishes the component through the static Instance in Awake and clears it in OnDestroy; it has
 * no other behaviour.
 */
using UnityEngine;

public class InputKeyManager : MonoBehaviour
{
    #region Instance

    public static InputKeyManager Instance;

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    #endregion
}
