/*
 * Checks the well-survey geometry in WellSurvey.Calculator: displacements along a list of stations
 * or across one curved section, dogleg, interpolation of angle and azimuth between stations, and
 * angle normalisation. Survey records and the section formulas take degrees, while the Normalize,
 * Average and Difference helpers work in radians.
 */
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
            // Two stations at a constant 45°. Lengths past the last station, such as 2000, carry
            // the straight line on.
            List<Survey> stations = new List<Survey> {
                new Survey() { Depth = 0, Angle = 45, Azimuth = 30 }, new Survey() { Depth = 1000, Angle = 45, Azimuth = 30 } };
            foreach (double length in new double[] { 500, 1000, 2000 })
            {
                double along = length * Math.Sin(Math.PI / 4);
                // At 45° the vertical and horizontal displacements are equal, length·sin 45°.
                Assert.Equal(along, Calculator.VerticalDisplacement(stations, 0, length), 6);
                Assert.Equal(along, Calculator.HorizontalDisplacement(stations, 0, length), 6);
            }
        }
    
        [Fact]
        public void BuildSectionDoglegAndIntermediatePoint()
        {
            // a quarter circle of 100 m radius from vertical to horizontal, north then east
            double arc = Math.PI / 2 * 100;
            // The section formulas take the length, then inclination and azimuth at the start and
            // at the end. A quarter circle of radius 100 drops 100 and moves 100 sideways.
            Assert.Equal(100, Calculator.VerticalDisplacement(arc, 0, 0, 90, 0), 9);
            // The horizontal result is a pair of north (Item1) and east (Item2) components.
            Tuple<double, double> north = Calculator.HorizontalDisplacement(arc, 0, 0, 90, 0);
            Assert.Equal(100, north.Item1, 9);
            Assert.Equal(0, north.Item2, 9);
            Assert.Equal(100, Calculator.HorizontalDisplacement(arc, 0, 90, 90, 90).Item2, 9);
            // Dogleg is the total bend in radians per unit length: (π/2)/arc.
            Assert.Equal(Math.PI / 2 / arc, Calculator.DoglegSurvey(arc, 0, 0, 90, 0), 12);
            // a horizontal hole turning from 350° to 10° bends by 20°
            Assert.Equal(20 * Math.PI / 180 / 30, Calculator.DoglegSurvey(30, 90, 350, 90, 10), 12);
            // A zero length returns 0 rather than being divided by.
            Assert.Equal(0, Calculator.DoglegSurvey(0, 90, 350, 90, 10));

            List<Survey> stations = new List<Survey> { new Survey() { Depth = 0 },
                new Survey() { Depth = 1000, Angle = 30, Azimuth = 40 }, new Survey() { Depth = 2000, Angle = 60, Azimuth = 80 } };
            Survey point = new Survey() { Depth = 1500 };
            // Halfway between stations at 30°/40° and 60°/80°, angle and azimuth are interpolated
            // linearly to 45° and 60°.
            Calculator.CalcIntermediatePoint(stations, point);
            Assert.Equal(45, point.Angle, 9);
            Assert.Equal(60, point.Azimuth, 9);
            // between 350° and 10° the hole turns through north
            List<Survey> turn = new List<Survey> { new Survey() { Depth = 1000, Angle = 90, Azimuth = 350 }, new Survey() { Depth = 2000, Angle = 90, Azimuth = 10 } };
            // Azimuth is interpolated across north: halfway gives 0, not 180, and a quarter of the
            // way gives 355.
            Calculator.CalcIntermediatePoint(turn, point);
            Assert.Equal(0, point.Azimuth, 9);
            point.Depth = 1250;
            Calculator.CalcIntermediatePoint(turn, point);
            Assert.Equal(355, point.Azimuth, 9);
            point.Depth = 2500;
            // Below the last station the point takes that station's values unchanged.
            Calculator.CalcIntermediatePoint(stations, point);
            Assert.Equal(60, point.Angle);
            Assert.Equal(80, point.Azimuth);
            // With no stations the whole length counts as vertical and nothing as horizontal.
            Assert.Equal(500, Calculator.VerticalDisplacement(new List<Survey>(), 0, 500));
            Assert.Equal(0, Calculator.HorizontalDisplacement(new List<Survey>(), 0, 500));
        }

        [Fact]
        public void AnglesAreNormalised()
        {
            double degree = Math.PI / 180;
            // Inclinations outside 0..π are reflected back into it, not wrapped.
            Assert.Equal(Math.PI - 0.1, Calculator.NormalizeZenithR(-0.1), 12);
            Assert.Equal(0.1, Calculator.NormalizeZenithR(Math.PI + 0.1), 12);
            // The one-argument azimuth wraps into 0..2π.
            Assert.Equal(270 * degree, Calculator.NormalizeAzimuthR(-90 * degree), 12);
            Assert.Equal(10 * degree, Calculator.NormalizeAzimuthR(370 * degree), 12);
            // For 10° and 20° the two-argument form returns 350°, the wrapped value of 10° − 20°.
            Assert.Equal(350 * degree, Calculator.NormalizeAzimuthR(10 * degree, 20 * degree), 12);
            // The average is taken across north: 350° and 10° give 360°, not 180°.
            Assert.Equal(20 * degree, Calculator.AverageAzimuthR(10 * degree, 30 * degree), 12);
            Assert.Equal(360 * degree, Calculator.AverageAzimuthR(350 * degree, 10 * degree), 12);
            // The difference is signed and goes the short way round: from 350° to 10° is +20°, and
            // the reverse is −20°.
            Assert.Equal(20 * degree, Calculator.DifferenceAzimuthR(10 * degree, 350 * degree), 12);
            Assert.Equal(-20 * degree, Calculator.DifferenceAzimuthR(350 * degree, 10 * degree), 12);
        }
    }
}
