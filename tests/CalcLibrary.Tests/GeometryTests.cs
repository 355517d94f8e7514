/*
 * Checks each unit conversion against its factor or by a round trip through its inverse. It also
 * checks the area, volume, pipe and annulus formulas and the pump stroke volumes against values
 * built by hand, and the exact messages thrown for zero diameters and zero stroke volume. As the
 * expected values show, the Pipe and AnnularSection helpers take diameters in millimetres and
 * flows in m³ per minute.
 */
using System;
using Xunit;

namespace CalcLibrary.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void UnitsConvertByTheirFactors()
        {
            Assert.Equal(0.3048, Converter.Length.ft_to_m(1), 12);
            Assert.Equal(1, Converter.Length.m_to_ft(0.3048), 9);
            Assert.Equal(25.4, Converter.Length.in_To_mm(1), 12);
            Assert.Equal(689.4757, Converter.Pressure.psi_to_kPa(100), 9);
            // Round trips like this one require the pair of functions to be exact inverses to 12
            // digits, whatever the factor itself is.
            Assert.Equal(1, Converter.Pressure.Bar_To_kPa(Converter.Pressure.kPa_To_Bar(1)), 12);
            Assert.Equal(22.6206, Converter.PressureGradient.psiPft_To_kPaPm(1), 12);
            Assert.Equal(1198.26, Converter.Density.ppg_to_kgm3(10), 2);
            Assert.Equal(264.172, Converter.FlowRate.M3PM_To_GPM(1), 3);
            Assert.Equal(1, Converter.FlowRate.gpm_to_m3pm(Converter.FlowRate.M3PM_To_GPM(1)), 12);
            Assert.Equal(645.16, Converter.Area.in2_to_mm2(1), 2);
            Assert.Equal(746.043, Converter.Power.HP_To_Watt(1), 12);
            Assert.Equal(60, Converter.Speed.cmps_to_mpm(100), 12);
            Assert.Equal(1, Converter.Speed.ftps_to_mpm(Converter.Speed.mpm_to_ftps(1)), 12);
            Assert.Equal(4.448222, Converter.Force.lbf_to_newton(1), 12);
            Assert.Equal(212, Converter.Temperature.C_to_F(100), 12);
            Assert.Equal(100, Converter.Temperature.F_to_C(212), 12);
            // Both thermal-conductivity directions rest on the one factor 1.73074. Converting
            // W/(m·K) to W/(m·°C) leaves the value unchanged.
            Assert.Equal(1, Converter.ThermalConductivity.WattMeterCelcius_to_BtuHourFootFarenhite(1.73074), 12);
            Assert.Equal(1.73074, Converter.ThermalConductivity.BtuHourFootFarenhite_to_WattMeterCelcius(1), 12);
            Assert.Equal(2, Converter.ThermalConductivity.WattMeterKelvin_to_WattMeterCelcius(2), 12);
            Assert.Equal(1, Converter.HPPerArea.wpm_to_hppin2(Converter.HPPerArea.hppin2_to_wpm(1)), 12);
            Assert.Equal(0.158987, Converter.Volume.bbl_to_m3(1), 12);
            Assert.Equal(1, Converter.Mass.lb_to_kg(Converter.Mass.kg_to_lb(1)), 12);
            Assert.Equal(27.216, Converter.MassRate.lbpm_to_kgph(1), 12);
            Assert.Equal(Math.PI, Converter.Angle.Degree_To_Radian(180), 12);
        }

        [Fact]
        public void PipeAndAnnulusGeometry()
        {
            // Annulus(4, 2) is π/4·(4² − 2²) = 3π, and Cilinder multiplies the same area by the
            // length 10.
            Assert.Equal(Math.PI * 3, Area.Annulus(4, 2), 12);
            Assert.Equal(Math.PI / 2, Area.Segment(1, 0), 12);
            Assert.Equal(Math.PI * 3 * 10, Volume.Cilinder(4, 2, 10), 9);
            // The expected value is a frustum of height 3 between radii 1 and 2: π/3·3·(1² + 1·2 +
            // 2²).
            Assert.Equal(Math.PI / 3 * 3 * (1 + 2 + 4), Volume.Cone(3, 2, 4), 9);
            // Capacity is bore area per metre in m²: 108.6 mm becomes 0.1086 m before π/4·d² is
            // applied.
            Assert.Equal(Math.PI / 4 * 0.1086 * 0.1086, Pipe.Capacity(108.6), 12);
            Assert.Equal(Math.PI / 4 * (0.04 - 0.01), Pipe.Displacement(200, 100), 12);
            // GetLength takes its diameter in metres: a volume of π/4·0.1²·10 in a 0.1 m bore
            // fills 10 m.
            Assert.Equal(10, Pipe.GetLength(0.1, Math.PI / 4 * 0.01 * 10), 9);
            // 1 m3/min through 100 mm
            double velocity = Pipe.Velocity(100, 1);
            Assert.Equal(1 / (Math.PI / 4 * 0.01), velocity, 9);
            Assert.Equal(1, Pipe.FlowRate(100, velocity), 12);
            // Velocity divides the flow by π/4·(0.2² − 0.1²) m², and FlowRate multiplies it back,
            // so 2 m³/min round-trips.
            Assert.Equal(2 / (Math.PI / 4 * (0.04 - 0.01)), AnnularSection.Velocity(200, 100, 2), 9);
            Assert.Equal(2, AnnularSection.FlowRate(200, 100, AnnularSection.Velocity(200, 100, 2)), 12);
            // 10 % washout adds a tenth of the hole's area
            Assert.Equal(Math.PI / 4 * (0.04 - 0.01 + 0.004), AnnularSection.Capacity(200, 100, 10), 12);
            Assert.Equal("Diameter must be greater than zero", Assert.Throws<ArgumentException>(() => Pipe.GetLength(0, 1)).Message);
            Assert.Equal("Section ID must be greater than zero", Assert.Throws<ArgumentException>(() => Pipe.Velocity(0, 1)).Message);
        }

        [Fact]
        public void PumpStrokesAndOutput()
        {
            // triplex, single acting, 0.15 m liner, 0.3 m stroke
            double single = 3 * Math.PI * 0.075 * 0.075 * 0.3;
            // Single acting counts one full piston face per cylinder: 3·π·0.075²·0.3. The 0.06 rod
            // diameter plays no part.
            Assert.Equal(single, Pump.VolumePerStroke(0.15, 0.3, 0.06, PumpType.Triplex, PumpAction.Single), 12);
            // duplex, double acting: the rod side adds π·(0.075² − 0.03²)·0.3 per cylinder
            Assert.Equal(2 * Math.PI * 0.3 * (2 * 0.075 * 0.075 - 0.03 * 0.03),
                Pump.VolumePerStroke(0.15, 0.3, 0.06, PumpType.Duplex, PumpAction.Double), 12);
            // The trailing 90 scales the stroke volume by 0.9. Output and volume are then that
            // volume times the strokes given.
            double perStroke = Pump.VolumePerStroke(0.15, 0.3, 0, PumpType.Triplex, PumpAction.Single, 90);
            Assert.Equal(single * 0.9, perStroke, 12);
            Assert.Equal(perStroke * 100, Pump.PumpOutPut(perStroke, 100), 12);
            Assert.Equal(perStroke * 250, Pump.GetVolume(perStroke, 250), 12);
            // 0.05/0.02 = 2.5 strokes is rounded up to 3.
            Assert.Equal(3, Pump.StrocksOnVolume(0.02, 0.05));
            Assert.Equal("Volume per stroke must be greater than zero", Assert.Throws<ArgumentException>(() => Pump.StrocksOnVolume(0, 1)).Message);
        }
    }
}
