/*
 * Estimates a static cuttings-bed height in an inclined annulus from public input fields and a set
 * of geometric and empirical helpers. A caller sets the fields, calls iterations, and then reads
 * the result properties, which expose private fields written during that call. iterations solves
 * the Chien correlation for settling velocity with a bracketing secant search and derives
 * power-law values and Reynolds numbers from the 3 and 6 rpm readings. It then feeds annular
 * velocity, apparent viscosity and cuttings load into the CalcHc polynomial.
 */
using System;

namespace CalcLibrary.HoleCleaning
{
    public class CalcCh
    {
        public double Angle
        {
            // Inclination is stored in radians and exposed in degrees, so setting 90 stores pi/2,
            // and the default pi/10 reads as 18.
            get { return incl * 180.0 / pi; }
            set { incl = (value * pi / 180.0); }
        }

        public double StaticBedHeight {
            get
            {
                return ysbf;
            }
        }

        public double MovingBedHeight
        {
            get
            {
                return ymbf;
            }
        }

        public double CuttingsConcentration
        {
            get
            {
                return csdf * 100.0;
            }
        }


        #region Constant Variables
        /// <summary>
        /// Calculation inputs with defaults; callers overwrite the ones they need before calling
        /// iterations.
        /// </summary>
        public double mudWeight = 1.10;
        public double sphericity = 0.75;
        public double R6 = 0.01;       ///< read of 6 rpm of fann viscometer in Pa
        public double R3 = 0.0072;     ///< read of 3 rpm of fann viscometer in Pa
        public double cuttingsSize = 0.003; ///< cutting size in m
        public double cuttingsDensity = 2.5;  ///'cutting density in SG
        public double Dh = 0.2540;         ///< hole diamater in m
        public double Dp = 0.2159;          ///< pipe diameter in m
        public double Qin = 0.015;         ///<flow rate in m^3/s
        public double ROP = 0.005;          ///<rate of penetration m/s
        public double bitSize = 0.2540;    ///<bit size in m
        public const double pi = Math.PI;
        private double incl = (pi / 10.0);      ///<well inclination in rad
        public double rpm = 120;         ///<drill string speed in rpm
        public double eccentricity = 1;
        /// <summary>
        /// Sentinel returned by Secant and CalcUmb, and written to alpha by the area helpers when
        /// no value can be computed.
        /// </summary>
        public const double _NULL_ = -9999.9999;
        public double rm_POWER_LAW;
        public double rm_BINGHAM;
        /// <summary>
        /// Selects the model in ChienCorrelation: 0 uses EF_PowerLaw and anything else uses
        /// EF_Bingham. This class never assigns it, so it stays 0.
        /// </summary>
        private int RModel;
        private double KK;
        private double nn;
        private double ShRt;
        private double AV;
        private double Re_f;
        private double Re_p;
        private double Vp;	///< settling velocity
        private double Vh;
        private int iters;
        private double err;	///< error in the calculation
        private double errc;
        private double frac;
        private double ysbf;	///< static bed height m.
        private double ymbf;
        private double ysdf;	///< saltation bed heigth m
        private double umbf;	///< saltation fluid velocity m/s
        private double usdf;
        private double csbf;	///< concentration of solid (shale) in the static bed
        private double cmbf;	///< moving bed concentration
        private double csdf;	///< concentration of solids in suspension
        private double ep;
        private double cd;	///< drag coefficient
        private double cl;	///< lift coef for sediment velocity calculation

        /// <summary>
        /// Area of a circle of diameter d filled to height h from the bottom, with x the chord's
        /// central angle. For example, h = d/2 gives x = pi and area pi·d²/8. Above half full, the
        /// area is the disk minus the empty segment of height d - h. alpha runs from pi when empty
        /// through pi/2 at half to 0 when full, and h ≤ 0 or h &gt; d clamp to empty or full.
        /// </summary>
        private double bt_sector(double d, double h, out double alpha)
        {
            if (h <= 0d)
            {
                alpha = 0;
                return 0;
            }
            double x;
            double area;
            if (h <= 0.5 * d)
            {
                x = (pi - 2.0 * Math.Asin(1.0 - 2.0 * h / d));
                area = (d * d / 8.0 * (x - Math.Sin(x)));
                alpha = (pi - 0.5 * x);
            }
            else if (h <= d)
            {
                double h1 = (d - h);
                x = (pi - 2.0 * Math.Asin(1.0 - 2.0 * h1 / d));
                area = ((pi * d * d / 4.0) - d * d / 8.0 * (x - Math.Sin(x)));
                alpha = ((0.5) * x);
            }
            else
            {
                area = (pi * d * d / 4.0);
                alpha = (0);
            }
            return area;
        }

        private double up_sector(double d, double h, out double alpha)
        {
            // Cap of height h measured down from the top, computed as the disk minus the bottom
            // segment of height d - h; h = d gives the full disk.
            return (pi * d * d / 4.0 - bt_sector(d, d - h, out alpha));
        }

        private double f(double x, double Dh, double Dp, double alpha, double alpha1, double Vp, double ep)
        {
            return Math.Exp(-0.5 * Vp * (Dh - Dp) / ep * (Math.Sin(x) - Math.Sin(pi - alpha - alpha1))) * Math.Cos(x) * Math.Cos(x);
        }

        /// <summary>
        /// Composite Simpson rule that starts with 8 intervals and doubles them each pass, with
        /// interior weights 4, 2, …, 4 from the alternating imp. Each pass re-evaluates every
        /// point. It stops once two successive estimates differ by at most eps or after 15 passes,
        /// and the first pass is compared with 0.
        /// </summary>
        private double Simpson(double a, double b, double eps, double Dh, double Dp, double alpha, double alpha1, double Vp, double ep)
        {
            int N = 8;
            double h = (b - a) / N;
            int imp;
            imp = 1;
            double sum;
            sum = (0);
            double I2;
            double x;
            double h1;
            double sum1;
            double f1;
            f1 = (f(a, Dh, Dp, alpha, alpha1, Vp, ep) + f(b, Dh, Dp, alpha, alpha1, Vp, ep));
            double t;
            int i = (0);
            do
            {
                i++;
                imp = 1;
                sum1 = (0);
                x = (a + h);
                for (int j = 1; j < N; j++)
                {
                    t = (imp + 3.0) * f(x, Dh, Dp, alpha, alpha1, Vp, ep);
                    imp = -imp;
                    x = x + h;
                    sum1 = sum1 + t;
                }
                x = 0.0;
                N = (2 * N);
                h1 = (b - a) / N;
                I2 = 1.0 / 3.0 * h * (f1 + sum1);
                t = Math.Abs(I2 - sum);
                sum = (I2);
                h = (h1);
            } while (t > eps && i < 15);
            return I2;
        }

        private double CalcAa(double dh, double dp)
        {
            return 0.25 * pi * (dh * dh - dp * dp);
        }

        private double CalcAp(double dp)
        {
            return 0.25 * pi * dp * dp;
        }

        private double CalcUa(double Qin, double dh, double dp)
        {
            return Qin / CalcAa(dh, dp);
        }

        /// <summary>
        /// Diameters and flow are rescaled by fixed factors before the empirical formula is
        /// applied; dh = dp makes the denominator zero.
        /// </summary>
        private double CalcShearRate(double Qin, double dh, double dp)
        {
            dh /= 0.0254;
            dp /= 0.0254;
            Qin /= 6.309016666667e-5;
            return 39.21 * Qin / ((dh) - (dp)) / ((dh) * (dh) - (dp) * (dp));
        }

        /// <summary>
        /// Area of the annulus within the top band of height ysd: the hole's top cap minus the
        /// pipe's top cap. _vdiv_ is the gap above the pipe, which is dh - dp at ecct = 1 and half
        /// that at 0; an eccentricity beyond ±1 counts as 0. The method returns -1 with alpha =
        /// _NULL_ when either diameter is at most 1e-6.
        /// </summary>
        public double _CalcAsdE(double dh, double dp, double ysd, double ecct, out double alpha)
        {
            double area;
            area = (-1.0);
            alpha = (_NULL_);
            if (Math.Abs(ecct) > 1.0) ecct = (0);
            double alpha1;
            double alpha2;
            double _vdiv_;
            _vdiv_ = (0.50 * (1.0 + ecct) * (dh - dp));
            if (dh <= 1e-006 || dp <= 1e-006) return area;
            double temp1 = up_sector(dh, ysd, out alpha1);
            if (_vdiv_ > ysd)
                alpha2 = (0);
            else
            {
                // The returned cap area overwrites the value written through out, so alpha2 holds
                // an area here.
                alpha2 = up_sector(dp, ysd - _vdiv_, out alpha2);
            }
            area = (temp1 - alpha2);
            alpha = (alpha1);
            return (area);
        }

        /// <summary>
        /// Bottom counterpart of _CalcAsdE, where the gap below the pipe is 0.5·(1 - ecct)·(dh -
        /// dp). Example: with dh = 0.254, dp = 0.2159 and ecct = 0 the gap is 0.01905, so a bed of
        /// height 0.01 is only the hole segment.
        /// </summary>
        public double _CalcAsbE(double dh, double dp, double ysb, double ecct, out double alpha)
        {
            double area;
            area = (-1.0);
            alpha = (_NULL_);
            if (Math.Abs(ecct) > 1.0) ecct = (0);
            double _vdiv_;
            _vdiv_ = (0.50 * (1.0 - ecct) * (dh - dp));
            if (dh <= 1e-006 || dp <= 1e-006) return area;
            double alpha1;
            double alpha2;
            double temp1 = bt_sector(dh, ysb, out alpha1);
            if (_vdiv_ > ysb)
                alpha2 = (0);
            else
            {
                alpha2 = bt_sector(dp, ysb - _vdiv_, out alpha2);
            }
            area = (temp1 - alpha2);
            alpha = (alpha1);
            return (area);
        }

        private double EF_Bingham(double aVelocity)
        {
            double sum = 0.1 * (R6 - R3);
            return (0.511) * (2.0 * R3 - R6) / (aVelocity) + sum;
        }

        /// <summary>
        /// The exponent is 3.322·log10(R6/R3); the defaults R6 = 0.01 and R3 = 0.0072 give about
        /// 0.474. CalcPowerLaw_K and CalcPowerLaw_n repeat these factors without the velocity term.
        /// </summary>
        private double EF_PowerLaw(double aVelocity)
        {
            double a = 3.322 * Math.Log10(((R6) / (R3)));
            return (0.511) * (R6) / Math.Pow(10.212, a) * Math.Pow((aVelocity) / (cuttingsSize), ((a) - 1.0));
        }

        private double CalcPowerLaw_K(double R6, double R3)
        {
            double a = 3.322 * Math.Log10(((R6) / (R3)));
            return (0.511) * (R6) / Math.Pow(10.212, a);
        }

        private double CalcPowerLaw_n(double R6, double R3)
        {
            return 3.322 * Math.Log10((R6) / (R3));
        }

        private double CalcAppVisc(double shear_rate, double Ka, double n)
        {
            return 47880.0 * Ka * Math.Pow(shear_rate, (n - 1.0)) / 1.0;
        }
        private double CalcFluidRe(double fd, double av, double Qin, double dh, double dp)
        {
            dh /= 0.0254;
            dp /= 0.0254;
            fd *= 8.34449662369699;
            Qin /= 6.309016666667e-5;
            return 378.79 * fd * Qin / (dh + dp) / av;
        }

        private double CalcParticleRe(double cd, double vp, double cuttingsSize, double KK, double nn)
        {
            cuttingsSize /= 0.0254;
            vp /= 0.3048;
            cd *= 8.34449662369699;
            return 0.16170000 * cd * Math.Pow(vp, 2 - (nn)) * Math.Pow(cuttingsSize, nn) / KK * Math.Pow(36.0, (1.0 - (nn)));
        }

        /// <summary>
        /// Residual whose zero Secant searches for, and which Chien returns as the settling
        /// velocity.
        /// </summary>
        private double ChienCorrelation(double aVelocity)
        {
            double Chien_EQ;
            //properties are given for cutting->sandstone, mud->caco3,
            //for others values of sphericuty needed the sphericty can be defined in options of main form!!!
            if (RModel == 0)
                Chien_EQ = Math.Pow(aVelocity, 2) + (4.458) * Math.Exp(5.03 * sphericity) * (EF_PowerLaw(aVelocity) / ((100) * cuttingsSize * mudWeight)) * aVelocity - 19.449 * Math.Exp(5.03 * sphericity) * 100.0 * cuttingsSize * (cuttingsDensity / mudWeight - 1.0);
            else
                Chien_EQ = Math.Pow(aVelocity, 2) + (4.458) * Math.Exp(5.03 * sphericity) * (EF_Bingham(aVelocity) / ((100) * cuttingsSize * mudWeight)) * aVelocity - 19.449 * Math.Exp(5.03 * sphericity) * 100.0 * cuttingsSize * (cuttingsDensity / mudWeight - 1.0);
            return Chien_EQ;
        }
        /// <summary>
        /// False-position search that needs ChienCorrelation to change sign between xa and xb, and
        /// otherwise returns _NULL_. Each step replaces the end whose sign matches the new point,
        /// which keeps the root bracketed. It stops when successive estimates differ by at most
        /// epsilon, when the bracket is narrower than epsilon, or after 1000 steps.
        /// </summary>
        private double Secant(double xa, double xb, double epsilon = 0.00001)
        {
            double xd;
            double xc = 0.0;
            if (ChienCorrelation(xa) * ChienCorrelation(xb) >= 0) return (_NULL_);
            int i = 0;
            do
            {
                xd = xc;
                xc = xb - ChienCorrelation(xb) * (xb - xa) / (ChienCorrelation(xb) - ChienCorrelation(xa));
                //если начальные значения верны, то
                if (ChienCorrelation(xc) * ChienCorrelation(xa) > 0) xa = xc; else xb = xc;
                i++;
            } while (Math.Abs(xc - xd) > epsilon && xb - xa > epsilon && i < 1000);
            return (xc);
        }

        private double Chien()
        {
            // x -cm/s
            double a = 0.001, x = 400, b;
            // Searches from 0.001 to 400 and divides the result by 100, so a failed bracket yields
            // _NULL_/100, which is about -100.
            b = 0.001;
            return Secant(a, x, b) / (100);
        }

        private double CalcCt(double rop, double ua, double dbit, double dp)
        {
            return rop / (rop + ua * (1.0 - dp / dbit * (dp / dbit)));
        }

        /// <summary>
        /// Ratio of the cut-rock volume rate, scaled by 0.8, to the total flow. Example: rop 0.005,
        /// dbit 0.254 and Qin 0.015 give w ≈ 2.03e-4 and a ratio of about 0.0133.
        /// </summary>
        private double _CalcCt(double rop, double Qin, double dbit)
        {
            double w = rop * pi / 4 * dbit * dbit * 0.8;
            return w / (Qin + w);
        }
        /// <summary>
        /// With the csd of 0.240 used by iterations, the factor exp(-5.9·csd) is about 0.24.
        /// </summary>
        private double CalcVh(double vp, double csd)
        {
            return vp * Math.Exp(-5.9 * csd);
        }

        private double CalcDiffusivity(double csd, double usd, double cuttingsSize, double Re_f)
        {
            double a = Math.Pow(csd / 0.12, 0.25);
            cuttingsSize /= 0.0254;
            usd /= 0.3048;
            return 0.014 * a * cuttingsSize * usd * Math.Pow(Re_f, 1.0 / 3.0) * 0.09290304;
        }

        private double CalcDragCoef(double cuttingsSize, double vp, double MudWeight, double cuttingsDensity)
        {
            cuttingsSize /= 0.0254;
            vp /= 0.3048;
            return 100.0 * cuttingsSize * 0.32185 * 4.0 / (3.0 * vp * vp) * (cuttingsDensity / MudWeight - 1.0);
        }

        /// <summary>
        /// Piecewise in particle Reynolds number: 36/Re below 1, a power fit from 1 to 1000 and
        /// 0.44 above; Re_p = 0 gives infinity.
        /// </summary>
        private double _CalcDragCoef(double Re_p)
        {
            double w;
            if (Re_p < 1) w = 36 / Re_p;
            else if (Re_p >= 1 && Re_p <= 1000)
                w = 2.25 / Math.Pow(Re_p, 0.31) + 0.36 * Math.Pow(Re_p, .06);
            else w = 0.440;
            return w;
        }
        private double CalcLiftCoef(double cuttingsSize, double ysb, double Re_p)
        {
            return 5.82 * Math.Pow(cuttingsSize / (ysb) / Re_p, .5);
        }

        private double CalcConcentration(double csb, double vh, double ep, double y)
        {
            return csb * Math.Exp(-vh / ep * (y));
        }
        private double _CalcConcentration(double csb, double vh, double ep, double Dh, double y)
        {
            return csb * Math.Exp(-vh / ep * (Dh - y));
        }

        private double CalcUmb(double incl, double ymb, double cmb, double cuttingsSize,
            double MudWeight, double cuttingsDensity, double cd, double cl)
        {
            double sum, umb;
            sum = (4.216235 * (cuttingsSize) * (cuttingsDensity - MudWeight) 
                * (cmb * (ymb) / (cuttingsSize) + (1.0 - cmb)));
            // sum goes negative when cuttingsDensity is below MudWeight and the bracketed factor
            // is positive, and then _NULL_ is returned.
            if (sum >= 0)
            {
                umb = (Math.Sqrt(sum) / (0.75 * Math.Sin(incl) + Math.Cos(incl)) * 0.3048);
            }
            else
                umb = _NULL_;
            return umb;
        }

        #endregion

        /// <summary>
        /// Empirical bed height as a percentage of dh, scaled by dh/100 and floored at 0. Example:
        /// ua = 0, rpm = 0, ecct = 0, fd = 1, c_rate = 6 and va = 0 leave 90.76, which is
        /// 0.9076·dh.
        /// </summary>
        public static double CalcHc(double dh, double ua, double rpm, double ecct, double fd, double c_rate, double va)
        {
            double tt = 90.76 - 61.91 * ua - 0.355 * rpm - 17.108 * ecct - 4.5 * ua * ua + 0.001 * rpm * rpm +
                5.89 * ecct * ecct + 0.16 * ua * rpm + 29.04 * ua * ecct - 0.095 * rpm * ecct +
                0.00034 * ua * rpm * ecct - 25.11 * (fd - 1.0)
                + 1.2*ua*(c_rate - 6.0) / 6.0 + 2.165 * Math.Pow(va, 1.0 / 3.0) - 3.39 * Math.Pow(va, 1.0 / 4.0);
            tt = tt * dh / 100.0;
            tt = Math.Max(0d, tt);
            return tt;
        }
        /// <summary>
        /// Runs once in a fixed order and returns 1. Vp is solved first because Vh, AV and Re_p
        /// need it, and AV in turn feeds Re_f and CalcHc.
        /// </summary>
        public int iterations(double err1, double err2, double step)
        {
            double Ap;		///pipe area, sq. m.
            double Aa;		///annular area, sq. m.
            double Ua;		///annular fluid velocity, m/s
            double Ct;		///cuttings transport efficiency
            double cmb;
            double csd;
            double cuttingsLoad;
            double hcEccentric;
            double hcConcentric;

            Aa = CalcAa(Dh, Dp);
            Ap = CalcAp(Dp);
            Ua = Qin / Aa;
            Vp = Chien();	//calculating settling velocity
            Ct = _CalcCt(ROP, Qin, bitSize);
            cuttingsLoad = ROP * pi * bitSize * bitSize / 4.0 * cuttingsDensity * 1000;       //rate of penetration cuttings
            cmb = 0.4805;
            csd = 0.5 * cmb;
            Vh = CalcVh(Vp, csd);
            KK = CalcPowerLaw_K(R6, R3);
            nn = CalcPowerLaw_n(R6, R3);
            ShRt = CalcShearRate(Qin, Dh, Dp);
            AV = EF_PowerLaw(Vp);
            Re_f = CalcFluidRe(mudWeight, AV, Qin, Dh, Dp);
            Re_p = CalcParticleRe(mudWeight, Vp, cuttingsSize, KK, nn);
            // Bed heights for the fully eccentric and concentric positions; ysbf uses the
            // configured eccentricity.
            hcEccentric = CalcHc(Dh, Ua, rpm, 1.0, mudWeight, cuttingsLoad, AV);
            hcConcentric = CalcHc(Dh, Ua, rpm, 0.0, mudWeight, cuttingsLoad, AV);
            ysbf = CalcHc(Dh, Ua, rpm, eccentricity, mudWeight, cuttingsLoad, AV);
            // cos(pi/2 - incl) equals sin(incl), so a vertical hole gives 0 and an Angle of 30
            // halves the height.
            ysbf = Math.Cos(pi / 2.0 - incl) * ysbf;
            return 1;
        }

    }
}
