/// <summary>The named game variables shared through the VariableState registry.</summary>
public static class VariablesHandler
{
    /// <summary>How many waves have started in the tower-defence round.</summary>
    public static IntVariableState WaveCount =>
        VariableState.Get<IntVariableState>("WaveCount") ?? new IntVariableState("WaveCount", 0);

    /// <summary>Coins of the tower-defence round: kills reward them, towers cost them.</summary>
    public static IntVariableState Coin =>
        VariableState.Get<IntVariableState>("Coin") ?? new IntVariableState("Coin", 0);

    /// <summary>Hearts left in the tower-defence round: an entity reaching its path's end takes its heartDamage.</summary>
    public static IntVariableState Heart =>
        VariableState.Get<IntVariableState>("Heart") ?? new IntVariableState("Heart", 0);
}
