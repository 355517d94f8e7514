/*
 * Tests the hole-cleaning formulas: transport efficiency, cuttings concentration, the
 * carrying-capacity index, three settling-velocity models, the three-segment model on either side
 * of 30°, and the Clark model. The expected numbers are worked by hand from the same formulas.
 * Where only the direction of a change matters, the checks use ranges or comparisons.
 */
using System;
using CalcLibrary.HoleCleaning;
using CalcLibrary.HoleCleaning.Clark;
using Xunit;

namespace CalcLibrary.Tests
{
    public class HoleCleaningTests
    {
        [Fact]
        public void TransportAndConcentration()
        {
            // These match 100·(v·cosθ − vs)/v: (60 − 12)/60 = 80 % at 0° and (30 − 12)/60 = 30 %
            // at 60°. A zero velocity returns 0 instead of dividing by it.
            Assert.Equal(80, HoleCleaning.Calculator.TransportEffecienty(60, 12, 0), 9);
            Assert.Equal(30, HoleCleaning.Calculator.TransportEffecienty(60, 12, 60), 9);
            Assert.Equal(0, HoleCleaning.Calculator.TransportEffecienty(0, 12, 0));
            double feeding = HoleCleaning.Calculator.GetFeedingConcentration(10, 216, 2);
            // Feeding concentration is the volume drilled per minute, π/4·0.216²·10/60, as a
            // percentage of the 2 m³/min flow. Dividing by the 80 % transport ratio gives the
            // annular concentration, and a zero ratio gives 0.
            Assert.Equal(Math.PI / 4 * 0.216 * 0.216 * 10 / 60 * 100 / 2, feeding, 12);
            Assert.Equal(feeding / 0.8, HoleCleaning.Calculator.GetCuttingConcentration(10, 216, 2, 80), 12);
            Assert.Equal(0, HoleCleaning.Calculator.GetCuttingConcentration(10, 216, 2, 0));
            // 10 ppg at 100 ft/min, PV 20 and YP 10 lbf/100ft2 give 0.387, rounded to 0.39
            double velocity = 100 / 0.05468066 / 60;
            double mudWeight = 10 / 0.0083454342;
            Assert.Equal(0.39, HoleCleaning.Calculator.GetCCI_PVYP(velocity, mudWeight, 20, 10 * 0.0004788025898));
            Assert.Equal(0.39, HoleCleaning.Calculator.GetCCI(velocity, mudWeight, 50, 30));
        }

        [Fact]
        public void SettlingVelocityModels()
        {
            // 5 mm cuttings in 1200 kg/m3 mud settle at about 1.2 m/min by both Chien and the iterations
            double chien = HoleCleaning.Calculator.SettlingVelocity.Chien(1200, HydraulicTests.Mud(), 2.5, 5, 0.8);
            Assert.InRange(chien, 1.1, 1.4);
            // Heavier cuttings, 2.7 against 2.5, must settle faster.
            Assert.True(HoleCleaning.Calculator.SettlingVelocity.Chien(1200, HydraulicTests.Mud(), 2.7, 5, 0.8) > chien);
            Assert.InRange(HoleCleaning.Calculator.SettlingVelocity.ItterationsMethod(1200, 22, 6, 5, 2500), 1.1, 1.4);
            // n = 3.32·log(1.5), K = 40/511ⁿ, annular 83.4 m/min = 273.7 ft/min over a 3.504 in gap:
            // (2.4·273.7/3.504·(2n + 1)/(3n))ⁿ·200·K·3.504/273.7 = 64.5, then
            // (20.86 − 10.01)^0.667·175·0.1969/10.01^0.333/64.5^0.333 = 19.58 ft/min = 5.969 m/min
            Assert.Equal(5.969, HoleCleaning.Calculator.SettlingVelocity.Lapeyrouse(1200, 60, 40, 5, 2500, 216, 127, 2), 3);
            // Cuttings of 1100 kg/m³, lighter than the 1200 kg/m³ mud, give 0 rather than a
            // negative velocity.
            Assert.Equal(0, HoleCleaning.Calculator.SettlingVelocity.Lapeyrouse(1200, 60, 40, 5, 1100, 216, 127, 2));
            Assert.Equal("Open hole diameter must be greater than outer diameter of the pipe", Assert.Throws<ApplicationException>(() =>
                HoleCleaning.Calculator.SettlingVelocity.Lapeyrouse(1200, 60, 40, 5, 2500, 127, 127, 2)).Message);
            // Equal 600 and 300 readings are refused with this message.
            Assert.Equal("FR600 and FR300 must be greater than zero", Assert.Throws<ApplicationException>(() =>
                HoleCleaning.Calculator.SettlingVelocity.Lapeyrouse(1200, 40, 40, 5, 2500, 216, 127, 2)).Message);
        }

        /// <summary>
        /// Runs the three-segment model on a 216 mm hole and bit, 127 mm pipe, 2 m³/min and ROP 10.
        /// Angle, eccentricity and cuttings specific gravity vary between calls.
        /// </summary>
        private static HoleCleaning.Calculator.ThreeSegments.Output ThreeSegments(double aAngle, double aEccentricity = 100, double aCuttingsSpGr = 2.5)
        {
            return HoleCleaning.Calculator.ThreeSegments.Execute(new HoleCleaning.Calculator.ThreeSegments.Input()
            {
                MudWeight = 1200, FannReadings = HydraulicTests.Mud(), CuttingsSpGr = aCuttingsSpGr, CuttingsSize = 5, CuttingsSphericity = 0.8,
                FlowRate = 2, BitSize = 216, HoleDiameter = 216, PipeOD = 127, Eccentricity = aEccentricity, HoleAngle = aAngle, ROP = 10
            });
        }

        [Fact]
        public void ThreeSegmentsBelowAndFrom30Degrees()
        {
            double annulus = Math.PI / 4 * (0.216 * 0.216 - 0.127 * 0.127);
            var low = ThreeSegments(29.9);
            double settling = HoleCleaning.Calculator.SettlingVelocity.Chien(1200, HydraulicTests.Mud(), 2.5, 5, 0.8);
            // Below 30° the model uses Chien's settling velocity and the full annulus, rounds the
            // axial transport ratio to two places and lays no static bed.
            Assert.Equal(settling, low.SettlingVelocity, 12);
            Assert.Equal(2 / annulus, low.AnnulusVelocity, 9);
            Assert.Equal(Math.Round((low.AnnulusVelocity * Math.Cos(29.9 * Math.PI / 180) - settling) / low.AnnulusVelocity, 2), low.TransportRatio);
            Assert.Equal(HoleCleaning.Calculator.GetCuttingConcentration(10, 216, 2, low.TransportRatio * 100), low.CuttingsConcentration, 12);
            Assert.Equal(0, low.StaticBedHeight);
            // from 30° a static bed forms and the mud flows faster over it
            var high = ThreeSegments(30);
            Assert.InRange(high.StaticBedHeight, 1, 216);
            Assert.True(high.AnnulusVelocity > low.AnnulusVelocity);
            Assert.True(ThreeSegments(60).StaticBedHeight > high.StaticBedHeight);
            // a pipe off the low side leaves a lower bed
            Assert.True(ThreeSegments(60, 80).StaticBedHeight < ThreeSegments(60).StaticBedHeight);
            // cuttings barely heavier than the mud settle slowly, and the root search still ends
            Assert.InRange(ThreeSegments(60, 100, 1.26).SettlingVelocity, 0, 0.01);
            // CalcCh works in g/cm³ and metres. Cuttings only 0.3 % denser than the mud must still
            // bring iterations to an end, here with 1.
            Assert.Equal(1, new CalcCh() { mudWeight = 1.2, R6 = 8, R3 = 6, sphericity = 0.8, cuttingsSize = 0.005, cuttingsDensity = 1.2037, Angle = 60 }.iterations(30, 300, 0.001));
        }

        private static Output Clark(double aFlowRate, double aAngle)
        {
            // Clark works in metres, m³/s and m/s, so ROP 20 m/h is written 20.0/3600.
            Hole hole = new Hole() { Angle = aAngle, OD = 0.216, ID = 0.127, Eccentricity = 0.5 };
            OperationMode mode = new OperationMode() { FlowRate = aFlowRate, ROP = 20.0 / 3600, RPM = 60, BitSize = 0.216 };
            // Mud takes a density and six readings from 600 down to 3, and Cuttings takes size and
            // density first.
            return new Clark().Execute(hole, mode, new Mud(1200, 60, 40, 32, 22, 8, 6), new Cuttings(0.005, 2500, 0.4, 35));
        }

        [Fact]
        public void ClarkBedShrinksWithFlowAndVanishesAboveTheMinimum()
        {
            Output slow = Clark(0.01, 60);
            Output medium = Clark(0.02, 60);
            Output fast = Clark(0.05, 60);
            Assert.InRange(medium.BedHeight, 0.001, slow.BedHeight - 0.001);
            Assert.InRange(slow.BedHeight, 0, 0.216);
            // The minimum flow rate does not change between 0.02 and 0.05 m³/s, lies between them,
            // and above it the bed height is 0.
            Assert.Equal(medium.MinFlowRate, fast.MinFlowRate, 12);
            Assert.InRange(fast.MinFlowRate, 0.02, 0.05);
            Assert.Equal(0, fast.BedHeight);
            // without a bed: cuttings made at 20 m/h over a 216 mm bit, carried through the whole annulus
            double cuttingsRate = 20.0 / 3600 * Math.PI / 4 * 0.216 * 0.216;
            // With no bed, the feeding concentration is the cuttings' share of the total flow, and
            // the velocity carries mud and cuttings through the full annulus.
            Assert.Equal(cuttingsRate / (cuttingsRate + 0.05), fast.FeedingConcentration, 12);
            Assert.Equal((0.05 + cuttingsRate) / (Math.PI / 4 * (0.216 * 0.216 - 0.127 * 0.127)), fast.MudVelocity, 6);
            // Clark's transport ratio is an unrounded percentage with no angle factor, unlike the
            // three-segment ratio.
            Assert.Equal((fast.MudVelocity - fast.SettlingVelocity) / fast.MudVelocity * 100, fast.TransportRatio, 9);
            Assert.True(fast.Concentration >= fast.FeedingConcentration);
            Assert.True(slow.Concentration > fast.Concentration);
            // a slower flow lays a bed over more than half the hole
            Assert.InRange(Clark(0.002, 60).BedHeight, 0.108, 0.216);
            // small light cuttings held up by a strong gel lay no bed, and the minimum flow rate is still given
            Hole hole = new Hole() { Angle = 60, OD = 0.216, ID = 0.127, Eccentricity = 0.5 };
            OperationMode mode = new OperationMode() { FlowRate = 0.01, ROP = 20.0 / 3600, RPM = 60, BitSize = 0.216 };
            Output gel = new Clark().Execute(hole, mode, new Mud(1200, 120, 100, 95, 90, 60, 58), new Cuttings(0.002, 1300, 0.4, 35));
            // The strong gel keeps the bed at 0 even at 10 L/s, yet MinFlowRate is still reported
            // as positive.
            Assert.Equal(0, gel.BedHeight);
            Assert.True(gel.MinFlowRate > 0);
            // a thin mud turns turbulent, which lowers its minimum flow rate below 30 L/s: no bed
            mode.FlowRate = 0.03;
            Output thin = new Clark().Execute(hole, mode, new Mud(1050, 12, 7, 5, 3, 1.2, 1), new Cuttings(0.005, 2500, 0.4, 35));
            Assert.InRange(thin.MinFlowRate, 0.001, 0.03);
            Assert.Equal(0, thin.BedHeight);
        }

        [Fact]
        public void ClarkSettlingWithoutFlowFallsWithInclination()
        {
            Mud mud = new Mud(1200, 60, 40, 32, 22, 8, 6);
            Cuttings cuttings = new Cuttings(0.005, 2500, 0.4, 35);
            OperationMode mode = new OperationMode();
            // Settling without flow runs with a default OperationMode, and it must fall from 30°
            // to 60° while staying above 0.0001 m/s.
            double steep = new Clark().SettlingVelocityNoFlow(new Hole() { Angle = 30, OD = 0.216, ID = 0.127 }, mode, mud, cuttings);
            double inclined = new Clark().SettlingVelocityNoFlow(new Hole() { Angle = 60, OD = 0.216, ID = 0.127 }, mode, mud, cuttings);
            Assert.InRange(inclined, 0.0001, steep - 0.0001);
        }
    }
}
