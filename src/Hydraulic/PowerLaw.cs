using System;

namespace CalcLibrary.Hydraulic
{
    /// <summary>
    /// Power Law class
    /// </summary>
    public class PowerLaw : CustomMethod
    {
        /// <summary>
        /// Оценочные параметры для метода Power Law
        /// </summary>
        public struct Factors : INKFactors
        {
            public double a { get; internal set; }
            public double b { get; internal set; }

            #region INKFactors Members

            public double n
            {
                get { return this.a; }
            }

            public double k
            {
                get { return Math.Exp(this.b) / ShearStressFactor; }
            }

            #endregion
        }

        /// <summary>
        /// Метод возвращает расчетные факторы для метода Power Law
        /// </summary>
        public override object GetRHFactors(IRPMData aFannData)
        {
            return GetNK(aFannData);
        }
        /// <summary>
        /// Метод расчета факторов n и K для Power Law
        /// </summary>
        public static Factors GetNK(IRPMData aFannData)
        {
            Factors ret = new Factors();
            var shearRate = GetShearRate();
            var shearStress = GetShearStress(aFannData);
            RPMData.Ln(shearRate);
            RPMData.Ln(shearStress);
            ret.b = (shearStress.R600 * shearRate.R300 - shearStress.R300 * shearRate.R600) / (shearRate.R300 - shearRate.R600);
            ret.a = (shearStress.R300 - ret.b) / shearRate.R300;
            return ret;
        }
        /// <summary>
        /// Метод возвращает показания вискозиметра при заданной скорости вращения ротора
        /// </summary>
        /// <param name="aRHFactors">Оценочные параметры для метода Power Law. RPMFactors создается методом Power LAw.GetRHFactors</param>
        /// <param name="aRPM">Об/мин ротора вискозиметра FANN при дублируемом опыте</param>
        /// <returns>Прогнозируемое показание вискозиметра FANN</returns>
        public override double GetCalcRheology(object aRHFactors, double aRPM)
        {
            double rate = Math.Log(GetShearRate(aRPM));
            rate = ((Factors)aRHFactors).a * rate + ((Factors)aRHFactors).b;
            return Math.Exp(rate) / ShearStressFactor;
        }

        /// <summary>
        /// Функция для определения эффективной вязкости бурового раствора, использует прямой способ расчета. Используется внутри гидравлики
        /// </summary>
        /// <param name="aRHFactors">Оценочный объект Power Law</param>
        /// <param name="aRPM">Скорость вращения ротора, об/мин</param>
        public override double GetViscosity(object aRHFactors, double aRPM)
        {
            double rate = Math.Log(GetShearRate(aRPM));
            rate = ((Factors)aRHFactors).a * rate + ((Factors)aRHFactors).b;
            return Math.Exp(rate) / GetShearRate(aRPM) * 478.86;
        }

        public override PLData PressureLoss(double aOD, double aID, double aMudWeight, IRPMData aRheology, double aVelocity, bool aFull = true)
        {
            var res = base.PressureLoss(aOD, aID, aMudWeight, aRheology, aVelocity, true);
            var n = 3.32 * Math.Log10(aRheology.R600 / aRheology.R300);
            var K = 510 * aRheology.R300 / Math.Pow(511, n);
            var clearence = Converter.Length.mm_To_in(aOD - aID);
            aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
            aVelocity = Converter.Speed.mpm_to_ftps(aVelocity);
            res.ReinoldsNumber = PowerLaw.GetPEfact(aID) * aMudWeight * Math.Pow(aVelocity, 2 - n) * Math.Pow(PowerLaw.GetREfact(aID) * clearence / (((aID == 0) ? 3 : 2) + (1 / n)), n) / K;
            if (aVelocity > 0)
            {
                if (res.ReinoldsNumber <= 2100)
                {
                    res.FlowType = FlowType.Laminar;
                }
                else
                {
                    res.FlowType = FlowType.Turbulent;
                }
            }
            res.CriticalVelocity = Converter.Speed.ftps_to_mpm(Math.Exp((-Math.Log(2100 * K / (PowerLaw.GetPEfact(aID) * aMudWeight)) + Math.Log(PowerLaw.GetREfact(aID) * clearence * n / (((aID == 0) ? 3 : 2) * n + 1)) * n) / (n - 2)));
            if (aVelocity > 0)
            {
                if (res.ReinoldsNumber <= 2100)
                {
                    res.PLGradient = K * Math.Pow(aVelocity, n) * Math.Pow((((aID == 0) ? 3 : 2) + (1 / n)) / PowerLaw.GetREfact(aID), n) / (144000 * Math.Pow(clearence, 1 + n));
                }
                else
                {
                    var E = (Math.Log10(n) + 3.93) / 50;
                    var F = (1.75 - Math.Log10(n)) / 7;
                    var DF = E / Math.Pow(res.ReinoldsNumber, F);
                    if (aID == 0)
                        res.PLGradient = DF * Math.Pow(aVelocity, 2) * aMudWeight / (25.81 * clearence);
                    else
                        res.PLGradient = DF * Math.Pow(aVelocity, 2) * aMudWeight / (21.1 * clearence);
                }
            }
            res.PLGradient = Converter.PressureGradient.psiPft_To_kPaPm(res.PLGradient);
            return res;
        }
        /// <summary>
        /// Returns constant to calculate critical velocity, depend on d/D ratio
        /// </summary>
        private static double GetPEfact(double aID)
        {
            if (aID == 0)
                return 89100;
            return 109000;
        }
        /// <summary>
        /// Returns constant to calculate critical velocity, depend on d/D ratio
        /// </summary>
        private static double GetREfact(double aID)
        {
            if (aID == 0)
                return 0.0416;
            return 0.0208;
        }



        /// <summary>
        /// Human readable name of hydraulic method
        /// </summary>
        public override string Name
        {
            get { return "Power Law"; }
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
            var n = 3.32 * Math.Log10(aRheology.R600 / aRheology.R300);
            var K = 510 * aRheology.R300 / Math.Pow(511, n);
            var clearence = Converter.Length.mm_To_in(aOD - aID);
            aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
            return Converter.Speed.ftps_to_mpm(Math.Exp((-Math.Log(2100 * K / (PowerLaw.GetPEfact(aID) * aMudWeight)) + Math.Log(PowerLaw.GetREfact(aID) * clearence * n / (((aID == 0) ? 3 : 2) * n + 1)) * n) / (n - 2)));
        }
    }
}
