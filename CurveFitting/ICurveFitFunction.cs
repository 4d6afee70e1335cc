namespace CurveFitting
{
    /// <summary>
    /// Interface of curve fit functions
    /// </summary>
    public interface ICurveFitFunction
    {
        /// <summary>
        /// Gets the function type.
        /// </summary>
        FunctionType FunctionType { get; }
    }
}
