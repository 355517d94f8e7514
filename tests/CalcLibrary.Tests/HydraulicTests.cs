/*
 * Exercises the hydraulic calculations: mud records and viscometer readings, rheology checks, each
 * registered flow model's fit and pressure loss, surge and swab while tripping, eccentricity and
 * rotation corrections, hydrostatics and bit hydraulics. Mud() supplies one set of six readings
 * that most facts share, and the temperature tests reuse it too. Each call builds a new RPMData,
 * so a fact that changes its readings affects no other. Expected values are worked by hand in
 * field units and converted with the same factors the assertions repeat, so each figure can be
 * traced.
 */
using System;
using CalcLibrary.Hydraulic;
using Xunit;

namespace CalcLibrary.Tests
{
    public class HydraulicTests
    {
        /// <summary>
        /// Builds a fresh record with R600 − R300 = 20 and 2·R300 − R600 = 20, ordered R3 &lt; R6
        /// &lt; R100 &lt; R200 &lt; R300 &lt; R600 so that Check accepts it. It is internal so that
        /// TemperatureTests can return it as mud data.
        /// </summary>
        internal static RPMData Mud()
        {
            return new RPMData() { R600 = 60, R300 = 40, R200 = 32, R100 = 22, R6 = 8, R3 = 6 };
        }

        /// <summary>
        /// Subclass whose GetValue answers 20 for the code "PV" and 0 for anything else, so the
        /// test can see whether a MudData built from it forwards GetValue.
        /// </summary>
        private class SampledMud : MudData
        {
            public override double GetValue(string aCode)
            {
                return aCode == "PV" ? 20 : 0;
            }
        }

        [Fact]
        public void MudRecordsCopyCompareAndAskTheirSource()
        {
            SampledMud sample = new SampledMud() { MudDensity = 1200, R600 = 60, R300 = 40, R200 = 32, R100 = 22, R6 = 8, R3 = 6 };
            // The copy constructor keeps a link to sample: GetValue("PV") answers 20 through it
            // until Dispose, and 0 afterwards.
            MudData mud = new MudData(sample);
            Assert.True(MudData.Equals(mud, sample));
            // GetR looks a reading up by its speed; 50 RPM matches none of the six speeds and
            // yields 0.
            Assert.Equal(22, MudData.GetR(100, mud));
            Assert.Equal(0, MudData.GetR(50, mud));
            Assert.Equal(20, mud.GetValue("PV"));
            mud.Dispose();
            Assert.Equal(0, mud.GetValue("PV"));
            // Copy fills an existing record. Equals then compares the readings, so changing only
            // R3, or only R200 after a fresh Copy, makes it false.
            MudData copy = new MudData() { MudDensity = 1200 };
            MudData.Copy(sample, copy);
            Assert.True(MudData.Equals(copy, sample));
            copy.R3 = 5;
            Assert.False(MudData.Equals(copy, sample));
            MudData.Copy(sample, copy);
            copy.R200 = 33;
            Assert.False(MudData.Equals(copy, sample));

            RPMData readings = Mud();
            // ToArray lists the readings from the lowest speed to the highest: R3, R6, R100, R200,
            // R300, R600.
            Assert.Equal(new double[] { 6, 8, 22, 32, 40, 60 }, RPMData.ToArray(readings));
            // The Set and Get round trip keeps four decimals, so 41.123456 reads back as 41.1235.
            RPMData.Set(readings, 300, 41.123456);
            Assert.Equal(41.1235, RPMData.Get(readings, 300));
            // Readings of 3 and 4 against an all-zero record give 5 = √(3² + 4²): the root of the
            // summed squared differences.
            Assert.Equal(5, RPMData.GetSquareError(new RPMData() { R600 = 3, R300 = 4 }, new RPMData()), 12);
        }

        [Fact]
        public void RheologyOfTheReadings()
        {
            RPMData mud = Mud();
            // PV is R600 − R300 = 60 − 40 = 20 and comes back in dial units, unlike YP and LSYP
            // below, which both carry the same conversion factor.
            Assert.Equal(20, Calculator.Rheology.GetPV(mud));
            // YP = 2·40 − 60 = 20 lbf/100ft2, LSYP = 2·6 − 8 = 4 lbf/100ft2
            Assert.Equal(20 * 0.0004788025898, Calculator.Rheology.GetYP(mud), 12);
            Assert.Equal(4 * 0.0004788025898, Calculator.Rheology.GetLSYP(mud), 12);
            // The factor cancels in the ratio: 4/20 = 0.2.
            Assert.Equal(0.2, Calculator.Rheology.GetLSYPdivYP(mud));
            // An empty string from Check means every rule holds.
            Assert.Equal(string.Empty, Calculator.Rheology.Check(mud));
        }

        [Fact]
        public void CheckNamesTheFirstBrokenRule()
        {
            // R200 equal to R300 breaks the strict order, and Check reports that rule first.
            Assert.Equal("R6 < R3 < R100 < R200 < R300 < R600",
                Calculator.Rheology.Check(new RPMData() { R600 = 60, R300 = 40, R200 = 40, R100 = 22, R6 = 8, R3 = 6 }));
            // R300 of 30 is exactly half of R600 of 60, so the rule 2·R300 > R600 fails. The
            // message text, double spaces included, is matched exactly as returned.
            Assert.Equal("2 *  FR300 <  FR600",
                Calculator.Rheology.Check(new RPMData() { R600 = 60, R300 = 30, R200 = 25, R100 = 20, R6 = 8, R3 = 6 }));
            // R3 of 3 gives 2·3 = 6, which is not above R6 = 8.
            Assert.Equal("2 *  FR3 >  FR6",
                Calculator.Rheology.Check(new RPMData() { R600 = 60, R300 = 40, R200 = 32, R100 = 22, R6 = 8, R3 = 3 }));
            // R300 = 30 and R600 = 60 give YP = 0, and the ratio throws DivideByZeroException with
            // this message rather than returning infinity.
            Assert.Equal("YP must be greater than zero", Assert.Throws<DivideByZeroException>(() =>
                Calculator.Rheology.GetLSYPdivYP(new RPMData() { R600 = 60, R300 = 30 })).Message);
        }

        [Fact]
        public void EachModelFitReproducesTheTopReadings()
        {
            // Every model in Calculator.Methods must fit the shared readings: the fitted R600 and
            // R300 within 0.1 of 60 and 40, with the low-speed values still in order.
            foreach (CustomMethod method in Calculator.Methods)
            {
                RPMData calculated = new RPMData();
                RPMData viscosity = new RPMData();
                // CalcRheology fills calculated with the model's readings and viscosity with the
                // apparent viscosity at the same speeds.
                method.CalcRheology(Mud(), calculated, viscosity);
                Assert.Equal(60, calculated.R600, 0.1);
                Assert.Equal(40, calculated.R300, 0.1);
                Assert.True(calculated.R3 < calculated.R6 && calculated.R6 < calculated.R100, method.Name);
                // apparent viscosity at 300 RPM equals the 300 RPM reading, at 600 RPM half the 600 RPM reading
                Assert.Equal(40, viscosity.R300, 0.1);
                Assert.Equal(30, viscosity.R600, 0.1);
                // viscosity.R100 must match GetViscosity on the factors from GetRHFactors at 100
                // RPM, which ties the two paths together.
                Assert.Equal(method.GetViscosity(method.GetRHFactors(Mud()), 100), viscosity.R100, 9);
            }
        }

        [Fact]
        public void BinghamLossByIndexAndByName()
        {
            // PV 20, YP 20 lbf/100ft2, gap 3.504 in, 10.015 ppg, 3.281 ft/s:
            // Re = 757·3.504·3.281·10.015/(20 + 5.45·20·3.504/3.281) = 638.9, laminar,
            // gradient = 16/Re·3.281²·10.015/(25.81·3.504)·22.6206 = 0.6753 kPa/m
            PLData loss = Calculator.GetMethod(0).PressureLoss(216, 127, 1200, Mud(), 60);
            // The Reynolds number matches the hand value within 0.01 and is reported as laminar.
            Assert.Equal(638.87, loss.ReinoldsNumber, 0.01);
            Assert.Equal(FlowType.Laminar, loss.FlowType);
            Assert.Equal(0.67525, loss.PLGradient, 0.00001);
            // Index 0 and the name "Bingham" must give the same gradient.
            Assert.Equal(loss.PLGradient, Calculator.PressureLoss("Bingham", 216, 127, 1200, Mud(), 60).PLGradient);
        }

        [Fact]
        public void PowerLawLossInTheAnnulus()
        {
            // n = 3.32·log(60/40) = 0.5846, K = 510·40/511ⁿ = 532.4;
            // gradient = K·3.281ⁿ·((2 + 1/n)/0.0208)ⁿ/(144000·3.504¹⁺ⁿ)·22.6206 = 0.4757 kPa/m
            PLData loss = Calculator.GetMethod("Power Law").PressureLoss(216, 127, 1200, Mud(), 60);
            // At 60 m/min the Power Law model stays laminar, and FlowIndex is the n from the two
            // top readings.
            Assert.Equal(FlowType.Laminar, loss.FlowType);
            Assert.Equal(0.5846, loss.FlowIndex, 0.0001);
            Assert.Equal(0.4757, loss.PLGradient, 0.0001);
            // at 300 m/min = 16.40 ft/s the Reynolds number is 10805, f = ((log n + 3.93)/50)/Re^((1.75 − log n)/7) = 0.005323,
            // gradient = f·16.40²·10.01/(21.1·3.504)·22.6206 = 4.389 kPa/m
            loss = Calculator.GetMethod("Power Law").PressureLoss(216, 127, 1200, Mud(), 300);
            // Five times the speed crosses into turbulence, and the gradient rises about ninefold,
            // from 0.4757 to 4.389.
            Assert.Equal(FlowType.Turbulent, loss.FlowType);
            Assert.Equal(10805, loss.ReinoldsNumber, 1.0);
            Assert.Equal(4.389, loss.PLGradient, 0.001);
        }

        [Fact]
        public void HershelBulkleyCarriesAHighYieldMud()
        {
            // a yield stress of 26.9 Pa: the wall stress, a quarter of gradient times gap, lies above it
            RPMData thick = new RPMData() { R600 = 120, R300 = 100, R200 = 95, R100 = 90, R6 = 60, R3 = 58 };
            // For this model GetRHFactors returns INKt0Factors, whose t0 is the fitted yield
            // stress compared below.
            double yield = ((INKt0Factors)Calculator.GetMethod("Hershel Bulkley").GetRHFactors(thick)).t0;
            PLData slow = Calculator.PressureLoss("Hershel Bulkley", 216, 127, 1200, thick, 30);
            PLData faster = Calculator.PressureLoss("Hershel Bulkley", 216, 127, 1200, thick, 60);
            // 0.089 is the gap, 216 − 127 mm, in metres.
            Assert.True(slow.PLGradient * 0.089 / 4 > yield);
            Assert.True(faster.PLGradient > slow.PLGradient);
        }

        [Fact]
        public void EachMethodTurnsTurbulentAtItsCriticalVelocity()
        {
            foreach (CustomMethod method in Calculator.Methods)
                foreach (double id in new double[] { 127, 0 })
                {
                    // CriticalVelocity is read from one run at 60 m/min and then probed 10 % to
                    // either side. An ID of 0 repeats every check with no inner diameter.
                    double critical = method.PressureLoss(216, id, 1200, Mud(), 60).CriticalVelocity;
                    PLData below = method.PressureLoss(216, id, 1200, Mud(), critical * 0.9);
                    PLData above = method.PressureLoss(216, id, 1200, Mud(), critical * 1.1);
                    PLData fast = method.PressureLoss(216, id, 1200, Mud(), 600);
                    Assert.Equal(FlowType.Laminar, below.FlowType);
                    // Just above the critical velocity the flow only has to leave laminar and may
                    // be a transition type; Turbulent is required only at 600 m/min.
                    Assert.NotEqual(FlowType.Laminar, above.FlowType);
                    Assert.Equal(FlowType.Turbulent, fast.FlowType);
                    Assert.True(fast.PLGradient > below.PLGradient, method.Name);
                }
        }

        [Fact]
        public void BadMudIsRefusedByEveryMethod()
        {
            // R3 of 3 breaks the 2·R3 > R6 rule, the same mud that Check rejects above.
            RPMData badMud = new RPMData() { R600 = 60, R300 = 40, R200 = 32, R100 = 22, R6 = 8, R3 = 3 };
            foreach (CustomMethod method in Calculator.Methods)
            {
                // Both bad inputs come out as HydraulicMethodException: zero mud weight with its
                // own message, bad readings with the Check text unchanged.
                Assert.Equal("Mud weight must be greater than zero",
                    Assert.Throws<HydraulicMethodException>(() => method.PressureLoss(216, 127, 0, Mud(), 60)).Message);
                Assert.Equal("2 *  FR3 >  FR6",
                    Assert.Throws<HydraulicMethodException>(() => method.PressureLoss(216, 127, 1200, badMud, 60)).Message);
            }
        }

        [Fact]
        public void SurgeAndSwabWhileTripping()
        {
            // 30 m/min displaces 15.9 m/min in the annulus, below the 116 m/min critical velocity.
            // Effective velocity (0.45 + 5²/(8.504² − 5²))·98.43·1.5 = 144.4 ft/min, λ = 2.4·144.4/3.504,
            // τ = 40/511ⁿ·λⁿ = 15.32, gradient = 3.33·τ/3.504/1000·22.6206 = 0.3293 kPa/m
            PLData laminar = Calculator.PressureLossWhileTripping("Bingham", 216, 127, 1200, Mud(), 30);
            Assert.Equal(FlowType.Laminar, laminar.FlowType);
            Assert.Equal(0.3293, laminar.PLGradient, 0.0001);
            // 300 m/min displaces about 159 m/min in this annulus, above the 116 m/min critical
            // velocity, so this variant turns turbulent.
            PLData turbulent = Calculator.GetMethod(0).PressureLossWhileTripping_Lap(216, 127, 1200, Mud(), 300);
            Assert.Equal(FlowType.Turbulent, turbulent.FlowType);
            Assert.True(turbulent.PLGradient > laminar.PLGradient);
            // the mud clings to the pipe by 1/(2·ln(216/127)) − β²/(1 − β²) = 0.4131 of its speed: (0.8668 − 0.4131·1.640) ft/s
            // over the gap gives 20·0.1891/(1000·12.28) + 20/(200·3.504) = 0.02885 psi/ft = 0.6525 kPa/m
            laminar = Calculator.GetMethod(0).PressureLossWhileTripping(216, 127, 1200, Mud(), 30);
            Assert.Equal(FlowType.Laminar, laminar.FlowType);
            Assert.Equal(0.6525, laminar.PLGradient, 0.0001);
            // The clinging variant also turns turbulent at 300 m/min.
            Assert.Equal(FlowType.Turbulent, Calculator.GetMethod(0).PressureLossWhileTripping(216, 127, 1200, Mud(), 300).FlowType);
            // Both tripping paths refuse an OD that is not larger than the ID, whether the two are
            // equal or swapped.
            Assert.Equal("Section outer diameter must be greater than section ID", Assert.Throws<HydraulicMethodException>(() =>
                Calculator.PressureLossWhileTripping("Bingham", 127, 127, 1200, Mud(), 30)).Message);
            Assert.Equal("Section outer diameter must be greater than section ID", Assert.Throws<HydraulicMethodException>(() =>
                Calculator.GetMethod(0).PressureLossWhileTripping(127, 216, 1200, Mud(), 30)).Message);
        }

        /// <summary>
        /// Applies the correction to a gradient of 1, so the result is the factor alone. Every case
        /// shares diameters 200 and 100 and an offset of 50, and varies only flow index, Reynolds
        /// number, WOB, angle and the cased flag.
        /// </summary>
        private static double Eccentric(double aFlowIndex, double aReinolds, double aWOB, double aAngle, bool aCased)
        {
            PLData loss = new PLData() { PLGradient = 1, FlowIndex = aFlowIndex, ReinoldsNumber = aReinolds };
            Calculator.AddEccentricityEffect(200, 100, ref loss, 50, aWOB, aAngle, aCased);
            return loss.PLGradient;
        }

        [Fact]
        public void EccentricityFactorByFlowIndexBandAndHoleType()
        {
            // at the laminar limit of each band the factor is the band's own constant
            Assert.Equal(1.05, Eccentric(0.5, 2700, 10, 0, false), 9);
            // With WOB 0 in a cased hole, the 0.5 band's constant is 0.728 instead of 1.05.
            Assert.Equal(0.728, Eccentric(0.5, 2700, 0, 0, true), 9);
            // The 0.6 band at 2400 gives 1.19 with WOB 10 in a cased hole at 30°, and 0.852 with
            // WOB 0 in an open hole.
            Assert.Equal(1.19, Eccentric(0.6, 2400, 10, 30, true), 9);
            Assert.Equal(0.852, Eccentric(0.6, 2400, 0, 30, false), 9);
            // In the 0.8 band, with WOB and hole type fixed, the angle alone moves the constant:
            // 1.22 at 10°, 0.93 at 20°.
            Assert.Equal(1.22, Eccentric(0.8, 2100, 0, 10, false), 9);
            Assert.Equal(0.93, Eccentric(0.8, 2100, 0, 20, false), 9);
            // below the blend F1 = 1 − 0.072·e·k^0.8454/α − 1.5·e²·√α·k^0.1852 + 0.96·e³·√α·k^0.2527, e = 0.5, k = 0.5
            double f1 = 1 - 0.072 * 0.5 * Math.Pow(0.5, 0.8454) / 0.6 - 1.5 * 0.25 * Math.Sqrt(0.6) * Math.Pow(0.5, 0.1852)
                + 0.96 * 0.125 * Math.Sqrt(0.6) * Math.Pow(0.5, 0.2527);
            // At Reynolds 500 the factor is the first polynomial, f1, with α equal to the flow
            // index 0.6.
            Assert.Equal(f1, Eccentric(0.6, 500, 10, 0, false), 9);
            // At Reynolds 10000 a second set of coefficients applies: 0.048, 2/3 and 0.285 in
            // place of 0.072, 1.5 and 0.96.
            double f2 = 1 - 0.048 * 0.5 * Math.Pow(0.5, 0.8454) / 0.6 - 2.0 / 3 * 0.25 * Math.Sqrt(0.6) * Math.Pow(0.5, 0.1852)
                + 0.285 * 0.125 * Math.Sqrt(0.6) * Math.Pow(0.5, 0.2527);
            Assert.Equal(f2, Eccentric(0.6, 10000, 10, 0, false), 9);
            // At 1650 the factor is the mean of f1 and the 1.19 constant.
            Assert.Equal((f1 + 1.19) / 2, Eccentric(0.6, 1650, 10, 0, false), 9);
            // With an offset of 0 the pipe is centred, and the gradient is left at 1.
            PLData centred = new PLData() { PLGradient = 1, FlowIndex = 0.6, ReinoldsNumber = 500 };
            Calculator.AddEccentricityEffect(200, 100, ref centred, 0, 10, 0, false);
            Assert.Equal(1, centred.PLGradient);
        }

        [Fact]
        public void RotationAddsToTheLoss()
        {
            // ID/OD 0.5 and 100 RPM: (−1.0792·0.5 + 17.982·0.25)·0.001 psi/ft
            PLData loss = new PLData() { PLGradient = 1 };
            // Rotation adds a fixed increment to whatever gradient is there, in psi/ft times
            // 22.6206, with ID/OD = 100/200 = 0.5.
            Calculator.AddRPMEffect(200, 100, ref loss, 100);
            Assert.Equal(1 + (-1.0792 * 0.5 + 17.982 * 0.25) * 0.001 * 22.6206, loss.PLGradient, 9);
            // At 0 RPM the gradient is left as it is: the earlier increment is neither repeated
            // nor removed.
            Calculator.AddRPMEffect(200, 100, ref loss, 0);
            Assert.Equal(1 + (-1.0792 * 0.5 + 17.982 * 0.25) * 0.001 * 22.6206, loss.PLGradient, 9);
        }

        [Fact]
        public void HydrostaticsAndFlow()
        {
            // 1200 kg/m3 over 1000 m gives 1200·9.8·1000 = 11,760,000, and PressureToDensity
            // inverts it.
            Assert.Equal(11760000, Calculator.DensityToPressure(1200, 1000), 6);
            Assert.Equal(1200, Calculator.PressureToDensity(11760000, 1000), 9);
            // A depth of 0 is refused with ArgumentException instead of being divided by.
            Assert.Equal("True vertical depth must be greater than zero",
                Assert.Throws<ArgumentException>(() => Calculator.PressureToDensity(1000, 0)).Message);
            // Velocity is flow over area: 10/2 = 5. A zero area throws.
            Assert.Equal(5, Calculator.GetVelocity(2, 10));
            Assert.Equal("Area must be greater than 0", Assert.Throws<ArgumentException>(() => Calculator.GetVelocity(0, 10)).Message);
            // pipe area over annulus area: 100²/(200² − 100²) = 1/3
            Assert.Equal(10.0 / 3, Calculator.GetTrippingVelocity(200, 100, 10), 9);
            Assert.Equal(0.45 * 10 + Math.PI / 4 / 2 * 10, Calculator.GetEffectiveMudVelocity(2, 1, 10), 9);
            // 1 m3/min = 264.17 gpm, 1000 kPa = 145.04 psi, hp = gpm·psi/1714
            Assert.Equal(264.1720372842 * 1000 / 6.894757 / 1714 * 746.043, Calculator.GetHydraulicPower(1, 1000), 6);
            // 10 ppg at 100 ft/min, PV 20, YP 10 lbf/100ft2: n = 0.737, K = 154.7, CCI = 10·100·K/400000
            Assert.Equal(0.387, Calculator.GetCCI(10 / 0.0083454342, 100 / 0.05468066 / 60, 20, 10 * 0.0004788025898));
        }

        [Fact]
        public void BitHydraulics()
        {
            // The inputs are 400 gpm, 10 ppg and 0.5 in² of TFA, divided by the same factors the
            // assertions use to reach the library's units.
            double flowRate = 400 / 264.1720372842;
            double mudWeight = 10 / 0.0083454342;
            double tfa = 0.5 / 1550.003E-6;
            // 400² gpm·10 ppg/(0.95²·12032·0.5² in²) = 589.38 psi
            double loss = Calculator.Bit.PressureLoss(tfa, flowRate, mudWeight);
            // The loss comes back in kPa: 589.38 psi times 6.894757.
            Assert.Equal(589.38 * 6.894757, loss, 0.1);
            // GetOptimalTFA inverts PressureLoss and recovers the TFA within 0.1 %.
            Assert.Equal(tfa, Calculator.Bit.GetOptimalTFA(flowRate, mudWeight, loss), tfa * 0.001);
            // nozzle velocity 5000 m/min = 273.4 ft/s, force = 273.4·10·396.26/1930 lbf
            Assert.Equal(273.4033 * 10 * 396.2581 / 1930 * 4.448222, Calculator.Bit.JetImpactForce(300, 1.5, mudWeight), 0.1);
            // 0.5 in² over 3 nozzles: 15, 15 and 14 in 32nds of an inch
            Assert.Equal(new double[] { 15 * 25.4 / 32, 15 * 25.4 / 32, 14 * 25.4 / 32 }, Calculator.Bit.NozzlesSizes(tfa, 3));
            // For this area JetsSizeOptimization returns the same split as NozzlesSizes.
            Assert.Equal(Calculator.Bit.NozzlesSizes(tfa, 3), Calculator.Bit.JetsSizeOptimization(tfa, 3));
            // the flow rate that gives 3 hp/in² spends exactly that power on the bit face
            double bit = 8.5 * 25.4;
            double flow = Calculator.Bit.FlowRate(3 * 1.14031E+06, bit, tfa, mudWeight);
            // hp = gpm·psi/1714, using the flow found and the bit loss at that flow. Divided by
            // the bit face area in in², it must give back 3.
            double power = flow * 264.1720372842 * Calculator.Bit.PressureLoss(tfa, flow, mudWeight) / 6.894757 / 1714;
            Assert.Equal(3, power / (Math.PI / 4 * 8.5 * 8.5), 6);
            // The refusals are matched word for word; GetOptimalTFA says "0" where the other
            // methods say "zero".
            Assert.Equal("TFA must be greater than zero", Assert.Throws<ArgumentException>(() => Calculator.Bit.PressureLoss(0, 1, 1200)).Message);
            Assert.Equal("TFA must be greater than zero", Assert.Throws<ArgumentException>(() => Calculator.Bit.JetImpactForce(0, 1, 1200)).Message);
            Assert.Equal("Mud weight must be greater than zero", Assert.Throws<ArgumentException>(() => Calculator.Bit.FlowRate(1, bit, tfa, 0)).Message);
            Assert.Equal("Mud weight must be greater than 0",
                Assert.Throws<ArgumentException>(() => Calculator.Bit.GetOptimalTFA(2, 0, 2000)).Message);
            Assert.Equal("Pressure loss on bit must be greater than 0",
                Assert.Throws<ArgumentException>(() => Calculator.Bit.GetOptimalTFA(2, 1200, 0)).Message);
        }
    }
}
