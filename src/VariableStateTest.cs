/*
 * Reuses the shared float registered under PlayerMoveSpeed or creates it with 10, then sets it to
 * 10 so OnValueChanged listeners are notified even when it already existed.
 */
using UnityEngine;

public class VariableStateTest : MonoBehaviour
{
    private FloatVariableState moveSpeed;

    private const string PLAYER_MOVE_SPEED_KEY = "PlayerMoveSpeed";
    

    public void Set(FloatVariableState value)
    {
        moveSpeed = value;
    }

    private void Awake()
    {
        moveSpeed = VariableState.Get<FloatVariableState>(PLAYER_MOVE_SPEED_KEY);

        if (moveSpeed == null)
        {
            moveSpeed = new FloatVariableState(PLAYER_MOVE_SPEED_KEY, 10);
        }

        moveSpeed.Update(10, VariableState.StateBehaviour.Set);
    }
}
