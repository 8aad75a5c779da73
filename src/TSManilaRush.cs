/// <summary>Figures of the current run that the results screens read.</summary>
public static class TSManilaRush
{
    /// <summary>Seconds of the current run.</summary>
    public static float runTimer;
}
