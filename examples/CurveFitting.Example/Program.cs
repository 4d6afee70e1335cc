/*
 * Parses each x,y argument with the invariant culture, so the decimal separator is '.'. The
 * factory builds the fitted function for the named type, and its value is printed at five evenly
 * spaced x from the first to the last entry of Xdata.
 */
using System;
using System.Globalization;
using System.Linq;
using CurveFitting;

// Fits the function type named first to the points x,y that follow and prints a few curve values.
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: CurveFitting.Example <FunctionType> x,y [x,y ...]");
            return 1;
        }
        var type = (FunctionType)Enum.Parse(typeof(FunctionType), args[0]);
        var points = args.Skip(1).Select(a => a.Split(','))
            .Select(p => new PointD(double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture)))
            .ToList();
        var fit = (CurveFitFunctionBase)CurveFitFunctionFactory.Create(type, points);
        Console.WriteLine("{0} through {1} points", fit.FunctionType, fit.Points.Count);
        double first = fit.Xdata.First(), last = fit.Xdata.Last();
        for (int i = 0; i <= 4; i++)
        {
            // i runs 0 to 4 in quarters: for Xdata from 2 to 10, x is 2, 4, 6, 8 and 10.
            double x = first + (last - first) * i / 4;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "f({0:0.###}) = {1:0.####}", x, fit.GetYValue(x)));
        }
        return 0;
    }
}
