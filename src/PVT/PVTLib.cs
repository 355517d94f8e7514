/*
 * Mud and depth-point contracts for a PVT calculation. A GetMudData callback maps each depth point
 * to the mud data at that point. IItem exposes Pressure, Density and ESD as settable, so results
 * can be written back onto the same point.
 */
namespace CalcLibrary.PVT
{
    public interface IMudData
    {
        double Temperature { get; }
        double Pressure { get; }
        double OilVolumeFraction { get; }
        double OilDensity { get; }
        IFactors OilFactors { get; }
        double BrineVolumeFraction { get; }
        double BrineDensity { get; }
        IFactors BrineFactors { get; }
        double SolidsInitialDensity { get; }
        double ThermalExpansion { get; }
        double PressureCompressibility { get; }
        double MudWeigth { get; }
    }

    /// <summary>
    /// Nine coefficients A to I; each fluid phase in IMudData, oil and brine, gets its own set.
    /// </summary>
    public interface IFactors
    {
        double A { get; }
        double B { get; }
        double C { get; }
        double D { get; }
        double E { get; }
        double F { get; }
        double G { get; }
        double H { get; }
        double I { get; }
    }
    public interface IItem
    {
        double Depth { get; }
        double Temperature { get; }
        double Pressure { get; set; }
        double Density { get; set; }
        double ESD { get; set; }
        double CuttingsVol { get; }
    }

    public delegate IMudData GetMudData(IItem aDepthPoint);
}
