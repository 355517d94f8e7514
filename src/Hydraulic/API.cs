using System;

namespace CalcLibrary.Hydraulic
{
    /// <summary>
    /// API method implementation
    /// </summary>
    public class API : CustomMethod
    {
        /// <summary>
        /// Factors for API method
        /// </summary>
        public struct Factors : INKt0Factors, INKFactors
        {
            /// <summary>
            /// Yield point (it calculates from second rotor)
            /// </summary>
            public double t0 { get; internal set; }

            /// <summary>
            /// Logarithmic PV as in API method
            /// </summary>
            public double n { get; internal set; }
            /// <summary>
            /// Logarithmic YP as in API method
            /// </summary>
            public double k { get; internal set; }

            #region INKt0Factors Members

            double INKt0Factors.t0
            {
                get { return Converter.Pressure.lbp100ft2_to_kPa(this.t0 * ShearStressFactor); }
            }

            #endregion
        }

        public API()
            : base()
        {
        }
        /// <summary>
        /// Method return screen reading for rotor with given RPM. 
        /// </summary>
        /// <param name="aRHFactors">Coefficients to calculate rheology (as in API method)</param>
        /// <param name="aRPM">Reading RPM</param>
        public override double GetCalcRheology(object aRHFactors, double aRPM)
        {
            var fact = (Factors)aRHFactors;
            return fact.k * Math.Pow(GetShearRate(aRPM), fact.n) + fact.t0;
        }

        /// <summary>
        /// Method return effective viscosity for rotor with given RPM. 
        /// </summary>
        /// <param name="aRHFactors">Coefficients to calculate rheology (as in API method)</param>
        /// <param name="aRPM">Reading RPM</param>
        public override double GetViscosity(object aRHFactors, double aRPM)
        {
            return this.GetCalcRheology(aRHFactors, aRPM) * CustomMethod.ShearStressFactor / aRPM / CustomMethod.ShearRateFactor * 478.86;
        }
        /// <summary>
        /// Method calculate and return coefficient to calculate rheology
        /// </summary>
        public override object GetRHFactors(IRPMData aFannData)
        {
            Factors res = new Factors();
            res.t0 = 2 * aFannData.R3 - aFannData.R6;
            res.n = 3.32 * Math.Log10((aFannData.R600 - res.t0) / (aFannData.R300 - res.t0));
            res.k = (aFannData.R300 - res.t0) / Math.Pow(511, res.n);
            return res;
        }

        /// <summary>
        /// Human readable name of hydraulic method
        /// </summary>
        public override string Name
        {
            get { return "API"; }
        }

        /// <summary>
        /// Returns logarithmic PV for annular space
        /// </summary>
        /// <param name="aRheology">Drilling fluid rheology</param>
        /// <returns>PV</returns>
        public static double GetNa(IRPMData aRheology)
        {
            return 0.657 * Math.Log10(aRheology.R100 / aRheology.R3);
        }
        /// <summary>
        /// Returns logarithmic YP for annular space
        /// </summary>
        /// <param name="aRheology">Drilling fluid rheology</param>
        /// <returns>YP</returns>
        public static double GetKa(IRPMData aRheology)
        {
            return 5.11 * aRheology.R100 / Math.Pow(170.2, GetNa(aRheology));
        }
        /// <summary>
        /// Returns logarithmic PV for drill pipe space
        /// </summary>
        /// <param name="aRheology">Drilling fluid rheology</param>
        /// <returns>PV</returns>
        public static double GetNp(IRPMData aRheology)
        {
            return 3.32 * Math.Log10(aRheology.R600 / aRheology.R300);
        }
        /// <summary>
        /// Returns logarithmic YP for drill pipe space
        /// </summary>
        /// <param name="aRheology">Drilling fluid rheology</param>
        /// <returns>YP</returns>
        public static double GetKp(IRPMData aRheology)
        {
            return 5.11 * aRheology.R600 / Math.Pow(1022, GetNp(aRheology));
        }

        public override PLData PressureLoss(double aOD, double aID, double aMudWeight, IRPMData aRheology, double aVelocity, bool aFull = true)
        {
            var res = base.PressureLoss(aOD, aID, aMudWeight, aRheology, aVelocity, true);
            var n = aID == 0 ? API.GetNp(aRheology) : API.GetNa(aRheology);
            var K = aID == 0 ? API.GetKp(aRheology) : API.GetKa(aRheology);
            res.FlowIndex = n;
            var koef = API.GetKoef(aID);
            var clearence = Converter.Length.mm_To_in(aOD - aID);
            aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
            aVelocity = Converter.Speed.mpm_to_ftps(aVelocity);
            var d_pow = 100 * K * Math.Pow(API.GetREfact(aID) * aVelocity / clearence, n - 1) * Math.Pow((koef * n + 1) / ((koef + 1) * n), n);
            res.ReinoldsNumber = 928 * aVelocity * aMudWeight * clearence / d_pow;
            res.CriticalVelocity = Converter.Speed.ftps_to_mpm(Math.Exp((Math.Log(928 * Math.Pow(clearence, 2) * aMudWeight / (210000 * API.GetREfact(aID) * K)) - Math.Log((koef * n + 1) / ((koef + 1) * n)) * n) / (n - 2)) * clearence / API.GetREfact(aID));
            if (aVelocity > 0)
            {
                res.FlowType = res.ReinoldsNumber <= 2100 ? FlowType.Laminar : FlowType.Turbulent;
                double A = res.ReinoldsNumber <= 2100 ? (aID == 0 ? 16.0 : 24.0) / res.ReinoldsNumber : (Math.Log10(n) + 3.93) / 50 / (Math.Pow(res.ReinoldsNumber, (1.75 - Math.Log10(n)) / 7));
                res.PLGradient = Converter.PressureGradient.psiPft_To_kPaPm(A * Math.Pow(aVelocity, 2) * aMudWeight / (25.81 * clearence));
            }
            return res;
        }



        /// <summary>
        /// Function return constant depend on d/D ratio
        /// </summary>
        private static double GetKoef(double aID)
        {
            if (aID == 0)
                return 3;
            return 2;
        }
        /// <summary>
        /// Function return constant depend on d/D ratio
        /// </summary>
        private static double GetREfact(double aID)
        {
            if (aID == 0)
                return 96;
            return 144;
        }
        /// <summary>
        /// Function calculate critical velocity of mud circulation
        /// </summary>
        /// <param name="aOD">Measured in sections outer diameter, mm</param>
        /// <param name="aID">Measured in sections inner diameter, mm</param>
        /// <param name="aMudWeight">Mud weight, kg/m3</param>
        /// <param name="aRheology">Mud rheology</param>
        /// <returns>Critical flow rate, m/min</returns>
        protected override double GetCriticalVelocity(double aOD, double aID, double aMudWeight, IRPMData aRheology)
        {
            var n = aID == 0 ? API.GetNp(aRheology) : API.GetNa(aRheology);
            var K = aID == 0 ? API.GetKp(aRheology) : API.GetKa(aRheology);
            var koef = API.GetKoef(aID);
            var clearence = Converter.Length.mm_To_in(aOD - aID);
            aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
            return Converter.Speed.ftps_to_mpm(Math.Exp((Math.Log(928 * Math.Pow(clearence, 2) * aMudWeight / (210000 * API.GetREfact(aID) * K)) - Math.Log((koef * n + 1) / ((koef + 1) * n)) * n) / (n - 2)) * clearence / API.GetREfact(aID));
        }
    }
}
