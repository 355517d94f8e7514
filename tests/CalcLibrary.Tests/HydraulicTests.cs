using System;
using CalcLibrary.Hydraulic;
using Xunit;

namespace CalcLibrary.Tests
{
    public class HydraulicTests
    {
        private static RPMData Mud()
        {
            return new RPMData() { R600 = 60, R300 = 40, R200 = 32, R100 = 22, R6 = 8, R3 = 6 };
        }

        [Fact]
        public void BinghamLossByIndexAndByName()
        {
            // PV 20, YP 20 lbf/100ft2, gap 3.504 in, 10.015 ppg, 3.281 ft/s:
            // Re = 757·3.504·3.281·10.015/(20 + 5.45·20·3.504/3.281) = 638.9, laminar,
            // gradient = 16/Re·3.281²·10.015/(25.81·3.504)·22.6206 = 0.6753 kPa/m
            PLData loss = Calculator.GetMethod(0).PressureLoss(216, 127, 1200, Mud(), 60);
            Assert.Equal(638.87, loss.ReinoldsNumber, 0.01);
            Assert.Equal(FlowType.Laminar, loss.FlowType);
            Assert.Equal(0.67525, loss.PLGradient, 0.00001);
            Assert.Equal(loss.PLGradient, Calculator.PressureLoss("Bingham", 216, 127, 1200, Mud(), 60).PLGradient);
        }

        [Fact]
        public void OptimalTFAErrorsAreFormatted()
        {
            Assert.Equal("Mud weight must be greater than 0",
                Assert.Throws<ArgumentException>(() => Calculator.Bit.GetOptimalTFA(2, 0, 2000)).Message);
            Assert.Equal("Pressure loss on bit must be greater than 0",
                Assert.Throws<ArgumentException>(() => Calculator.Bit.GetOptimalTFA(2, 1200, 0)).Message);
        }
    }
}
