/*
 * Adds a typed Value to VariableState. Constructing an instance registers it in the shared
 * registry and replaces any earlier entry. Update applies the subclass's SetValue rule, then
 * raises OnValueChanged with the resulting value.
 */
using System;

public abstract class VariableStateGeneric<TVariable, TValue> : VariableState where TVariable : VariableStateGeneric<TVariable, TValue>
{
    public TValue Value { get; protected set; }

    public event Action<TValue, StateBehaviour> OnValueChanged;

    public VariableStateGeneric(TValue value)
    {
        Value = value;
        Update(this);
    }

    public VariableStateGeneric(string key, TValue value)
    {
        KEY = key;
        Value = value;
        Update(key, this);
    }

    protected abstract void SetValue(TValue value, StateBehaviour state);

    public void Update(TValue value, StateBehaviour state)
    {
        SetValue(value, state);
        OnValueChanged?.Invoke(Value, state);
    }
}
