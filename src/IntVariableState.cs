/*
 * Holds an int under a string key and keeps it inside Range. Set clamps to both ends, while Add
 * caps only at the top and Mines only at the bottom. The default range runs from -int.MaxValue to
 * int.MaxValue.
 */
using UnityEngine;

public class IntVariableState : VariableStateGeneric<IntVariableState, int>
{
    public Vector2Int Range { get; private set; } = new Vector2Int(-int.MaxValue, int.MaxValue);

    public IntVariableState(string key, int value) : base(key, value)
    {
    }

    /// <summary>
    /// The current value is not re-clamped here; the new range applies from the next update.
    /// </summary>
    public void SetRange(Vector2Int range)
    {
        Range = range;
    }

    protected override void SetValue(int value, VariableState.StateBehaviour state)
    {
        switch (state)
        {
            case StateBehaviour.Set:
                Value = Mathf.Clamp(value, Range.x, Range.y);
                break;
            case StateBehaviour.Add:
                Value += value;
                if (Value > Range.y)
                {
                    Value = Range.y;
                }

                break;
            case StateBehaviour.Mines:
                Value -= value;
                if (Value < Range.x)
                {
                    Value = Range.x;
                }

                break;
        }
    }
}
