/*
 * Fits yield stress, n and ln k to viscometer readings, and from them computes pressure-loss
 * gradient, Reynolds number, flow regime and critical velocity. PressureLoss and
 * GetCriticalVelocity store geometry, fluid parameters and flow state in instance fields.
 * Clark.Secant then finds roots of the WallShearStress and FrictionFactor residuals, which take
 * one argument and read everything else from those fields. So each field must be set before its
 * residual is solved, and calls on one instance share this state.
 */
using System;
using CalcLibrary.HoleCleaning.Clark;

namespace CalcLibrary.Hydraulic
{
    /// <summary>
    /// Класс метода Hershel-Bulkley
    /// </summary>
    public class  HershelBulkley : CustomMethod
    {
        /// <summary>
        /// Оценочные параметры для метода Hershel-Bulkley
        /// </summary>
        public struct Factors : CalcLibrary.Hydraulic.INKt0Factors, INKFactors
        {
            /// <summary>
            /// Yield stress in the fit's own units. Through INKt0Factors it is returned converted
            /// to kPa.
            /// </summary>
            public double t0 { get; internal set; }

            #region INKt0Factors Members

            public double n { get; internal set; }

            double INKt0Factors.t0
            {
                get { return Converter.Pressure.lbp100ft2_to_kPa(this.t0); }
            }

            #endregion

            #region RotProFactors Members

            /// <summary>
            /// Natural log of the consistency factor, as produced by the log-log fit. k returns its
            /// exponential.
            /// </summary>
            public double lnk { get; internal set; }

            public double k
            {
                get { return Math.Exp(this.lnk); }
            }

            #endregion
            
        }

        /// <summary>
        /// Fields below are working state for the residual functions: yield stress, consistency,
        /// flow index, hydraulic diameter, effective flow index, Reynolds number and velocity, set
        /// by PressureLoss or GetCriticalVelocity.
        /// </summary>
        private double ty;
        private double K;
        private double m;
        private double D;
        private double N;
        private double Re;
        private double v;

        #region IHydraulicMethod members

        /// <summary>
        /// Фабричный метод возвращающий оценочные параметры для расчетов по методу HB
        /// </summary>
        public override object GetRHFactors(IRPMData aFannData)
        {
            var rRate = GetShearRate();
            var shearStress = GetShearStress(aFannData);
            // The geometric mean of the 600 and 3 RPM shear rates. The stress at that rate is
            // estimated by linear interpolation between the 6 and 100 RPM points.
            var hedstrom = Math.Sqrt(rRate.R600 * rRate.R3);
            var T0 = (shearStress.R6 + (shearStress.R100 - shearStress.R6) / (rRate.R100 - rRate.R6) * (hedstrom - rRate.R6));
            // Yield stress chosen so that the 3 RPM point, the interpolated point and the 600 RPM
            // point fit a single yield-stress power law: t0 = (T² − τ600·τ3) / (2T − τ600 − τ3).
            var t0 = (T0 * T0 - shearStress.R600 * shearStress.R3) / (2 * T0 - shearStress.R600 - shearStress.R3);
            
            // Converts rRate to logarithms in place, so the plain rates must all be read above
            // this line.
            RPMData.Ln(rRate);

            RPMData tmp = new RPMData();
            // Copies into tmp so that subtracting t0 and taking logs leaves shearStress unchanged.
            RPMData.Write(shearStress, tmp);
            RPMData.Plus(tmp, -t0);
            RPMData.Ln(tmp);

            double n = 0;
            double k = 0;
            // The line runs through the 300 and 600 RPM points of ln(stress − t0) against
            // ln(rate). Its two outputs are stored as n and lnk.
            LSR.Line(new double[] { rRate.R300, rRate.R600 }, new double[] { tmp.R300, tmp.R600 }, out n, out k);
            
            return new Factors() { n = n, lnk = k, t0 = t0 };
        }

        /// <summary>
        /// Метод возвращает значение на вискозиметре при заданной скорости вращения ротора
        /// </summary>
        /// <param name="aRHFactors">Коэффициенты для расчета реологии (object из метода GetRHFactors)</param>
        /// <param name="aRPM">Скорость вращения ротора (об/мин)</param>
        /// <returns>Показание вискозиметра</returns>
        public override double GetCalcRheology(object aRHFactors, double aRPM)
        {
            double a = Math.Log(GetShearRate(aRPM));
            a = ((Factors)aRHFactors).n * a + ((Factors)aRHFactors).lnk;
            // Computes k·rate^n + t0 and divides it by ShearStressFactor to turn stress back into
            // a dial reading.
            return (Math.Exp(a) + ((Factors)aRHFactors).t0) / CustomMethod.ShearStressFactor;
        }

        /// <summary>
        /// Метод возвращает эффективную вязкость бурового раствора
        /// </summary>
        /// <param name="aRHFactors">Коэффициенты для расчета реологии</param>
        /// <param name="aRPM">Об/мин прибора FANN</param>
        /// <returns>Эффективную вязкость, сПз</returns>
        public override double GetViscosity(object aRHFactors, double aRPM)
        {
            // Model stress at the rotor's shear rate, divided by that rate and scaled by 478.86.
            return (Math.Exp(((Factors)aRHFactors).n * Math.Log(GetShearRate(aRPM)) + ((Factors)aRHFactors).lnk) + ((Factors)aRHFactors).t0) / GetShearRate(aRPM) * 478.86;
        }

        private static double GetReinoldsNumber(double aMudWeight, double aVelocity, double aOD, double aID, double an, double ak, double at0)
        {
            var clear = aOD / 12.0 - aID / 12.0;
            // aID == 0 selects the pipe constants; any other value selects the annulus constants.
            var RGP = aID == 0 ? (6 * an + 2) / an : (8 * an + 4) / an;
            var RZF = aID == 0 ? 3 * an + 1 : 4 * an + 2;
            var clearence = aOD - aID;
            var r0 = aOD / 24.0 - aID / 24.0;
            var t2 = Math.Pow(aOD / 24.0, 2) - Math.Pow(aID / 24.0, 2);

            var flow = CalcLibrary.Converter.FlowRate.M3PM_To_GPM(CalcLibrary.AnnularSection.FlowRate(CalcLibrary.Converter.Length.in_To_mm(aOD), CalcLibrary.Converter.Length.in_To_mm(aID), CalcLibrary.Converter.Speed.ftps_to_mpm(aVelocity)));
            double r2 = 0;
            if (aID == 0)
                r2 = 1 - (1 / (2 * an + 1)) * (at0 / (at0 + ak * Math.Pow(((3 * an + 1) * flow * 0.002228 / (an * Math.PI * Math.Pow(clearence / 24, 3))), an)));
           else
                r2 = 1 - (1 / (an + 1)) * (at0 / (at0 + ak * Math.Pow((2 * (2 * an + 1) / (an * r0)) * (flow * 0.002228 / (Math.PI * (t2))), an)));
            return RGP * (aMudWeight * 7.48 * Math.Pow(aVelocity, 2 - an) * Math.Pow(clear / 2, an) / (at0 * Math.Pow(clear / (2 * aVelocity), an) + ak * Math.Pow(RZF / (an * r2), an)));
        }

        /// <summary>
        /// Невязка уравнения для напряжения сдвига на стенке при текущих параметрах течения
        /// </summary>
        private double WallShearStress(double tw)
        {
            // For tw below ty the base is negative and Math.Pow gives NaN, so the root must be
            // sought from ty upward.
            var yieldPart = Math.Pow(tw - this.ty, (1 + this.m) / this.m);
            var consistencyPart = Math.Pow(this.K, 1 / this.m) * Math.Pow(tw, 3);
            var flowFactor = 4 * this.m / (3 * this.m + 1);
            var linearPart = Math.Pow(tw, 2) + 2 * this.m / (1 + 2 * this.m) * this.ty * tw;
            var squarePart = 2 * this.m * this.m / (1 + this.m) / (1 + 2 * this.m) * this.ty * this.ty;
            // The residual is 8v/D minus the flow term. At tw = ty it equals 8v/D, which is
            // positive for v > 0. It turns negative as tw grows, and its root is the wall shear
            // stress.
            return 8 * this.v / this.D - yieldPart / consistencyPart * flowFactor * (linearPart + squarePart);
        }

        /// <summary>
        /// Невязка уравнения для коэффициента трения при турбулентном течении
        /// </summary>
        private double FrictionFactor(double f)
        {
            // Residual of the turbulent friction-factor equation in f, using the effective flow
            // index N and the Reynolds number Re from the fields.
            return 1 / Math.Pow(f, 0.5) - 4 / Math.Pow(this.N, 0.75) * Math.Log10(this.Re * Math.Pow(f, (2 - this.N) / 2)) - 0.4 / Math.Pow(this.N, 1.2);
        }
        #endregion
        #region Hydraulic members
        public override PLData PressureLoss(double aOD, double aID, double aMudWeight, IRPMData aRheology, double aVelocity, bool aFull = true)
        {
            var res = base.PressureLoss(aOD, aID, aMudWeight, aRheology, aVelocity, true);
            // For a near-zero diameter the base result is returned unchanged.
            if (aOD < 0.001)
                return res;
            // Diameters are divided by 1000, and velocity by 60 on the next line. An annulus uses
            // Clark's hydraulic diameter, a pipe uses aOD directly.
            this.D = (aID != 0) ? Clark.HydraulicDiameter(aOD, aID, 0, 0) / 1000 : aOD / 1000;
            this.v = aVelocity / 60;
            if (this.v > 0)
            {
                res.FlowType = FlowType.Laminar;
            }
            else
                return res;
            // GetRHFactors is virtual, so a subclass's own fit is used here. t0 goes through the
            // interface, which converts it to kPa, and both t0 and k are multiplied by 1000.
            var factors = GetRHFactors(aRheology) as INKt0Factors;
            this.ty = factors.t0 * 1000;
            this.K = Converter.Pressure.lbp100ft2_to_kPa(factors.k) * 1000;
            this.m = factors.n;
            double x = 10;
            // Doubles x from 10 until it exceeds ty and the residual is no longer positive. This
            // gives Secant a bracket [ty, x] where the sign changes.
            while (x <= this.ty || WallShearStress(x) > 0)
            {
                x *= 2;
            }
            var tw = Clark.Secant(this.WallShearStress, this.ty, x, 0.01);
            this.Re = 8 * aMudWeight * Math.Pow(v, 2) / tw;
            double beta = ((1 - 2 * this.m) * tw + 3 * this.m * ty) / (this.m * (tw - ty));
            double gamma = 1 + this.m;
            double gamma1 = (1 + 2 * m) * Math.Pow(tw, 2);
            double alpha = 2 * this.m * gamma * (gamma1 + this.m * ty * tw);
            alpha /= this.m * gamma * gamma1 + 2 * Math.Pow(this.m, 2) * gamma * tw * ty + 2 * Math.Pow(this.m, 3) * Math.Pow(this.ty, 2);
            this.N = 1 / (beta + alpha);
            // Transition bounds depend on N. For N = 1 they are 2100 and 3000; for N = 0.5 they
            // are 2675 and 3575.
            double re1 = 3250 - 1150 * this.N;
            double re2 = 4150 - 1150 * this.N;
            // Laminar pressure gradient from the wall stress. It is kept unless Re exceeds re1.
            double PL = 4 * tw / this.D;
            if (this.Re > re1)
            {
                // Needs N and Re already set, because FrictionFactor reads both.
                var f = Clark.Secant(this.FrictionFactor, 0.00001, 10, 0.00001);
                var wFrPG = f * aMudWeight * Math.Pow(v, 2) / 2;
                var PLT = 4 * wFrPG / this.D;
                if (this.Re < re2)
                {
                    // Blends the laminar and turbulent gradients linearly with Re. Midway between
                    // re1 and re2, each counts half.
                    PL = ((Re - re1) * PLT + (re2 - Re) * PL) / (re2 - re1);
                    res.FlowType = FlowType.Mixed;
                }
                else
                {
                    PL = PLT;
                    res.FlowType = FlowType.Turbulent;
                }
            }
            // Divided by 1000. Critical velocity is computed last because GetCriticalVelocity
            // overwrites v, D, Re and N.
            res.PLGradient = PL / 1000;
            res.ReinoldsNumber = Re;
            if (aFull == true)
                res.CriticalVelocity = GetCriticalVelocity(aOD, aID, aMudWeight, aRheology) * 60;
            return res;
        }

        #endregion
        /// <summary>
        /// Human readable name of hydraulic method
        /// </summary>
        public override string Name
        {
            get { return "Hershel Bulkley"; }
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
            // Sets D, ty, K and m itself, since the closure's WallShearStress solves depend on
            // them.
            this.D = (aID != 0) ? Clark.HydraulicDiameter(aOD, aID, 0, 0) / 1000 : aOD / 1000;
            double x = 0.01;
            var factors = GetRHFactors(aRheology) as INKt0Factors;
            this.ty = factors.t0 * 1000;
            this.K = Converter.Pressure.lbp100ft2_to_kPa(factors.k) * 1000;
            this.m = factors.n;
            // For a trial velocity this solves for the wall stress and returns Re − re1, which is
            // zero where transitional flow begins. It overwrites v, Re and N on every call.
            Func<double,double> REsol = av => {
                v= av;
                double vtw = 0; 
                try {
                    vtw = Clark.Secant(this.WallShearStress, this.ty, 10000, 0.001);
                } catch (ArgumentException) {
                    // Secant failures are re-raised with the critical-velocity message.
                    throw new ApplicationException(CalcLibrary.Properties.Resources.CanNotCalculateCriticalVelocity);
                }
                this.Re = 8 * aMudWeight * Math.Pow(v, 2) / vtw;
                double beta = ((1 - 2 * this.m) * vtw + 3 * this.m * ty) / (this.m * (vtw - ty));
                double gamma = 1 + this.m;
                double gamma1 = (1 + 2 * m) * Math.Pow(vtw, 2);
                double alpha = 2 * this.m * gamma * (gamma1 + this.m * ty * vtw);
                alpha /= this.m * gamma * gamma1 + 2 * Math.Pow(this.m, 2) * gamma * vtw * ty + 2 * Math.Pow(this.m, 3) * Math.Pow(this.ty, 2);
                this.N = 1 / (beta + alpha);
                double re1 = 3250 - 1150 * this.N;
                return Re - re1;
            };
            // Doubles x from 0.01 while Re is below re1, then solves between x/2 and x. If 0.01
            // already reaches re1, the bracket is [0.005, 0.01].
            while (REsol(x) < 0) {
                x *= 2;
            }
            return Clark.Secant(REsol, x / 2, x, 0.01);
        }
    }
}
