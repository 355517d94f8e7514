using System;

namespace CalcLibrary.Hydraulic
{
    /// <summary>
    /// Method calculate pressure loss based on Bingham mathematic mode
    /// </summary>
    public class BinghamMethod : CustomMethod
    {
        /// <summary>
        /// Factors for Bingham method
        /// </summary>
        public struct Factors
        {
            /// <summary>
            /// Tao0 factor as in Binghams rule
            /// </summary>
            public double t0 { get; internal set; }
            /// <summary>
            /// Dependency between RPM and Shear stress/Shear rate
            /// </summary>
            public double a { get; internal set; }
        }

        /// <summary>
        /// Human readable name of hydraulic method
        /// </summary>
        public override string Name
        {
            get { return "Bingham"; }
        }
        /// <summary>
        /// Method return screen reading for rotor with given RPM. 
        /// </summary>
        /// <param name="aRHFactors">Coefficients to calculate rheology</param>
        /// <param name="aRPM">Reading RPM</param>
        /// <returns>Screen reading</returns>
        public override double GetCalcRheology(object aRHFactors, double aRPM)
        {
            double rate = GetShearRate(aRPM);
            var res = ((Factors)aRHFactors).a * rate + ((Factors)aRHFactors).t0;
            return res / ShearStressFactor;
        }

        /// <summary>
        /// Method return effective viscosity for rotor with given RPM. 
        /// </summary>
        /// <param name="aRHFactors">Coefficients to calculate rheology</param>
        /// <param name="aRPM">Reading RPM</param>
        /// <returns>Effective viscosity</returns>
        public override double GetViscosity(object aRHFactors, double aRPM)
        {
            double rate = GetShearRate(aRPM);
            return (((Factors)aRHFactors).a * rate + ((Factors)aRHFactors).t0) / rate * 478.86;
        }
        /// <summary>
        /// Method calculate and return coefficient to calculate rheology
        /// </summary>
        public override object GetRHFactors(IRPMData aFannData)
        {
            Factors res = new Factors();
            RPMData shearRate = GetShearRate();
            RPMData shearStress = GetShearStress(aFannData);
            
            res.t0 = (shearStress.R600 * shearRate.R300 - shearStress.R300 * shearRate.R600) / (shearRate.R300 - shearRate.R600);
            res.a = (shearStress.R300 - res.t0) / shearRate.R300;
            return res;
        }

        public override PLData PressureLoss(double aOD, double aID, double aMudWeight, IRPMData aRheology, double aVelocity, bool aFull = true)
        {
            var res = base.PressureLoss(aOD, aID, aMudWeight, aRheology, aVelocity, true);
            var pv = Calculator.Rheology.GetPV(aRheology);
            var yp = Converter.Pressure.kPa_tp_lbf100ft2(Calculator.Rheology.GetYP(aRheology));
            var clearence = Converter.Length.mm_To_in(aOD - aID);
            
            aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
            aVelocity = Converter.Speed.mpm_to_ftps(aVelocity);
            
            var denom = pv + BinghamMethod.GetREfact(aID) * yp * clearence / aVelocity;
            res.ReinoldsNumber = BinghamMethod.GetPEfact(aID) * clearence * aVelocity * aMudWeight / denom;
            res.CriticalVelocity = Converter.Speed.ftps_to_mpm((2100 * pv + Math.Sqrt(Math.Pow(2100 * pv, 2) + 4 * BinghamMethod.GetPEfact(aID) * clearence * aMudWeight * 2100 * BinghamMethod.GetREfact(aID) * yp * clearence)) / (2 * BinghamMethod.GetPEfact(aID) * clearence * aMudWeight));
            if (aVelocity > 0)
            {
                if (res.ReinoldsNumber <= 2100)
                {
                    res.FlowType  = FlowType.Laminar;
                }
                else
                {
                    res.FlowType = FlowType.Turbulent;
                }
                double A = res.ReinoldsNumber <= 2100 ? 16 / res.ReinoldsNumber : 0.0791 / Math.Pow(res.ReinoldsNumber, 0.25);
                res.PLGradient = Converter.PressureGradient.psiPft_To_kPaPm(A * Math.Pow(aVelocity, 2) * aMudWeight / (25.81 * clearence));
            }
            return res;
        }
        /// <summary>
        /// Function return constant betweeen Pv and Yp, depend on d/D ratio
        /// </summary>
        private static double GetREfact(double aID)
        {
            if (aID == 0)
                return 6.65;
            return 5.45;
        }
        /// <summary>
        /// Function return constant for Pv, depend on d/D ratio
        /// </summary>
        private static double GetPEfact(double aID)
        {
            if (aID == 0)
                return 928;
            return 757;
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
            var pv = Calculator.Rheology.GetPV(aRheology);
            var clearence = Converter.Length.mm_To_in(aOD - aID);
            var yp = Converter.Pressure.kPa_tp_lbf100ft2(Calculator.Rheology.GetYP(aRheology));
            aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
            return Converter.Speed.ftps_to_mpm((2100 * pv + Math.Sqrt(Math.Pow(2100 * pv, 2) + 4 * BinghamMethod.GetPEfact(aID) * clearence * aMudWeight * 2100 * BinghamMethod.GetREfact(aID) * yp * clearence)) / (2 * BinghamMethod.GetPEfact(aID) * clearence * aMudWeight));
        }
    }
}
