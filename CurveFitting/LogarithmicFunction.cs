// Class that hosts a logarithmic curve fit function
namespace CurveFitting
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using Teldevex.Galrivik.BaseLayer.SerializationManagement;

    [Serializable]
    public class LogarithmicFunction : CurveFitFunctionBase
    {
        #region member variables

        /// <summary>
        /// Holds [a, b] for y = a + b * ln(x). It is null until the first fit with points.
        /// </summary>
        private Double[] _coeff;
        #endregion

        #region constructors

        /// <summary>
        /// Initiates the logarithmic function with a list of points
        /// </summary>
        public LogarithmicFunction(System.Collections.Generic.IEnumerable<PointD> points)
            : base(points)
        {
        }

        /// <summary>
        /// Initiates the logarithmic function with points from serialization info
        /// </summary>
        public LogarithmicFunction(SerializationInfo info, StreamingContext context)
            : base(null, false)
        {
            // Read serialized data
            ReadSerializationInfo(info);

            // Read function dependent values
            _coeff = (Double[])info.GetValue("Coeff", typeof(Double[]));

            // Refits when points exist, so the coefficients just read are replaced.
            Initialize();
        }

        /// <summary>
        /// Serializes the logarithmic function object
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Write serialized data
            base.GetObjectData(info, context);

            // Add function dependent values
            info.AddValue("Coeff", _coeff);
        }


        #endregion
        #region properties

        /// <summary>
        /// Gets the function type.
        /// </summary>
        public override FunctionType FunctionType
        {
            get { return FunctionType.LogarithmicRegression; }
        }


        /// <summary>
        /// Gets the coefficients calculated.
        /// </summary>
        public Double[] Coeff
        {
            get { return _coeff; }
        }

        /// <summary>
        /// Update the curve fit function coefficient a, b
        /// </summary>
        public override void UpdateFunctionCoefficients()
        {
            // The two-term fit needs two points. With fewer, the previous coefficients are kept.
            if (Points.Count > 1)
            {
                // Least-squares fit over the basis functions 1 and ln(x). An x of zero gives
                // -infinity and a negative x gives NaN, so X values must be positive.
                _coeff = MathNet.Numerics.Fit.LinearCombination(this.Xdata, this.Ydata, (new System.Func<double, double>[] {
                        (x => 1), // intercept
                        (Math.Log) })); // slope * Log(x) component to the combination

            }
        }

        /// <summary>
        /// Get y value from x value
        /// </summary>
        /// <param name="x">x value</param>
        /// <returns>corresponding double y value</returns>
        public override double GetYValue(double x)
        {
            // No calculations if a regression not has been made
            if (Coeff != null)
            {
                // Example: a 2, b 3 and x = e give 5.
                return _coeff[0] + (_coeff[1] * Math.Log(x));
            }
            // Returns 0 before any fit.
            return 0;
        }

        #endregion

    }
}
