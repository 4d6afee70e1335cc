namespace Hybrid.DSP
{
    /// <summary>How many of the three shears Process applies.</summary>
    public enum eProcessType
    {
        OnePass,
        TwoPass,
        Full
    }
}
