/*
 * Air and SeaWater are fixed fluids that are all brine: brine fraction 1 and oil fraction 0. Their
 * brine factors set only A = 1, so FluidVolumeRatio returns 1 at any temperature and pressure. As
 * a result, PVT Calculator.CalculateDensity returns BrineDensity unchanged at every depth: 1.28
 * for Air and 1025 for SeaWater. That is the same value as MudWeigth, which Execute uses when HTHP
 * is off.
 */
using System;

namespace CalcLibrary.PVT
{
    public class Air : IMudData
    {
        private double temperature;
        /// <summary>
        /// Only the reference temperature varies per instance; the reference pressure stays 1.
        /// </summary>
        public Air(double aTemperature)
        {
            temperature = aTemperature;
        }
        #region IMudData Members

        public double BrineDensity
        {
            get { return 1.28; }
        }

        public IFactors BrineFactors
        {
            get { return new Factors() { A = 1 }; }
        }

        public double BrineVolumeFraction
        {
            get { return 1; }
        }

        public double MudWeigth
        {
            get { return this.BrineDensity; }
        }

        /// <summary>
        /// With oil fraction 0 and solids fraction 100 − 100 − 0 = 0, CalculateDensity takes
        /// neither the oil nor the solids branch, so it never reads the oil and solids properties
        /// here.
        /// </summary>
        public double OilDensity
        {
            get { throw new NotImplementedException(); }
        }

        public IFactors OilFactors
        {
            get { throw new NotImplementedException(); }
        }

        public double OilVolumeFraction
        {
            get { return 0; }
        }

        public double Pressure
        {
            get { return 1; }
        }

        public double PressureCompressibility
        {
            get { throw new NotImplementedException(); }
        }

        public double SolidsInitialDensity
        {
            get { throw new NotImplementedException(); }
        }

        public double Temperature
        {
            get { return temperature; }
        }

        public double ThermalExpansion
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
    /// <summary>
    /// Has the same single-brine shape as Air, with a fixed reference temperature of 25.
    /// </summary>
    public class SeaWater : IMudData
    {

        #region IMudData Members

        public double BrineDensity
        {
            get { return 1025; }
        }

        public IFactors BrineFactors
        {
            get { return new Factors() {A = 1}; }
        }

        public double BrineVolumeFraction
        {
            get { return 1; }
        }

        public double MudWeigth
        {
            get { return 1025; }
        }

        public double OilDensity
        {
            get { throw new NotImplementedException(); }
        }

        public IFactors OilFactors
        {
            get { throw new NotImplementedException(); }
        }

        public double OilVolumeFraction
        {
            get { return 0; }
        }

        public double Pressure
        {
            get { return 1; }
        }

        public double PressureCompressibility
        {
            get { throw new NotImplementedException(); }
        }

        public double SolidsInitialDensity
        {
            get { throw new NotImplementedException(); }
        }

        public double Temperature
        {
            get { return 25; }
        }

        public double ThermalExpansion
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
}
