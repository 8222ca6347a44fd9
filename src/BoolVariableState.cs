/// <summary>
/// Holds a bool under a string key in the shared variable registry; only Set changes it, while Add
/// and Mines leave the value as it is.
/// </summary>
public class BoolVariableState : VariableStateGeneric<BoolVariableState, bool>
{
    public BoolVariableState(string key, bool value) : base(key, value)
    {
    }

    protected override void SetValue(bool value, VariableState.StateBehaviour state)
    {
        switch (state)
        {
            case StateBehaviour.Set:
                Value = value;
                break;
            case StateBehaviour.Add:
            case StateBehaviour.Mines:
                break;
        }
    }
}
