using System.Collections.Generic;
using Xunit;

namespace CalcLibrary.Tests
{
    public class FittingTests
    {
        [Fact]
        public void BothLookupsInterpolateBetweenTheBracketingPoints()
        {
            List<double[]> points = new List<double[]> { new double[] { 0, 0 }, new double[] { 10, 100 }, new double[] { 20, 400 } };
            Assert.Equal(250, Interpolation.Calculator.GetIntermediate(points, p => p[0], p => p[1], 15), 9);
            Assert.Equal(250, Statistics.GetIntermediate(points, p => p[0], p => p[1], 15), 9);
            Assert.Equal(90, Statistics.GetIntermediate(points, p => p[0], p => p[1], 9), 9);
            Assert.Equal(130, Statistics.GetIntermediate(points, p => p[0], p => p[1], 11), 9);
            Assert.Equal(400, Statistics.GetIntermediate(points, p => p[0], p => p[1], 30), 9);
        }
    }
}
