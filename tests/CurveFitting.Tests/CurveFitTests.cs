/*
 * Tests for curve fits made by a factory from a function type and a point list. They check the
 * class made for each type, values at and between points, and refitting when points change,
 * depending on AutoUpdate. They also cover cloning, BinaryFormatter round trips, clamping of the
 * polynomial degree, keeping points sorted by x, and behaviour with too few points.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using CurveFitting;
using Xunit;

public class CurveFitTests
{
    /// <summary>
    /// Three points on y = 1 + 2x, given out of x order.
    /// </summary>
    static PointD[] Line => new[] { new PointD(3, 7), new PointD(1, 3), new PointD(2, 5) };

    static CurveFitFunctionBase Make(FunctionType type, params PointD[] points) =>
        (CurveFitFunctionBase)CurveFitFunctionFactory.Create(type, points.ToList(), 4);

    [Theory]
    [InlineData(FunctionType.LinearRegression, typeof(LinearFunction))]
    [InlineData(FunctionType.Polynomial2DegrRegression, typeof(PolynomialFunction))]
    [InlineData(FunctionType.Polynomial3DegrRegression, typeof(PolynomialFunction))]
    [InlineData(FunctionType.PolynomialRegression, typeof(PolynomialFunction))]
    [InlineData(FunctionType.StepWiseLinearInterpolation, typeof(StepWiseLinearInterpolationFunction))]
    [InlineData(FunctionType.CubicSplineInterpolation, typeof(CubicSplineInterpolationFunction))]
    [InlineData(FunctionType.LogarithmicRegression, typeof(LogarithmicFunction))]
    public void FactoryFitsEachTypeThroughItsPoints(FunctionType type, Type expected)
    {
        // Points on y = 1 + 2x; every type but the logarithmic one reproduces them.
        var fit = Make(type, Line.Concat(new[] { new PointD(4, 9), new PointD(5, 11) }).ToArray());
        Assert.IsType(expected, fit);
        Assert.Equal(type, fit.FunctionType);
        // On y = 1 + 2x the value at 2.5 is 6. A logarithmic curve can only approach the line, so
        // a range is accepted.
        if (type == FunctionType.LogarithmicRegression)
            Assert.InRange(fit.GetYValue(2.5), 5.5, 7);
        else
            Assert.Equal(6, fit.GetYValue(2.5), 6);
    }

    [Fact]
    public void LogisticAndLogarithmicFitTheirCurves()
    {
        // Through (0,0), (5,5) and (10,10) the logistic fit must give 5 at the middle point
        // exactly and 10 at the end to two places.
        var logistic = Make(FunctionType.LogisticInterpolation, new PointD(0, 0), new PointD(5, 5), new PointD(10, 10));
        Assert.IsType<LogisticFunction>(logistic);
        Assert.Equal(5, logistic.GetYValue(5), 6);
        Assert.Equal(10, logistic.GetYValue(10), 2);
        // The points lie on y = 2 + 3 ln x: ln 1 = 0 gives 2, ln e = 1 gives 5 and ln e² = 2 gives
        // 8. The coefficients must therefore round to 2 and 3.
        var log = (LogarithmicFunction)Make(FunctionType.LogarithmicRegression, new PointD(1, 2), new PointD(Math.E, 5), new PointD(Math.E * Math.E, 8));
        Assert.Equal(new[] { 2.0, 3.0 }, log.Coeff.Select(c => Math.Round(c, 9)));
    }

    [Fact]
    public void InterpolationsPassThroughEveryPoint()
    {
        var points = new[] { new PointD(0, 1), new PointD(1, 4), new PointD(2, 0), new PointD(4, 2) };
        foreach (var type in new[] { FunctionType.StepWiseLinearInterpolation, FunctionType.CubicSplineInterpolation })
        {
            var fit = Make(type, points);
            foreach (var p in points)
                Assert.Equal(p.Y, fit.GetYValue(p.X), 9);
        }
        // Between (2,0) and (4,2) the step-wise linear fit at x=3 gives 1.
        Assert.Equal(1, Make(FunctionType.StepWiseLinearInterpolation, points).GetYValue(3), 9);
    }

    [Fact]
    public void EditingPointsRefitsOnlyWithAutoUpdate()
    {
        var fit = (LinearFunction)Make(FunctionType.LinearRegression, Line);
        // (4,13) lies off the line, where 9 would be on it, so the refit slope moves away from 2.
        fit.Points.Add(new PointD(4, 13));
        Assert.NotEqual(2, fit.Slope, 6);

        // (0,1) is back on the line. The point list is expected to sort to x 0, 1, 2, 3 and the
        // slope to return to 2.
        fit.Points[3] = new PointD(0, 1);       // replaced in place: re-sorted and refitted
        Assert.Equal(new[] { 0.0, 1, 2, 3 }, fit.Xdata);
        Assert.Equal(2, fit.Slope, 9);

        // Index 0 is now the x=0 point; replacing it with (5,11) keeps the line and gives x 1, 2,
        // 3, 5.
        fit.ChangePoint(0, new PointD(5, 11));
        Assert.Equal(new[] { 1.0, 2, 3, 5 }, fit.Xdata);
        Assert.Equal(2, fit.Slope, 9);

        // With AutoUpdate off, adding a point leaves the slope alone until
        // UpdateFunctionCoefficients is called.
        fit.AutoUpdate = false;
        fit.Points.Add(new PointD(6, 0));
        Assert.Equal(2, fit.Slope, 9);
        fit.UpdateFunctionCoefficients();
        Assert.NotEqual(2, fit.Slope, 6);
    }

    [Fact]
    public void CloneKeepsTypePointsAndDegree()
    {
        var cubic = new PolynomialFunction(new[] { new PointD(0, 1), new PointD(1, 0), new PointD(2, 3), new PointD(3, 2) }, 3);
        var clone = (PolynomialFunction)cubic.Clone();
        Assert.Equal(cubic.FunctionType, clone.FunctionType);
        Assert.Equal(cubic.Xdata, clone.Xdata);
        Assert.Equal(cubic.Ydata, clone.Ydata);
        // The clone is expected to hold its own point objects, not the original's.
        Assert.NotSame(cubic.Points[0], clone.Points[0]);
        Assert.Equal(cubic.Coeff.Length, clone.Coeff.Length);
        Assert.Equal(cubic.GetYValue(1.5), clone.GetYValue(1.5), 9);
    }

    [Theory]
    [InlineData(FunctionType.LinearRegression)]
    [InlineData(FunctionType.PolynomialRegression)]
    [InlineData(FunctionType.CubicSplineInterpolation)]
    [InlineData(FunctionType.LogisticInterpolation)]
    [InlineData(FunctionType.LogarithmicRegression)]
    public void BinaryFormatterRoundTripGivesTheSameCurve(FunctionType type)
    {
        var fit = Make(type, new PointD(1, 2), new PointD(2, 3), new PointD(3, 5), new PointD(4, 4));
        // AutoUpdate is turned off before serializing so the test can see that the flag survives.
        fit.AutoUpdate = false;
        var stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, fit);
        stream.Position = 0;
        var back = (CurveFitFunctionBase)new BinaryFormatter().Deserialize(stream);
        Assert.Equal(fit.GetType(), back.GetType());
        Assert.False(back.AutoUpdate);
        Assert.Equal(fit.Xdata, back.Xdata);
        Assert.Equal(fit.GetYValue(2.5), back.GetYValue(2.5), 9);
    }

    [Fact]
    public void DegreeIsClampedToOneToFour()
    {
        // Degree 9 gives 5 coefficients (degree 4) and degree 0 gives 2 (degree 1).
        var points = Enumerable.Range(0, 8).Select(i => new PointD(i, Math.Sin(i))).ToArray();
        Assert.Equal(5, new PolynomialFunction(points, 9).Coeff.Length);
        Assert.Equal(2, new PolynomialFunction(points, 0).Coeff.Length);
    }

    [Fact]
    public void PointsAreKeptInXOrder()
    {
        var fit = Make(FunctionType.LinearRegression, new PointD(5, 0), new PointD(1, 0), new PointD(3, 0));
        fit.Points.Add(new PointD(2, 0));
        // Assigning a new list replaces the old points, and the new ones are sorted too, with each
        // y kept next to its x.
        fit.Points = new[] { new PointD(9, 1), new PointD(7, 2) };
        Assert.Equal(new[] { 7.0, 9 }, fit.Xdata);
        Assert.Equal(new[] { 2.0, 1 }, fit.Ydata);
    }

    [Fact]
    public void TooFewPointsGiveZeroOrKeepTheLastFit()
    {
        // With a single point these types give 0.
        foreach (var type in new[] { FunctionType.LinearRegression, FunctionType.LogarithmicRegression,
                     FunctionType.StepWiseLinearInterpolation, FunctionType.CubicSplineInterpolation })
            Assert.Equal(0, Make(type, new PointD(2, 5)).GetYValue(2));

        var log = (LogarithmicFunction)Make(FunctionType.LogarithmicRegression, new PointD(1, 2), new PointD(Math.E, 5));
        var coeff = log.Coeff;
        // Dropping to one point must not refit: the coefficient array stays the same instance.
        log.Points.RemoveAt(1);
        Assert.Same(coeff, log.Coeff);
    }
}
