namespace CurveFitting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using MathNet.Numerics.Interpolation;

    /// <summary>
    /// Base of the functions that interpolate through their points
    /// </summary>
    [Serializable]
    public abstract class InterpolationFunctionBase : CurveFitFunctionBase
    {
        private IInterpolation _interpolation;

        protected InterpolationFunctionBase(IEnumerable<PointD> points)
            : base(points)
        {
        }

        protected InterpolationFunctionBase(SerializationInfo info, StreamingContext context)
            : base(null, false)
        {
            ReadSerializationInfo(info);
            Initialize();
        }

        /// <summary>
        /// Creates the interpolation through points sorted by x with distinct x values
        /// </summary>
        protected abstract IInterpolation Interpolate(double[] x, double[] y);

        /// <summary>
        /// Update the interpolation. Points with equal x are merged to their mean y.
        /// </summary>
        public override void UpdateFunctionCoefficients()
        {
            var groups = Points.GroupBy(p => p.X).ToArray();
            // Interpolation needs two distinct x values. With fewer, the previous one is kept.
            if (groups.Length > 1)
            {
                _interpolation = Interpolate(groups.Select(g => g.Key).ToArray(),
                    groups.Select(g => g.Average(p => p.Y)).ToArray());
            }
        }

        /// <summary>
        /// Get y value from x value
        /// </summary>
        public override double GetYValue(double x)
        {
            // Returns 0 before any interpolation has been made.
            return _interpolation != null ? _interpolation.Interpolate(x) : 0;
        }
    }

    /// <summary>
    /// Piecewise linear interpolation through the points
    /// </summary>
    [Serializable]
    public class StepWiseLinearInterpolationFunction : InterpolationFunctionBase
    {
        public StepWiseLinearInterpolationFunction(IEnumerable<PointD> points)
            : base(points)
        {
        }

        public StepWiseLinearInterpolationFunction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override FunctionType FunctionType
        {
            get { return FunctionType.StepWiseLinearInterpolation; }
        }

        protected override IInterpolation Interpolate(double[] x, double[] y)
        {
            return LinearSpline.InterpolateSorted(x, y);
        }
    }

    /// <summary>
    /// Natural cubic spline interpolation through the points
    /// </summary>
    [Serializable]
    public class CubicSplineInterpolationFunction : InterpolationFunctionBase
    {
        public CubicSplineInterpolationFunction(IEnumerable<PointD> points)
            : base(points)
        {
        }

        public CubicSplineInterpolationFunction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override FunctionType FunctionType
        {
            get { return FunctionType.CubicSplineInterpolation; }
        }

        protected override IInterpolation Interpolate(double[] x, double[] y)
        {
            return CubicSpline.InterpolateNaturalSorted(x, y);
        }
    }
}
