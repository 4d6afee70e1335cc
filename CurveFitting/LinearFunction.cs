// Class that hosts a linear regression curve fit function
namespace CurveFitting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Teldevex.Galrivik.BaseLayer.SerializationManagement;

    [Serializable]
    public class LinearFunction : CurveFitFunctionBase
    {
        #region member variables

        /// <summary>
        /// Nullable so that null marks "not fitted yet". It is set only once there are two or more
        /// points.
        /// </summary>
        private double? _intercept;
        private double _slope;

        #endregion

        #region constructors


        /// <summary>
        /// Initiates the linear regression function with a list of points
        /// </summary>
        public LinearFunction(IEnumerable<PointD> points)
            : base(points)
        {
        }

        /// <summary>
        /// Initiates the linear regression function with points from serialization info
        /// </summary>
        public LinearFunction(SerializationInfo info, StreamingContext context)
            : base(null, false)
        {
            // Read serialized data
            base.ReadSerializationInfo(info);

            // The HasIntercept flag decides whether the Intercept key was written at all. Reading
            // that key when it is absent throws.
            if (info.GetBoolean("HasIntercept"))
            {
                _intercept = info.GetDouble("Intercept");
            }
            _slope = info.GetDouble("Slope");

            // Refits when there are at least two points, replacing the restored values.
            Initialize();
        }

        /// <summary>
        /// Serializes the linear regression object
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Write serialized data
            base.GetObjectData(info, context);

            // Add function dependent values
            info.AddValue("HasIntercept", _intercept != null);
            if (_intercept != null)
            {
                info.AddValue("Intercept", _intercept.Value);
            }
            info.AddValue("Slope", _slope);
        }


        #endregion
        #region properties

        /// <summary>
        /// Gets the function type.
        /// </summary>
        public override FunctionType FunctionType
        {
            get { return FunctionType.LinearRegression; }
        }

        /// <summary>
        /// Gets the intercept of the linear regression
        /// </summary>
        public double? Intercept
        {
            get { return _intercept; }
            private set { _intercept = value; }
        }

        /// <summary>
        /// Gets the slope of the linear regression
        /// </summary>
        public double Slope
        {
            get { return _slope; }
            private set { _slope = value; }
        }

        /// <summary>
        /// Update the curve fit function. Will be called when a point has been changed
        /// </summary>
        public override void UpdateFunctionCoefficients()
        {
            // A line needs two points. With fewer, the previous intercept and slope are kept, and
            // the intercept stays null before any fit.
            if (Points.Count > 1)
            {
                var liregCoeff = MathNet.Numerics.Fit.Line(Xdata, Ydata);

                // Save the coefficients in the member variables y = a + (b * x)
                Intercept = liregCoeff.Item1;
                // Example: with all points on y = 1 + 2x, Intercept becomes 1 and Slope becomes 2.
                Slope = liregCoeff.Item2;
            }
        }

        /// <summary>
        /// Get y value from x value
        /// </summary>
        /// <param name="x">x value</param>
        /// <returns>corresponding double y value</returns>
        public override double GetYValue(double x)
        {
            // Returns 0 until a fit has set the intercept. Example: intercept 1, slope 2 and x = 3
            // give 7.
            if (Intercept != null)
            {
                return Intercept.Value + Slope * x;
            }
            return 0;
        }

        #endregion

    }
}
