/*
 * Shared contracts for one calculation area: a progress callback, a unit-system choice, and
 * interfaces for mud, cuttings and hole sections. ISection mixes read-only geometry with settable
 * results such as StaticBH and CCI, which a calculation writes back onto each section.
 */
using System;

namespace CalcLibrary.HCTS
{
    /// <summary>
    /// Because aContinue is passed by ref, a handler can change it and the invoker sees the new
    /// value.
    /// </summary>
    public delegate void CalculationProgress(int Progress, ref bool aContinue);
    public enum UnitSystem : int { Metric = 0, OilField = 1 }
    public interface IMudData
    {
        double MudDensity { get; }
        double R600 { get; set; }
        double R300 { get; set; }
        double R200 { get; set; }
        double R100 { get; set; }
        double R6 { get; set; }
        double R3 { get; set; }
        double GetValue(string aCode);
    }
    public interface ICuttings
    {
        double Size { get; }
        double SpGravity { get; }
    }
    public interface ISection
    {
        double OD { get; }
        double ID { get; }
        double Angle { get; }
        double Eccentricity { get; }
        double StaticBH { get; set; }
        double MovingBH { get; set; }
        double CuttConcentration { get; set; }
        double AnnularVelocity { get; set; }
        double SlipVelocity { get; set; }
        double CCI { get; set; }
        double Length { get; }
    }
    public struct Consts
    {
        // Unit conversion values
        public const double MetersInFeet = 0.3048;
        /// <summary>
        /// FeetsInMeter, 3.28084, is the reciprocal of MetersInFeet rounded to six significant
        /// digits.
        /// </summary>
        public const double InchesInMeter = 39.37;
        public const double FeetsInMeter = 3.28084;
    }
}
