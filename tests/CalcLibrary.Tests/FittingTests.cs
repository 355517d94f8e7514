/*
 * Exercises the numeric helpers: a least-squares line fit, linear and bilinear interpolation, a
 * weighted average, and piecewise-linear lookups in a list of points.
 */
using System.Collections.Generic;
using Xunit;

namespace CalcLibrary.Tests
{
    public class FittingTests
    {
        [Fact]
        public void FitsAndLookups()
        {
            double a, b;
            // The points lie exactly on y = 2x + 1, so the fit must return a = 2 and b = 1.
            LSR.Line(new double[] { 0, 1, 2, 3 }, new double[] { 1, 3, 5, 7 }, out a, out b);
            Assert.Equal(2, a, 12);
            Assert.Equal(1, b, 12);
            Assert.Equal(15, Interpolation.Calculator.Linear(0, 10, 10, 20, 5), 12);
            // (5 between 0 and 10 at y = 0) and (15 between 10 and 20 at y = 10), then halfway
            Assert.Equal(10, Interpolation.Calculator.Bilinear(0, 10, 0, 10, 0, 10, 10, 20, 5, 5), 12);
            // The first selector is the weight and the second the value: (1·10 + 3·20)/4 = 17.5.
            // The next check shows that a total weight of zero yields 0.
            Assert.Equal(17.5, Statistics.GetWeightedAvg(new[] { new[] { 1.0, 10 }, new[] { 3.0, 20 } }, aPoint => aPoint[0], aPoint => aPoint[1]), 12);
            Assert.Equal(0, Statistics.GetWeightedAvg(new[] { new[] { 0.0, 10 } }, aPoint => aPoint[0], aPoint => aPoint[1]));
            List<double[]> points = new List<double[]> { new double[] { 0, 0 }, new double[] { 10, 100 }, new double[] { 20, 400 } };
            // 15 lies halfway between x = 10 and x = 20, so both lookups interpolate 100 and 400
            // to 250.
            Assert.Equal(250, Interpolation.Calculator.GetIntermediate(points, aPoint => aPoint[0], aPoint => aPoint[1], 15), 9);
            Assert.Equal(250, Statistics.GetIntermediate(points, aPoint => aPoint[0], aPoint => aPoint[1], 15), 9);
            // 9 falls in the segment 0 to 10, giving 100·0.9 = 90, and 11 falls in 10 to 20,
            // giving 100 + 300·0.1 = 130. At 30, past the last point, the last y value 400 comes
            // back instead of an extrapolation.
            Assert.Equal(90, Statistics.GetIntermediate(points, aPoint => aPoint[0], aPoint => aPoint[1], 9), 9);
            Assert.Equal(130, Statistics.GetIntermediate(points, aPoint => aPoint[0], aPoint => aPoint[1], 11), 9);
            Assert.Equal(400, Statistics.GetIntermediate(points, aPoint => aPoint[0], aPoint => aPoint[1], 30), 9);
        }
    }
}
