using System;
using System.Collections.Generic;
using CalcLibrary.WellSurvey;
using Xunit;

namespace CalcLibrary.Tests
{
    public class SurveyTests
    {
        [Fact]
        public void StraightInclinedHoleDisplacesAlongItsAxis()
        {
            List<Survey> stations = new List<Survey> {
                new Survey() { Depth = 0, Angle = 45, Azimuth = 30 }, new Survey() { Depth = 1000, Angle = 45, Azimuth = 30 } };
            foreach (double length in new double[] { 500, 1000, 2000 })
            {
                double along = length * Math.Sin(Math.PI / 4);
                Assert.Equal(along, Calculator.VerticalDisplacement(stations, 0, length), 6);
                Assert.Equal(along, Calculator.HorizontalDisplacement(stations, 0, length), 6);
            }
        }
    }
}
