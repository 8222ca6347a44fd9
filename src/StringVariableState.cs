/// <summary>
/// Holds a string under a string key in the shared variable registry: Set replaces it, Add appends
/// the given text, and Mines leaves it unchanged.
/// </summary>
public class StringVariableState : VariableStateGeneric<StringVariableState, string>
{
    public StringVariableState(string key, string value) : base(key, value)
    {
    }

    protected override void SetValue(string value, VariableState.StateBehaviour state)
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
                break;
        }
    }
}
