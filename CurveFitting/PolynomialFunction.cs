//  Class that contains calculation from points to a polynom function
namespace CurveFitting
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Teldevex.Galrivik.BaseLayer.SerializationManagement;
    using MathNet;
    using MathNet.Numerics.LinearAlgebra.Double;
    using MathNet.Numerics.LinearRegression;

    [Serializable()]
    public class PolynomialFunction : CurveFitFunctionBase
    {
        #region member variables

        /// <summary>
        /// The public constructor clamps this into 1..4. The deserializing constructor uses the
        /// stored value as it is.
        /// </summary>
        private int Degree;
        /// <summary>
        /// Coefficients in order of increasing power, starting with the constant term.
        /// </summary>
        private Double[] _coeff;
        #endregion
        #region constructors


        /// <summary>
        /// Initiates the polynomial function with a list of points and a degree
        /// </summary>
        /// <param name="points">the points</param>
        /// <param name="degree">the degree of the polynomial, between 1 and 4</param>
        public PolynomialFunction(IEnumerable<PointD> points, int degree = 2)
            : base(points, false)
        {
            // Set the degree to a max of 4
            Degree = degree;

            // Example: 0 becomes 1 and 6 becomes 4.
            if (Degree < 1)
                Degree = 1;
            else if (Degree > 4)
                Degree = 4;

            // The base was given initialize false because Degree has to be set before the first
            // fit.
            Initialize();
        }

        /// <summary>
        /// Initiates the polynomial function from serialization info
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public PolynomialFunction(SerializationInfo info, StreamingContext context)
            : base(null, false)
        {
            // Read serialized data
            base.ReadSerializationInfo(info);

            Degree = info.GetInt32("Degree");
            _coeff = (Double[])info.GetValue("Coeff", typeof(Double[]));
            // Refits when points exist, replacing the coefficients just read.
            Initialize();
        }


        /// <summary>
        /// Serializes the polynomial function
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Write serialized data
            base.GetObjectData(info, context);

            // Add function dependent values
            info.AddValue("Degree", Degree);
            info.AddValue("Coeff", _coeff);
        }


        #endregion
        #region properties


        /// <summary>
        /// Gets the function type.
        /// </summary>
        public override FunctionType FunctionType
        {
            get
            {
                // Degrees 1 and 4 both report PolynomialRegression. Recreating them through the
                // factory needs the degree passed, otherwise they come back as degree 2.
                switch (Degree)
                {
                    case 2:
                        return FunctionType.Polynomial2DegrRegression;
                    case 3:
                        return FunctionType.Polynomial3DegrRegression;
                    default:
                        return FunctionType.PolynomialRegression;
                }
 
            }
        }

        /// <summary>
        /// Gets the coefficients calculated.
        /// </summary>
        public double[] Coeff
        {
            get { return _coeff; }
        }

        /// <summary>
        /// Updates the polynomial coefficients from the points
        /// </summary>
        public override void UpdateFunctionCoefficients()
        {
            if (Points.Count > 0)
            {
                int deg = Degree;
                // The degree is capped at the number of points minus one. Example: 3 points with
                // degree 4 give a parabola, and one point gives a constant.
                if (Degree > (Points.Count - 1))
                    deg = Points.Count - 1;
                _coeff = MathNet.Numerics.Fit.Polynomial(this.Xdata, this.Ydata, deg, DirectRegressionMethod.NormalEquations);
            }

        }

        /// <summary>
        /// Least-squares polynomial fit via QR of the matrix with columns x^0..x^degree. It returns
        /// coefficients in order of increasing power. It needs at least degree + 1 points so that
        /// the R block is square.
        /// </summary>
        public static double[] Polyfit(double[] x, double[] y, int degree)
        {
            DenseMatrix a = new DenseMatrix(x.Length, degree + 1);
            for (int i = 0; i < a.RowCount; i++)
            {
                for (int j = 0; j <= degree; j++)
                {
                    a[i, j] = Math.Pow(x[i], j);
                }
            }

            MathNet.Numerics.LinearAlgebra.Matrix<double> b = new DenseVector(y).ToColumnMatrix();

            MathNet.Numerics.LinearAlgebra.Factorization.QR<double> qrofA = a.QR();
            MathNet.Numerics.LinearAlgebra.Matrix<double> r = qrofA.R.SubMatrix(0, degree + 1, 0, degree + 1);

            // Solve system of equations
            MathNet.Numerics.LinearAlgebra.Matrix<double> q = a.Multiply(r.Inverse());
            // Computes R^-1 * (A * R^-1)^T * b. Since A * R^-1 plays the role of Q, this is R^-1 *
            // Q^T * b.
            MathNet.Numerics.LinearAlgebra.Matrix<double> coeffmatrix = r.Inverse().Multiply(q.TransposeThisAndMultiply(b));

            return coeffmatrix.Column(0).ToArray();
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
                double y = 0;
                double power = 0;

                // Coefficient i multiplies x^i. Example: [1, 2, 3] at x = 2 gives 1 + 4 + 12 = 17.
                foreach (double coefficient in Coeff)
                {
                    y = y + (coefficient * Math.Pow(x, power));
                    power = power + 1;
                }
                return y;
            }
            return 0;
        }

        /// <summary>
        /// Clones the function.
        /// </summary>
        /// <returns>A cloned instance of the function</returns>
        public override object Clone()
        {
            // Degree is restored on the copy, and the refit then replaces the coefficients
            // assigned below.
            var newFunc = (PolynomialFunction)base.Clone();
            newFunc.Degree = Degree;
            newFunc._coeff = _coeff;
            newFunc.UpdateFunctionCoefficients();
            return newFunc;
        }

        #endregion


    }
}
