/*
 * Holds a float under a string key in the shared variable registry: Set replaces it, Add adds the
 * amount and Mines subtracts it, with no limits.
 */
using UnityEngine;

public class FloatVariableState : VariableStateGeneric<FloatVariableState, float>
{
    public FloatVariableState(string key, float value) : base(key, value)
    {
    }

    protected override void SetValue(float value, VariableState.StateBehaviour state)
    {
        switch (state)
        {
            case StateBehaviour.Set:
                Value = value;
                break;
            case StateBehaviour.Add:
                Value += value;
                break;
            case StateBehaviour.Mines:
                Value -= value;
                break;
        }
    }
}
