namespace CurveFitting
{
    using System;

    /// <summary>
    /// A point with double precision coordinates
    /// </summary>
    [Serializable]
    public class PointD
    {
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Gets the x coordinate
        /// </summary>
        public double X { get; private set; }

        /// <summary>
        /// Gets the y coordinate
        /// </summary>
        public double Y { get; private set; }
    }
}
