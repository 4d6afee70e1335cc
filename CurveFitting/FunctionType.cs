namespace CurveFitting
{
    /// <summary>
    /// The kinds of curve fit functions that CurveFitFunctionFactory creates
    /// </summary>
    public enum FunctionType
    {
        LinearRegression,
        Polynomial2DegrRegression,
        Polynomial3DegrRegression,
        PolynomialRegression,
        StepWiseLinearInterpolation,
        CubicSplineInterpolation,
        LogisticInterpolation,
        LogarithmicRegression
    }
}
