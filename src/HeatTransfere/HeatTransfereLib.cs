/*
 * Contracts for a heat-transfer calculation: cell kinds across a radial grid, and a data source
 * that supplies radii, depths, temperatures, pressure losses, mud rheology and drilling
 * parameters. IRPMData comes from the Hydraulic namespace.
 */
using System.Collections.Generic;
using CalcLibrary.Hydraulic;

namespace CalcLibrary.HeatTransfere
{
    /// <summary>
    /// Unknown comes first, so it has value 0 and is what an unassigned eCellType holds.
    /// </summary>
    public enum eCellType { Unknown, InsidePipe, PipeWall, AnnularSection, CasingString, OtherAnnuli, Formation, HoleWithoutPipe }

    public interface IDataSource
    {
        List<double> GetRadiuses();

        double GetMaxDepth();
        double GetDepth();
        double GetFlowRate();
        /// <summary>
        /// InitialData is passed by ref so the implementation can write into the caller's instance.
        /// </summary>
        void FillInitialData(double aDepth, double aDistance, ref InitialData aInitialData);
        double GetTemperature(double aDepth, double aDistance);
        double GetAnnularPressureLoss(double aTop, double aBottom);
        double GetDrillStringPressureLoss(double aTop, double aBottom);
        IRPMData GetAnnularMudData(double aDepth);
        IRPMData GetInsidePipeMudData(double aDepth);
        double GetRPM();
        double GetMotorRPM();
        double GetROP();
        double GetTorque();
        double GetTorqueOnBit();
    }
}
