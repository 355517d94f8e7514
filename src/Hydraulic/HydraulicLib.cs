/*
 * Hydraulic contracts: hole and flow-regime enums, a struct bundling one pressure-loss result,
 * rheology factor interfaces, and viscometer readings. FlowType members carry DescriptionRes
 * attributes that link each value to a resource key in Resources.
 */
using CalcLibrary.Properties;
using LocalizationExt;

namespace CalcLibrary.Hydraulic
{
    public enum HoleType : byte { Skewed = 0, UniformEccentric = 1 }
    /// <summary>
    /// Plain value struct; a default instance has every number at zero and FlowType None.
    /// </summary>
    public struct PLData
    {
        public double PLGradient;
        public FlowType FlowType;
        public double ReinoldsNumber;
        public double CriticalVelocity;
        public double FlowIndex;
    }
    public enum FlowType : byte
    {
        [DescriptionRes(typeof(Resources), "None")]
        None = 0,
        [DescriptionRes(typeof(Resources), "Laminar")]
        Laminar = 1,
        [DescriptionRes(typeof(Resources), "Turbulent")]
        Turbulent = 2,
        [DescriptionRes(typeof(Resources), "Mixed")]
        Mixed = 3,
        [DescriptionRes(typeof(Resources), "UnKnown")]
        UnKnown = 4
    }

    #region Interfaces
    public interface INKFactors
    {
        double n { get; }
        double k { get; }
    }
    /// <summary>
    /// Adds t0 to the n and k factors, so anything that accepts INKFactors also accepts this.
    /// </summary>
    public interface INKt0Factors : INKFactors
    {
        double t0 { get; }
    }
    /// <summary>
    /// This ISection shares its name with CalcLibrary.HCTS.ISection, so code importing both
    /// namespaces must qualify the name.
    /// </summary>
    public interface ISection
    {
        double Length { get; }
        double ODm { get; }
        double IDm { get; }
        double FlowRate { get; }
    }
    public interface IRPMData
    {
        double R600 { get; set; }
        double R300 { get; set; }
        double R200 { get; set; }
        double R100 { get; set; }
        double R6 { get; set; }
        double R3 { get; set; }
    }
    #endregion Interfaces
}
