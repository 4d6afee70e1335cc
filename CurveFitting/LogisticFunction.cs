namespace CurveFitting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Teldevex.Galrivik.BaseLayer.SerializationManagement;

    [Serializable()]
    public class LogisticFunction : CurveFitFunctionBase
    {
        /// <summary>
        /// Defaults used until the first fit. UpdateFunctionCoefficients overwrites all four
        /// whenever there is at least one point.
        /// </summary>
        private double _steepness = 1.0;
        private double _yMax = 1.0;
        private double _yMin = 0.0;
        private double _xMidPoint = 0.5;

        #region constructors

        /// <summary>
        /// Initiates the logistic function with a list of points
        /// </summary>
        /// <param name="points">the points</param>
        public LogisticFunction(IEnumerable<PointD> points)
            : base(points)
        {

        }

        /// <summary>
        /// Initiates the logistic function from serialization info
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public LogisticFunction(SerializationInfo info, StreamingContext context)
            : base(null, false)
        {
            // Read serialized data
            ReadSerializationInfo(info);

            // The keys must match those written in GetObjectData.
            _steepness = info.GetDouble("Steepness");
            _yMin = info.GetDouble("yMin");
            _yMax = info.GetDouble("yMax");
            _xMidPoint = info.GetDouble("xMidPoint");

            // Initialize refits from the restored points, so the four values just read are
            // replaced whenever points exist.
            Initialize();
        }


        #endregion


        /// <summary>
        /// Serializes the logistic function
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Write serialized data
            base.GetObjectData(info, context);

            // Add function dependent values
            info.AddValue("Steepness", _steepness);
            info.AddValue("yMin", _yMin);
            info.AddValue("yMax", _yMax);
            info.AddValue("xMidPoint", _xMidPoint);
        }

        /// <summary>
        /// Gets the function type.
        /// </summary>
        public override FunctionType FunctionType
        {
            get { return FunctionType.LogisticInterpolation; }
        }


        /// <summary>
        /// Gets, sets the x value of the midpoint.
        /// </summary>
        public double XMidPoint
        {
            get
            {
                return _xMidPoint;
            }
            set
            {
                // Changes smaller than Double.Epsilon are ignored. The next refit overwrites the
                // value.
                if (Math.Abs(_xMidPoint - value) > Double.Epsilon)
                {
                    _xMidPoint = value;
                }
            }
        }

        
        public override void UpdateFunctionCoefficients()
        {
            // With no points, the current values are kept.
            if (Points.Count == 0)
                return;

            _yMax = Points.Max(s => s.Y);
            _yMin = Points.Min(s => s.Y);

            var xMin = Points.Min(s => s.X);
            var xMax = Points.Max(s => s.X);
            // Midpoint of the X range. Example: X from 2 to 10 gives 6.
            _xMidPoint = xMin + (0.5 * (xMax - xMin));

            _steepness = 0.0;
            // Steepness grows in steps of 0.01, for at most 1000 steps (so up to 10). It stops
            // once the curve at xMax is within 0.001 of yMax. When all Y are equal, the curve is
            // flat and the loop stops at once with steepness 0.
            double steepnessIncrement = _yMax > _yMin ? 0.01 : -0.01;
            for (int i = 0; i < 1000; i++)
            {
                double yAtXMax = GetYValue(xMax);
                if (Math.Abs(_yMax - yAtXMax) < 0.001)
                    break;
                _steepness += steepnessIncrement;
            }

        }

        /// <summary>
        /// Calculates the Y coordinate for the given x value of the logistic function.
        /// </summary>
        /// <param name="x">x value</param>
        public override double GetYValue(double x)
        {
            // yMin + (yMax - yMin) / (1 + e^(-k(x - mid))). At x = mid this gives the halfway
            // value, e.g. 5 for yMin 0 and yMax 10.
            return _yMin + ((_yMax - _yMin) / (1 + Math.Exp(-_steepness * (x - _xMidPoint))));
        }

    }
}
