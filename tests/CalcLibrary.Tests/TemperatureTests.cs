/*
 * Checks the heat-transfer grid and the geothermal gradient calculator. Well implements
 * IDataSource for a 10000 ft well and exposes flow, annular loss, rotation and torque as public
 * fields that the fact changes between runs; Calculator picks the changes up on later Execute
 * calls. Each scenario restarts from a saved TemperatureProfile through SetTempProfile, so the
 * runs can be compared from the same geothermal state.
 */
using System.Collections.Generic;
using CalcLibrary.HeatTransfere;
using IRPMData = CalcLibrary.Hydraulic.IRPMData;
using Xunit;

namespace CalcLibrary.Tests
{
    public class TemperatureTests
    {
        // 10000 ft well with a 5 in drill pipe in an 8.5 in hole, 80 °F at surface and 1.5 °F per 100 ft
        private class Well : IDataSource
        {
            /// <summary>
            /// Set to 0 later to check that a still well keeps its geothermal temperatures.
            /// </summary>
            public double FlowRate = 3208;
            public double Loss = 0;
            public double RPM = 0, Torque = 0, TorqueOnBit = 0;
            /// <summary>
            /// Cell boundaries: FillInitialData uses 0.178 and 0.208 for the pipe wall and 0.354
            /// for the outer edge of the annulus, with formation beyond.
            /// </summary>
            public List<double> GetRadiuses() { return new List<double>() { 0.208, 0.178, 0.354 }; }
            public double GetMaxDepth() { return 10000; }
            public double GetDepth() { return 10000; }
            public double GetFlowRate() { return FlowRate; }
            /// <summary>
            /// Chooses the cell type by radial distance: inside pipe, pipe wall, annulus, then
            /// formation, each with its own density, conductivity and heat capacity.
            /// </summary>
            public void FillInitialData(double aDepth, double aDistance, ref InitialData aInitialData)
            {
                if (aDistance < 0.178)
                    aInitialData = new InitialData() { Type = eCellType.InsidePipe, Density = 74.8, ThermConduc = 1, HeatCapacity = 0.4 };
                else if (aDistance < 0.208)
                    aInitialData = new InitialData() { Type = eCellType.PipeWall, Density = 490, ThermConduc = 26, HeatCapacity = 0.12 };
                else if (aDistance < 0.354)
                    aInitialData = new InitialData() { Type = eCellType.AnnularSection, Density = 74.8, ThermConduc = 1, HeatCapacity = 0.4 };
                else
                    aInitialData = new InitialData() { Type = eCellType.Formation, Density = 165, ThermConduc = 1.3, HeatCapacity = 0.2 };
            }
            /// <summary>
            /// Geothermal temperature is 80 + 0.015·depth at any distance from the axis.
            /// </summary>
            public double GetTemperature(double aDepth, double aDistance) { return 80 + 0.015 * aDepth; }
            /// <summary>
            /// Annular friction is uniform, Loss per foot times the interval length; it is zero
            /// until the friction scenario.
            /// </summary>
            public double GetAnnularPressureLoss(double aTop, double aBottom) { return Loss * (aBottom - aTop); }
            public double GetDrillStringPressureLoss(double aTop, double aBottom) { return 0; }
            /// <summary>
            /// The pipe and the annulus both use the shared HydraulicTests.Mud() readings.
            /// </summary>
            public IRPMData GetAnnularMudData(double aDepth) { return HydraulicTests.Mud(); }
            public IRPMData GetInsidePipeMudData(double aDepth) { return GetAnnularMudData(aDepth); }
            public double GetRPM() { return RPM; }
            public double GetMotorRPM() { return 0; }
            public double GetROP() { return 0; }
            public double GetTorque() { return Torque; }
            public double GetTorqueOnBit() { return TorqueOnBit; }
        }

        [Fact]
        public void CirculationCoolsTheBottomAndWarmsTheReturns()
        {
            Well well = new Well();
            // Before any Execute, each cell holds the geothermal temperature at its row centre.
            Calculator calculator = new Calculator() { DataSource = well };
            // 50 ft rows; the row around 2500 ft is centred at 2475 ft
            Assert.Equal(80 + 0.015 * 2475, calculator.GetTempInsidePipe(2500), 9);
            Assert.Equal(80 + 0.015 * 2475, calculator.GetTempAnnularSection(2500), 9);
            Assert.Equal(80 + 0.015 * 2475, calculator.GetTemp(2500, eCellType.Formation), 9);
            // Saved so that later scenarios can restart from the same undisturbed profile.
            TemperatureProfile start = calculator.GetCurrentTemperatureProfile();

            for (int i = 0; i < 12; i++)
                calculator.Execute(300);
            double bottom = 80 + 0.015 * 9975;
            // Mud pumped down from the cooler top leaves the bottom pipe cell between 0.5 and 20
            // degrees below the formation.
            Assert.InRange(calculator.GetTempInsidePipe(9975), bottom - 20, bottom - 0.5);
            // Returns at the top are warmer than the mud going down, but no hotter than the
            // bottom.
            Assert.InRange(calculator.GetTempAnnularSection(25), calculator.GetTempInsidePipe(25) + 0.5, bottom);
            Assert.True(calculator.GetTempAnnularSection(5000) > calculator.GetTempInsidePipe(5000));
            // The formation at 5000 ft stays at its geothermal value to the nearest degree.
            Assert.Equal(80 + 0.015 * 4975, calculator.GetTemp(5000, eCellType.Formation), 0);
            double halfway = calculator.GetTempInsidePipe(5000);
            // friction of 0.1 psi/ft in the annulus, 1000 psi in all, warms the returns
            double returns = calculator.GetTempAnnularSection(25);
            well.Loss = 0.1;
            // Restarting from start leaves friction as the only difference between the two runs.
            calculator.SetTempProfile(start);
            for (int i = 0; i < 12; i++)
                calculator.Execute(300);
            Assert.True(calculator.GetTempAnnularSection(25) > returns + 0.1);
            well.Loss = 0;
            // the torque on the bit heats the string at the bit alone, not halfway down
            well.RPM = 100; well.Torque = 5000; well.TorqueOnBit = 20;
            calculator.SetTempProfile(start);
            for (int i = 0; i < 12; i++)
                calculator.Execute(300);
            // Even with RPM, Torque and TorqueOnBit all set, the pipe at 5000 ft stays within a
            // degree of the plain circulation run.
            Assert.InRange(calculator.GetTempInsidePipe(5000), halfway - 1, halfway + 1);
            well.RPM = well.Torque = well.TorqueOnBit = 0;

            calculator.SetTempProfile(start);
            // SetTempProfile restores the bottom cell exactly to geothermal.
            Assert.Equal(bottom, calculator.GetTempInsidePipe(9975), 9);
            // without flow the well stays at the geothermal temperature
            well.FlowRate = 0;
            for (int i = 0; i < 12; i++)
                calculator.Execute(300);
            Assert.Equal(80 + 0.015 * 4975, calculator.GetTempInsidePipe(5000), 1);
            Assert.Equal(80 + 0.015 * 4975, calculator.GetTempAnnularSection(5000), 1);
            Assert.Equal(80 + 0.015 * 4975, calculator.GetTemp(5000, eCellType.Formation), 3);
            // Rows are 50 ft, so row 99 is centred at 4975 ft. ResetLastColumnTemp rewrites the
            // outermost column from the data source, replacing the 0 written here.
            calculator.CurrTemp[99, calculator.ColCount - 1] = 0;
            calculator.ResetLastColumnTemp();
            Assert.Equal(80 + 0.015 * 4975, calculator.CurrTemp[99, calculator.ColCount - 1], 9);
        }

        /// <summary>
        /// Two gradient points, 0.03 down to 1000 and 0.02 down to 2000, start from 20 at a depth
        /// of 100.
        /// </summary>
        private class Gradient : TemperatureGradient.IDataSource
        {
            private class Point : TemperatureGradient.IDataPoint
            {
                public double Depth { get; set; }
                public double Gradient { get; set; }
            }
            private Point[] points = new Point[] { new Point() { Depth = 1000, Gradient = 0.03 }, new Point() { Depth = 2000, Gradient = 0.02 } };
            public int Count { get { return points.Length; } }
            public TemperatureGradient.IDataPoint this[int Index] { get { return points[Index]; } }
            public double InitialTemperature { get { return 20; } }
            public double InitialDepth { get { return 100; } }
        }

        [Fact]
        public void GeothermalTemperatureFollowsTheGradients()
        {
            Gradient gradient = new Gradient();
            // 50 lies above InitialDepth 100, so the initial 20 is returned.
            Assert.Equal(20, TemperatureGradient.Calculator.GetTemperatureAtDepth(gradient, 50, null));
            Assert.Equal(20 + 900 * 0.03, TemperatureGradient.Calculator.GetTemperatureAtDepth(gradient, 1000, null), 9);
            // Each gradient covers the interval that ends at its own depth: 900 at 0.03 from 100
            // to 1000, then 500 at 0.02.
            Assert.Equal(20 + 900 * 0.03 + 500 * 0.02, TemperatureGradient.Calculator.GetTemperatureAtDepth(gradient, 1500, null), 9);
            // below the last point its gradient goes on
            Assert.Equal(20 + 900 * 0.03 + 2000 * 0.02, TemperatureGradient.Calculator.GetTemperatureAtDepth(gradient, 3000, null), 9);
            // A given third argument replaces InitialTemperature: 30 + (500 − 100)·0.03.
            Assert.Equal(30 + 400 * 0.03, TemperatureGradient.Calculator.GetTemperatureAtDepth(gradient, 500, 30), 9);
        }
    }
}
