namespace CurveFitting
{
    using System.Collections.Generic;
    /// <summary>
    /// Factory class for generating curvefit objects.
    /// </summary>
    public static class CurveFitFunctionFactory
    {
        /// <summary>
        /// method for creation of new curvefit objects.
        /// </summary>
        /// <param name="functionType">Type of the intended curvefit function.</param>
        /// <param name="points">points to feed the curve fit object.</param>
        /// <param name="degrees">optional parameter for polynomials. Default = 2 (parabola), max = 4 degrees</param>
        /// <returns>the created curve fit function</returns>
        public static ICurveFitFunction Create(FunctionType functionType, IList<PointD> points, int degrees = 2)
        {
            // Each type maps to one class. Points are passed as they are, and the constructors
            // sort them.
            switch (functionType)
            {
                case FunctionType.LinearRegression:
                    return new LinearFunction(points);
                case FunctionType.Polynomial2DegrRegression:
                    return new PolynomialFunction(points, 2);
                case FunctionType.Polynomial3DegrRegression:
                    return new PolynomialFunction(points, 3);
                // Only this case uses degrees. PolynomialFunction clamps it into 1..4.
                case FunctionType.PolynomialRegression:
                    return new PolynomialFunction(points, degrees);
                case FunctionType.StepWiseLinearInterpolation:
                    return new StepWiseLinearInterpolationFunction(points);
                case FunctionType.CubicSplineInterpolation:
                    return new CubicSplineInterpolationFunction(points);
                case FunctionType.LogisticInterpolation:
                    return new LogisticFunction(points);
                case FunctionType.LogarithmicRegression:
                    return new LogarithmicFunction(points);
                // Unknown values fall back to a degree 2 polynomial instead of throwing.
                default:
                    return new PolynomialFunction(points, 2);
            }
        }
    }

}
