/*
 * Checks the PVT density model and the pressure profile it feeds. A fixed mud record (80 % brine
 * of 1100, solids of 2600, weight 1400) gets brine and oil factors per fact. CalculateDensity
 * corrects it for pressure and temperature. Execute walks a list of depth points, adding the
 * column weight from one point to the next, and fills pressure, density and ESD from the mud the
 * callback returns for each point.
 */
using System;
using System.Collections.Generic;
using CalcLibrary.PVT;
using Xunit;

namespace CalcLibrary.Tests
{
    public class PVTTests
    {
        /// <summary>
        /// Fixed mud record; only OilVolumeFraction and the two factor sets vary. With no oil its
        /// weight, 1400, is 0.8·1100 + 0.2·2600.
        /// </summary>
        private class Mud : IMudData
        {
            public double Temperature { get { return 20; } }
            public double Pressure { get { return 0.1; } }
            public double OilVolumeFraction { get; set; }
            public double OilDensity { get { return 800; } }
            public IFactors OilFactors { get; set; }
            public double BrineVolumeFraction { get { return 0.8; } }
            public double BrineDensity { get { return 1100; } }
            public IFactors BrineFactors { get; set; }
            public double SolidsInitialDensity { get { return 2600; } }
            public double ThermalExpansion { get { return 0.00002; } }
            public double PressureCompressibility { get { return 0.0001; } }
            public double MudWeigth { get { return 1400; } }
        }

        /// <summary>
        /// Depth point that Execute fills in. The missing-mud message at the end of
        /// PressureAndESDDownTheWell carries the failing depth, 1000.
        /// </summary>
        private class Point : IItem
        {
            public double Depth { get; set; }
            public double Temperature { get; set; }
            public double Pressure { get; set; }
            public double Density { get; set; }
            public double ESD { get; set; }
            public double CuttingsVol { get; set; }
            public override string ToString()
            {
                return Depth.ToString();
            }
        }

        /// <summary>
        /// Brine factors with a negative C, so the volume ratio grows with temperature and shrinks
        /// with pressure.
        /// </summary>
        private static Factors Brine()
        {
            return new Factors() { A = 1, B = 0.0002, C = -0.000003 };
        }

        [Fact]
        public void DensityAtPressureAndTemperature()
        {
            // 212 °F and 1450.4 psi: 1 + 0.0002·212 − 0.000003·1450.4
            Assert.Equal(1 + 0.0002 * 212 - 0.000003 * 1450.377377, Calculator.FluidVolumeRatio(Brine(), 100, 100), 12);
            // A null factor set gives a ratio of 1, so no correction.
            Assert.Equal(1, Calculator.FluidVolumeRatio(null, 100, 100));
            Assert.Equal(1.001 * 1.002, Calculator.SolidsVolumeRatio(10, 0, 60, 20, 0.00002, 0.0001), 12);
            Mud mud = new Mud() { BrineFactors = Brine() };
            // at its own conditions the mud weighs as its parts: 0.8·1100 + 0.2·2600
            Assert.Equal(1400, Calculator.CalculateDensity(mud, 0.1, 20), 9);
            // Heating to 100 makes the mud lighter, and raising the pressure to 30 makes it
            // denser.
            Assert.True(Calculator.CalculateDensity(mud, 0.1, 100) < 1400);
            Assert.True(Calculator.CalculateDensity(mud, 30, 20) > 1400);
            // At 30 and 80, SeaWater returns 1025 and Air(15) returns 1.28.
            Assert.Equal(1025, Calculator.CalculateDensity(new SeaWater(), 30, 80), 9);
            Assert.Equal(1.28, Calculator.CalculateDensity(new Air(15), 30, 80), 12);
            // A mud with no brine factors throws ApplicationException, whose message is matched
            // literally. Oil factors are demanded once OilVolumeFraction is above zero.
            Assert.Equal("Brine Factor '{0}' not found", Assert.Throws<ApplicationException>(() => Calculator.CalculateDensity(new Mud(), 1, 20)).Message);
            Assert.Equal("Oil Factor '{0}' not found", Assert.Throws<ApplicationException>(() =>
                Calculator.CalculateDensity(new Mud() { BrineFactors = Brine(), OilVolumeFraction = 0.1 }, 1, 20)).Message);
        }

        /// <summary>
        /// Four points 1000 m apart, warming 30 °C per 1000 m. Only the surface point carries a
        /// pressure (1), and the 2000 m point holds 10 % cuttings.
        /// </summary>
        private static List<Point> Points()
        {
            return new List<Point>() { new Point() { Depth = 0, Temperature = 20, Pressure = 1 }, new Point() { Depth = 1000, Temperature = 50 },
                new Point() { Depth = 2000, Temperature = 80, CuttingsVol = 10 }, new Point() { Depth = 3000, Temperature = 110 } };
        }

        [Fact]
        public void PressureAndESDDownTheWell()
        {
            Mud mud = new Mud() { BrineFactors = Brine() };
            List<Point> points = Points();
            // 2.5 is the cuttings SG. With the last flag false, every point keeps the density
            // 1400.
            Calculator.Execute(points, aPoint => mud, 2.5, false);
            // 1 bar at surface plus 1400·9.8·1000/1000 kPa per 1000 m
            Assert.Equal(1 + 137.2, points[1].Pressure, 9);
            Assert.Equal(1 + 2 * 137.2, points[2].Pressure, 9);
            // At 1000 m the only added pressure is the mud column, so ESD equals the mud weight.
            Assert.Equal(1400, points[1].ESD, 9);
            Assert.Equal(1400, points[2].Density);
            // 10 % cuttings of SG 2.5 load the column below 2000 m: 0.9·1400 + 0.1·2500
            Assert.Equal(1 + 2 * 137.2 + 1510 * 9.8 / 100, points[3].Pressure, 9);
            Assert.Equal(1400, points[0].ESD, 9);
            // ESD is the pressure added since the surface, times 100, over the depth. With
            // cuttings below 2000 m it lies above 1400 at 3000 m.
            Assert.Equal(Calculator.PressureToESD((points[3].Pressure - 1) * 100, 3000), points[3].ESD, 9);
            // ESDToPressure gives 1400·9.8·1000/1000 = 13720.
            Assert.Equal(13720, Calculator.ESDToPressure(1400, 1000), 9);

            points = Points();
            // With the flag true, each point's density is CalculateDensity at that point's own
            // pressure and temperature, so it changes with depth.
            Calculator.Execute(points, aPoint => mud, 2.5, true);
            Assert.Equal(Calculator.CalculateDensity(mud, 1, 20), points[0].Density, 9);
            Assert.Equal(Calculator.CalculateDensity(mud, points[2].Pressure, 80), points[2].Density, 9);
            Assert.NotEqual(points[1].Density, points[2].Density);

            // When the callback returns null for a point, Execute throws and names that depth; the
            // first point below 500 m is at 1000.
            Assert.Equal("MudProp '1000' not found", Assert.Throws<ApplicationException>(() =>
                Calculator.Execute(Points(), aPoint => aPoint.Depth > 500 ? null : mud, 2.5, false)).Message);
        }
    }
}
