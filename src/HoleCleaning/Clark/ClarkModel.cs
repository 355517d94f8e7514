/*
 * Estimates cuttings transport in a well annulus: bed height, total and suspended cuttings
 * concentration, minimum flow rate, settling and mixture velocities and transport ratio. Execute
 * copies its inputs into the public hole, mode, mud and cuttings fields and runs
 * CalcCuttingBedHeight. That method converts to inch and pound-per-gallon units and chains
 * CalcSlipVel, CalcMinFR, CalcHeight and CalcSuspCutVol. Execute then finds settling velocities by
 * bisecting instance residuals such as SVA and SVP, which read the shared fields, so the fields
 * must be set first. Static helpers give the flow area, wetted perimeter and hydraulic diameter
 * above a bed in an eccentric annulus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalcLibrary;
using CalcLibrary.Hydraulic;

namespace CalcLibrary.HoleCleaning.Clark
{
	public class Clark
		{
		private double PI = Math.PI;
		private double PI_div_4 = Math.PI / 4;
		private double AccGrav = 9.80665D;
		/// <summary>
		/// Only CalcRhParams uses this instance, to take the Herschel-Bulkley yield stress t0; the
		/// force-balance and settling methods create their own HershelBulkley objects.
		/// </summary>
		private HershelBulkley HB = new HershelBulkley();

		/// <summary>
		/// Same value as AccGrav; the static, force and settling methods use g, while CalcSlipVel
		/// and CalcROP use AccGrav.
		/// </summary>
		public static double g = 9.80665D;

		/// <summary>
		/// Regime tracked by CalcMinFR: it starts laminar, becomes turbulent after one pass above
		/// the critical Reynolds number, and becomes critical when the turbulent pass falls back to
		/// or below it.
		/// </summary>
		private enum FlowType
		{
			ftLaminar = 0,
			ftTurbulent = 1,
			ftCritical = 2
		}

		/// <summary>
		/// Finds a root of aFunction between xa and xb by bisection: each pass tests the midpoint
		/// and moves xa there when f(mid) has the sign of f(xa), otherwise moves xb, until the
		/// half-width is at most epsilon. An end that evaluates to exactly 0 is returned at once,
		/// and ends of equal sign throw ArgumentException. For 0..10 with epsilon 1e-5 it runs 20
		/// passes, since 10/2^20 ≈ 9.5e-6.
		/// </summary>
		public static double Secant(Func<double, double> aFunction, double xa, double xb, double epsilon = 1E-05D)
		{
			if (aFunction(xa) == 0d)
				return xa;
			if (aFunction(xb) == 0d)
				return xb;
			if (aFunction(xa) * aFunction(xb) >= 0d)
				throw new ArgumentException(CalcLibrary.Properties.Resources.ImpossibleToFindSolutionForGivenRange);

			double lDx;
			do
			{
				lDx = (xb - xa) / 2D;
				if (aFunction(xa + lDx) * aFunction(xa) > 0D)
				{
					var lXa = xa;
					xa += lDx;
					// Stops when dx is too small to change xa in double precision, so a tiny
					// epsilon cannot loop forever.
					if (xa == lXa)
						break;
					continue;
				}

				var lXb = xb;
				xb = xb - lDx;
				if (xb == lXb)
					break;
			}
			while (lDx > epsilon);
			return (xa + xb) / 2D;
		}

		/// <summary>
		/// Shared inputs read by the instance methods. Execute sets all four, and
		/// SettlingVelocityNoFlow sets all but mode. The other public instance methods read these
		/// fields without setting them.
		/// </summary>
		public Hole hole { get; set; }
		public OperationMode mode { get; set; }
		public Mud mud;
		public Cuttings cuttings;


		/// <summary>
		/// Lift coefficient 5.82·sqrt(s/Re). Here s is the shear rate at the cutting times half its
		/// size over velocity, and Re is the particle Reynolds number. Results below 0.09, and
		/// every non-positive velocity, give the floor 0.09.
		/// </summary>
		public double LiftCoeff(double aU)
		{
			var res = 0D;
			if (aU > 0D)
			{
				var lPRe = Clark.ParticalReinoldsNumber(cuttings.Size, aU, mud);
				var lV1 = Clark.ShearRate(aU, cuttings.Size, mud.n) * cuttings.Size / 2D / aU;
				res = 5.82D * Math.Pow(lV1 / lPRe, 0.5D);
			}
			if (res < 0.09D)
				res = 0.09D;
			return res;
		}

		/// <summary>
		/// Coefficient times ρu²/2 times the cross-section πd²/4, written as πd²/8·ρ·u².
		/// </summary>
		public double LiftForce(double aCS, double aU, double aMW)
		{
			return (LiftCoeff(aU) * this.PI * Math.Pow(aCS, 2D) / 8D) * aMW * Math.Pow(aU, 2D);
		}

		/// <summary>
		/// Drag correlation over the particle Reynolds number. NaN, infinite or near-zero Re gives
		/// 0, which SVA and SVP then turn into a settling velocity of 0. Example: Re = 1 gives
		/// 24·1.173 + 0.413/16301 ≈ 28.15.
		/// </summary>
		public static double DragCoeff(double aRe)
		{
			if ((!double.IsNaN(aRe)) && (!double.IsInfinity(aRe)))
			{
				if (Math.Abs(aRe) > double.Epsilon)
					return 24D / aRe * (1D + 0.173D * Math.Pow(aRe, 0.657D)) + 0.413D / (1D + 16300D* Math.Pow(aRe, -1.09D));
				return 0D;
			}
			return 0D;
		}

		public static double DragForce(double aCS, double aU, Mud aMud)
		{
			var lD1 = ParticalReinoldsNumber(aCS, aU, aMud);
			return DragCoeff(lD1) * Math.PI * Math.Pow(aCS, 2D) / 8D * aMud.Weight * Math.Pow(aU, 2D);
		}

		/// <summary>
		/// Shear rate around a cutting, 2u/d·(4.5/n − 3.5); it returns 0 when u or d is zero or n
		/// equals 3.5. Example: u = 0.1, d = 0.005, n = 0.5 gives 40·5.5 = 220.
		/// </summary>
		public static double ShearRate(double aU, double aCS, double n)
		{
			if ((Math.Abs(aU) > double.Epsilon) && (Math.Abs(aCS) > double.Epsilon) && (Math.Abs(n-3.5) > double.Epsilon))
				return 2D* aU / aCS * (4.5D / n - 3.5D);
			return 0D;
		}

		/// <summary>
		/// Herschel-Bulkley apparent viscosity τy/γ + K·γ^(n−1) at the ShearRate value; a zero, NaN
		/// or infinite shear rate gives 0. Example: τy = 5, K = 0.5, n = 0.5, γ = 220 gives 0.0227
		/// + 0.0337 ≈ 0.056.
		/// </summary>
		public static double ApparentViscosity(double aYP, double aU, double aCS, double aKh, double n)
		{
			var lSR = ShearRate(aU, aCS, n);
			if ((!double.IsNaN(lSR)) && (!double.IsInfinity(lSR)))
				if (Math.Abs(lSR) > double.Epsilon)
					return aYP / lSR + aKh * Math.Pow(lSR, n - 1D);
			return 0;
		}

		/// <summary>
		/// ρ·d·u over the apparent viscosity from the mud's own yp, k and n. A zero viscosity,
		/// which includes zero velocity, returns 0 instead of dividing.
		/// </summary>
		public static double ParticalReinoldsNumber(double aCS, double aU, Mud aMud)
		{
			var lApparentViscosity = ApparentViscosity(aMud.yp, aU, aCS, aMud.k,aMud.n);
			if (Math.Abs(lApparentViscosity) > double.Epsilon)
				return aMud.Weight * aCS * aU / lApparentViscosity;
			return 0;
		}

		/// <summary>
		/// The angle arrives in degrees and is converted to radians. The bracket is 0 at 0° and π/2
		/// at 90°, so the force runs from 0 up to π²d²τy/4.
		/// </summary>
		public double PlasticForce(double aCS, double aYP, double aRA)
		{
			aRA = aRA / 180 * Math.PI;
			return Math.PI * Math.Pow(aCS, 2D) * aYP / 2D * (aRA + (Math.PI / 2D - aRA) * (Math.Pow(Math.Sin(aRA), 2D)) - (Math.Sin(aRA) * Math.Cos(aRA)));
		}

		/// <summary>
		/// BuoyancyForce and GravityForce are g·ρ·πd³/6 for the mud and cutting densities; the
		/// force balances use their difference times the sine of the hole angle.
		/// </summary>
		public double BuoyancyForce(double aMW, double aCS)
		{
			return g * aMW * PI * Math.Pow(aCS, 3D) / 6D;
		}

		public double GravityForce(double aCD, double aCS)
		{
			return g * aCD * PI * Math.Pow(aCS, 3D) / 6D;
		}

		/// <summary>
		/// Pressure gradient times the sphere volume πd³/6.
		/// </summary>
		public static double PressureDropForce(double aPressureDrop, double aCuttingsSize)
		{
			return aPressureDrop * Math.PI * Math.Pow(aCuttingsSize, 3D) / 6D;
		}

		/// <summary>
		/// Net force on a bed cutting at velocity aU: lift minus yield-stress resistance plus the
		/// buoyant-weight component. LiftVelocity takes its root as the velocity at which these
		/// balance.
		/// </summary>
		private double LiftingMechanism(double aU)
		{
			var lCS = cuttings.Size;
			return LiftForce(lCS, aU, mud.Weight) - PlasticForce(lCS, mud.yp, cuttings.ReposeAngle) + (BuoyancyForce(mud.Weight, lCS) - GravityForce(cuttings.Density, lCS)) * Math.Sin(hole.Angle / 180 * Math.PI);
		}

		/// <summary>
		/// Bisects 0..10; Secant throws ArgumentException when the net force has the same sign at
		/// both ends.
		/// </summary>
		public double LiftVelocity()
		{
			return Clark.Secant(LiftingMechanism, 0, 10, 1E-05D);
		}


		/// <summary>
		/// Максимальная высота ложа шлама
		/// </summary>
		/// <returns>Максимальная высота ложа шлама (в метрах)</returns>
		private double GetMaxBedHeight()
		{
			return hole.OD - cuttings.Size;
		}

		private double Pow2(double val)
		{
			return Math.Pow(val, 2);
		}

		private double Pow(double val, double pow)
		{
			return Math.Pow(val, pow);
		}

		/// <summary>
		/// Area of a circle of diameter pD lying below a horizontal line at height pH from its
		/// bottom. The smaller segment has height h = min(pH, pD − pH) and area acos(x/R)·R² −
		/// x·sqrt(2Rh − h²). A line above the centre gives the full circle minus that segment.
		/// Example: pD = 2, pH = 0.5 gives 1.047 − 0.5·0.866 ≈ 0.614; pH ≥ pD gives the whole
		/// circle.
		/// </summary>
		private double CalcSquare(double pH, double pD)
		{
			var lResult = this.PI_div_4 * this.Pow2(pD);
			if (pD > pH)
			{
				var lR = pD * 0.5D;
				var lSq = this.Pow2(lR);
				if (lR == pH)
				{
					lResult = this.PI * lSq / 2.0;
				}
				else
				{
					var lH = lR > pH ? pH : pD - pH;
					var lX = lR - lH;
					lResult = Math.Acos(lX / lR) * lSq - lX * Math.Sqrt(2.0 * lR * lH - this.Pow2(lH));
					if (lR < pH)
						lResult = this.PI_div_4 * this.Pow2(pD) - lResult;
				}
			}
			return lResult;
		}

		/// <summary>
		/// Newton iteration on a2·h² + (a1 − a2)·h − a1·a3 = 0, starting from h ≈ 0.05. It stops
		/// when the step is within about 1e-4 or after 101 passes, and returns the root as a
		/// percentage. Example: a1 = 100, a2 = 50, a3 = 0.05 reduces to h² + h − 0.1 = 0, root
		/// 0.0916, returned as 9.16.
		/// </summary>
		private double CalcSuspCutVol(double a1, double a2, double a3)
		{
			var lDf = 1000D;
			var lRootH = 0.05000000074505806;
			for (int lIter = 0; lIter <= 100; lIter++)
			{
				if (Math.Abs(lDf) <= 9.999999747378752E-05D)
					break;
				var lF = this.Pow2(lRootH) * a2 + (a1 - a2) * lRootH - a1 * a3;
				var lFd1 = 2D * lRootH * a2 + a1 - a2;
				lDf = lF / lFd1;
				lRootH -= lDf;
			}
			return lRootH * 100D;
		}

		/// <summary>
		/// Power-law slip velocity of a cutting. A flow index below 0.3 is raised to 0.3 and K is
		/// scaled by 10^(n − 0.3), so n = 0.2 uses 0.794·K. The first pass uses one pair of
		/// constants N and K, and a Reynolds number from 5 to 200 accepts it. Otherwise the
		/// constants switch to the low-range or high-range pair, and the second velocity is
		/// returned whatever its Reynolds number.
		/// </summary>
		private double CalcSlipVel(double pCS, double pCD, double pN, double pK, double pMW)
		{
			//# Локальные параметры
			var lFn = pN;
			var lFk = pK;
			var lResult = 0D;
			var lF4 = false;
			if (pN < 0.3D)
			{
				lFn = 0.3D;
				lFk = this.Pow(10.0D, pN - 0.3D) * pK;
			}
			var N = 1.0D - 0.33D * lFn;
			var K = 42.9D - 23.9D * lFn;
			while (true)
			{
				var lA3 = this.Pow(pCS, N * lFn + 1.0D) * 1.333333333333333D * this.AccGrav * (pCD - pMW) / K;
				lResult = this.Pow(lA3 / this.Pow(lFk, N) / this.Pow(pMW, 1.0D - N), 1.0D / (2.0D - (2.0D - lFn) * N));
				var lNRE = this.Pow(lResult, 2.0D - lFn) * this.Pow(pCS, lFn) * pMW / lFk;
				if (lF4)
					break;
				lF4 = true;
				if (lNRE <= 200.0D)
				{
					if (lNRE >= 5.0D)
						break;
					N = 1.2D - 0.47D * lFn;
					K = 39.8D - 9.0D * lFn;
					continue;
				}
				else
				{
					// With N = 0 and K = 0.35 the formula reduces to sqrt(4·g·d·Δρ/(3·0.35·ρ)),
					// the same form as SVA with a drag coefficient of 0.35.
					N = 0.0D;
					K = 0.35D;
					continue;
				}
			}
			return lResult;
		}

		/// <summary>
		/// Bisects a height between pH1 and pH2 until the area between the hole and pipe circles
		/// below it, as a percentage of the annulus area, is within 0.01 of pMC. pHC is the height
		/// from which the pipe circle starts to count. The search also stops when the bracket
		/// shrinks below 1e-6. The result is the height plus 1 %, capped at the hole diameter.
		/// </summary>
		private double CalcHeight(double pMC, double pHD, double pPOD, double pHC, double pH1, double pH2)
		{
			var lResult = 0D;
			var lS = 0D;
			var lF = (this.Pow2(pHD) - this.Pow2(pPOD)) * PI_div_4;
			do
			{
				lS = (pH1 + pH2) / 2D;
				var lH = lS - pHC;
				var lS2 = CalcSquare(lS, pHD);
				var lS1 = CalcSquare(lH >= 0 ? lH : 0D, pPOD);
				lResult = (lS2 - lS1) / lF * 100D;
				if (pH2 == pH1)
					break;
				if (Math.Abs(pH1 - pH2) < 1E-6D)
					break;
				// Callers pass pH1 as the top and pH2 as 0. An area that is too small raises the
				// lower end pH2, and one that is too large lowers the upper end pH1.
				if (pMC > lResult)
					pH2 = lS;
				else
					if (pMC < lResult)
						pH1 = lS;
			}
			while (Math.Abs(pMC - lResult) > 0.01D);

			return Math.Min(lS * 1.01, pHD);
		}

		/// <summary>
		/// Returns the effective rate of penetration, and a cutting-transport term through pROP_A.
		/// The first loop finds lF11 as a fixed point: Simpson's rule over 51 points from 0.625 to
		/// 1 (step 0.0075) gives two integrals, and lF11 becomes the square root of their ratio.
		/// Each step is relaxed to 30 % of the change until lF11 moves by less than 1e-5
		/// relatively.
		/// </summary>
		private double CalcROP(double pHA, double pPOD, double pCS, double pCD, double pMW, double pN, double pK, double pSV, double pRPM,double pROP,ref double pROP_A)
		{
			var lResult = pROP;
			//# Расчет локальных переменных
			var lF9 = 0.625D; var lF12 = (1.0D - lF9) / 50.0D; var lF6 = lF12 / 3.0D;
			var lA5 = new double[51]; var lA6 = new double[51];
			// Exponent (n − 1)/(2n) for n ≥ 0.2, so n = 0.5 gives −0.5; lower n uses −2.
			var lA11 = (pN >= 0.2D ? (pN - 1.0D) * 0.5D / pN : -2.0D); //# M8
			var lF11 = Math.Sqrt((1.0D - this.Pow2(lF9)) * 0.5D / Math.Log(1.0D / lF9)); //# F8 
			//## Цикл M6
			while (true)
			{
				var lF1 = 0.0D; var lF2 = 0.0D;
				for (int i = 0; i < 51; i++) //# To 50
				{
					var lA8 = i * lF12 + lF9;
					var lA9 = this.Pow2(lA8);
					var lA10 = this.Pow(this.Pow2(lA9 - this.Pow2(lF11)) / 4.0D / lA9, lA11);
					lA5[i] = lA8 / lA10;
					lA6[i] = 1.0D / lA8 / lA10;
					if ((i >= 2) && (i % 2 == 0))
					{
						lF1 = lF1 + lF6 * (lA5[i - 2] + 4.0D * lA5[i - 1] + lA5[i]);
						lF2 = lF2 + lF6 * (lA6[i - 2] + 4.0D * lA6[i - 1] + lA6[i]);
					}
				}
				var lA7 = lF11;
				lF11 = Math.Sqrt(lF1 / lF2);
				if (Math.Abs(lF11 - lA7) / lF11 < 1.0E-05D)
					break;
				if (lA7 < lF11)
					lF11 = (lF11 - lA7) * 0.3D + lA7;
				else if (lA7 > lF11)
					lF11 = lA7 - (lA7 - lF11) * 0.3D;
			}
			//# Расчет
			var lD6 = pCD - pMW;
			// Below 30 degrees a fixed constant replaces the hole angle in the sine, so the result
			// stops depending on the angle there.
			var lD5 = Math.Sin(pHA < 30D ? 0.5235987756666667D : PI * pHA / 180.0D);
			var lD14 = this.Pow(pMW, -0.5D) * this.Pow(pCS, 0.0D) * lD5 * (3.5D * this.AccGrav) * lD6;
			var lDValR = Math.Pow(lD14 / Math.Pow(pK, -1.0D / pN), 2D * pN / (2D * pN - -2D + -1 * pN));
			var lDYpR = this.Pow(pMW, -0.37235) * this.Pow(pCS, 0.25529999999999997) * lD5 * 1.7322 * this.AccGrav * lD6;
			var lDValYp = Math.Pow(lDYpR / Math.Pow(pK, -0.7447 / pN), 2D * pN / (2.0D * pN - -1.4894 + -0.7447 * pN));
			// Both sides share the same divisor, so when it is positive this keeps the larger of
			// the two estimates.
			if (lDValR / (lD5 * (pCS * this.AccGrav * lD6)) < lDValYp / (lD5 * pCS * this.AccGrav * lD6))
				lDValR = lDValYp;
			pROP_A = 2.0D * lDValR / 0.1016 / (1.0D - this.Pow2(lF11));
			if (pHA >= 30D)
			{
				var lD13 = pPOD * this.PI * pRPM / 60D;
				// Divides by 0.0103·RPM^0.562 + 0.87, which is 0.87 at zero RPM.
				pROP_A = pROP_A / (this.Pow(pRPM, 0.562D) * 0.0103 + 0.87);
				if (lD13 > 0D)
				{
					// Ratio of the 90-rpm speed term plus slip velocity to the same term at the
					// actual RPM. With zero slip it is 90/RPM, so 180 rpm halves the rate of
					// penetration and 90 rpm or less leaves it unchanged. The lD13 > 0 guard skips
					// the division at zero RPM.
					lD13 = (pPOD * this.PI * 90.0D / 60D + pSV) / lD13;
					if (lD13 < 1.0D)
						lResult = (pROP * lD13);
				}
			}
			return lResult;
		}

		/// <summary>
		/// Minimum flow rate for hole cleaning. Callers pass radii, so lD6 and lD8 are the hole and
		/// pipe diameters in inches and lD11 is the annulus area. A laminar estimate is refined by
		/// the concentration loop, scaled by a hole-size band and floored at lD14·lD11. If the
		/// annular Reynolds number then exceeds the critical value, the pass repeats once with
		/// turbulent constants. Angles up to 31 degrees blend in a separate low-angle minimum.
		/// </summary>
		private double CalcMinFR(double pHD, double pBS, double pPOD, double pHA, double pCS, double pCD
			, double pSV, double pROP, double pMW, double pN, double pK, double pRPM)
		{
			var lResult = 0D;
			var lB = 0.1016D;
			var lC = 0.625D;
			var lD6 = (pHD + pHD) / 0.0254D; //Диаметр скважины, дюйм
			var lD8 = (pPOD + pPOD) / 0.0254D; //Наружный диаметр трубы, дюйм
			var lD9 = pCD / 1000D - pMW / 1000D;
			var lHA = pHA < 30D ? 0.5235987756666667D : this.PI * pHA / 180.0D;
			var lROP_A = 0D;
			var lROP = this.CalcROP(pHA, pPOD, pCS, pCD, pMW, pN, pK, pSV, pRPM, pROP, ref lROP_A);
			var lM = 1.0D;
			var lN = 16.0D;
			// Critical Reynolds number 1117.3/n^0.863; n = 0.5 gives about 2030.
			var lReCrit = 1117.3D / this.Pow(pN, 0.863D);
			var lFlowType = FlowType.ftLaminar;
			var lD11 = (this.Pow2(pHD) - this.Pow2(pPOD)) * this.PI;
			var lD14 = ((8.5D - lD6) / 27.0D + 1.0D) * ((lD9 - 1.5D) * 10.0D + 105.0D + (lHA * 180.0D / this.PI - 30.0D) / 2.0D) * 0.00508D;
			var lFR = 0D;
			double lFRCalc, lRe, lY, lSt;
			while (true)
			{
				var lF2 = 2.0D - (2.0D - pN) * lM;
				var lF1 = lM / lF2;
				var lK1 = this.Pow(lB, 1.0D / lM + pN) * this.Pow(lROP_A, 1.0D / lM) / pK;
				var lK2 = this.Pow(8.0D * this.Pow(pN / (2.0D * pN + 1.0D) / 2.0D, pN) / this.Pow(lN, 1.0D / lM), lF1) * this.PI * (1.0D - this.Pow2(lC));
				var lFRLam = this.Pow(lK1 / this.Pow(pMW, 1.0D / lM - 1.0D), lF1) * this.Pow(1.0D - lC, (lM * pN + 1.0D) / lF2) * lK2 * this.Pow2(lB);
				var lFRCut = lROP * this.PI * this.Pow2(lB) * (pBS * pBS) / this.Pow2(pHD);
				var lConc = lFRCut / (lFRLam + lFRCut) * 100.0D;
				// Fixed point on the cuttings concentration, run until it changes by at most 0.01
				// % relatively. A zero penetration rate leaves the concentration at 0 and exits
				// before dividing by it.
				while (true)
				{
					lFRCalc = (lConc / 6.0D + 0.75D) * lFRLam;
					if (lROP == 0D)
						break;
					var lNewConc = lFRCut / (lFRCalc + lFRCut) * 100.0D;
					if (Math.Abs(lNewConc - lConc) / lConc * 100.0D <= 0.01D)
						break;
					lConc = lNewConc;
				}
				// Hole-size bands in inches: up to 8, above 17.5, and a middle band. The middle
				// band has no correction while lD6 − lD8/4 is under 6.75 and a power-law increase
				// beyond that.
				if (lD6 <= 8.0D)
					lFR = (lD6 * lD6 - lD8 * lD8) * lFRCalc / 39.0D;
				else if (lD6 > 17.5D)
					lFR = ((lD6 - lD8 / 4.0D) * 0.3842D - 1.593D) * lFRCalc;
				else if (lD6 - lD8 / 4.0D - 6.75D < 0.0D)
					lFR = lFRCalc;
				else
					lFR = (Math.Pow(lD6 - lD8 / 4.0D - 6.75D, 1.15628D) * 0.27025D + 1.0D) * lFRCalc;
				if (lD14 * lD11 > lFR)
					lFR = lD14 * lD11;
				lResult = lFR;
				var lV = lResult / lD11;
				lSt = (pHD - pPOD) * 1.333333333333333D;
				var lBo = Math.Pow((2.0D * pN + 1.0D) / pN, pN) * (pK / 3.0D);
				lY = Math.Pow((pHD - pPOD) / 2.0D / lV, 1.0D - pN) * lBo;
				lRe = lSt * lV * pMW / lY;
				// At most two passes: the loop stops when the flow is already turbulent or when
				// the Reynolds number is at or below critical.
				if (lFlowType == FlowType.ftTurbulent || lReCrit >= lRe)
					break;
				lFlowType = FlowType.ftTurbulent;
				lM = 0.28078D / Math.Pow(pN, 0.18948D);
				lN = Math.Pow(pN, 0.09525D) * 0.096927D;
			}

			// The turbulent pass fell back to or below the critical Reynolds number, so the
			// velocity is set to exactly critical. Because the power-law term lY depends on
			// velocity, this repeats until lY changes by less than 0.1 %.
			if (lFlowType == FlowType.ftTurbulent && lReCrit >= lRe)
			{
				lFlowType = FlowType.ftCritical;
				while (true)
				{
					var lV = lReCrit * lY / lSt / pMW;
					lResult = lFR = lV * lD11;
					var lNewY = this.Pow((pHD - pPOD) / 2.0D / lV, 1.0D - pN) * this.Pow((2.0D * pN + 1.0D) / pN, pN) * (pK / 3.0D);
					if (Math.Abs((lNewY - lY) / lY) < 0.001D)
						break;
					lY = lNewY;
				}
			}

			// Linear blend: at 0 degrees the result is lFRMin, at 30 it is lFR, and at 31 slightly
			// beyond lFR. lFRMin is recomputed when the cuttings fraction lF3 falls outside
			// 0..0.05.
			if (pHA <= 31.0D)
			{
				var lF4 = pROP * this.PI * this.Pow2(pBS);
				var lF2 = ((8.5D - lD6) / 27.0D + 1.0D) * ((lD9 - 1.5D) * 10.0D + 105.0D - 15.0D) * 0.3048D / 60.0D;
				var lD10 = pSV + 0.1524D;
				if (lD10 > lF2)
					lF2 = lD10;
				var lFRMin = lF2 * lD11;
				var lF3 = lF4 / (lFRMin * (lF2 - pSV) / lF2 + lF4);
				if (lF3 > 0.05D || lF3 < 0.0D)
					lFRMin = 0.95D * lF4 / 0.05D + pSV * lD11;
				lResult = (lFR - lFRMin) * pHA / 30.0D + lFRMin;
			}

			// Multiplies by 60 and by 264.173, the US gallons in a cubic metre;
			// CalcCuttingBedHeight compares the result with its gallons-per-minute mud rate.
			return lResult * 60.0D * 264.173D;
		}

		/// <summary>
		/// Plastic viscosity is the R600 − R300 difference, the yield point is the Herschel-Bulkley
		/// t0, and n and k come from the power-law fit. The bed-height path uses these values,
		/// while the force and settling methods use the mud's own yp, k and n fields.
		/// </summary>
		private void CalcRhParams(Mud aMud, ref double pv, ref double yp, ref double n, ref double k)
		{
			var lFactors = (Hydraulic.HershelBulkley.Factors)HB.GetRHFactors(aMud);
			pv = aMud.R600 - aMud.R300;
			yp = lFactors.t0;
			var lNK = Hydraulic.PowerLaw.GetNK(aMud);
			n = lNK.n;
			k = lNK.k;
		}

		/// <summary>
		/// Вычисляет высоту ложа шлама, слоя суспензированного шлама и параметры потока
		/// </summary>
		/// <param name="aHole">Геометрия скважины</param>
		/// <param name="aMode">Режим работы насосов и скорость проходки</param>
		/// <param name="aMud">Промывочная жидкость</param>
		/// <param name="aCutt">Характеристика шлама</param>
		/// <param name="aMFR">Минимальный перенос расхода (фут³/с)</param>
		/// <param name="aTCV">Фактическое отношение объема шлама (%) к объему ЗУБ</param>
		/// <param name="aSCV">Отношение объема шлама в суспензии (%) к объему ЗУБ</param>
		/// <param name="aMWWC">Относительный зазор</param>
		/// <returns></returns>
		public double CalcCuttingBedHeight(Hole aHole, OperationMode aMode, Mud aMud,
			Cuttings aCutt, ref double aMFR, ref double aTCV, ref double aSCV, ref double aMWWC)
		{
			// Returns the bed height in metres, or −1 when the settling check below fails. The ref
			// outputs give the minimum flow rate in cubic feet per second, the total and suspended
			// cuttings percentages and the mixture weight. Inputs are converted to inches, pounds
			// per gallon, feet per hour and gallons per minute before the field correlations run.
			double lResult = 0;   //Высота ложа шлама
			var lBU = 0; //Наличие насадки аквадженераторного долота
			var lIFD = 0D; //Его внутренний диаметр
			var lBF = 0D; //Расход бурового раствора, дополнительно проходящего через него

			//Дополнительный расход бурового раствора, проходящий через аквадженераторное долото
			double lGPMBU = Converter.FlowRate.M3PM_To_GPM(aMode.FlowRate * 60);
			if (lBU != 0)
			{
				if (lBF >= lIFD)
					lGPMBU += Converter.FlowRate.M3PM_To_GPM(lIFD * 60);
			}

			//Скорость проходки (из м/мин в фут/час)
			double lROP = Converter.Speed.mpm_to_ftps(aMode.ROP * 60) * 3600;
            //Относительный расход шлама
            double lFD = lROP * Math.Pow(Converter.Length.mm_To_in(aMode.BitSize*1000), 2) / 1471;
            // lQC is the cuttings share of the combined cuttings and mud rate; CalcSuspCutVol uses
            // it as the feed fraction.
            double lQC = lFD / (lFD + lGPMBU);
            // Diameter 30 % of the way from pipe to hole, used only to place lHC, the height at
            // which the pipe starts in CalcHeight.
            double lCSE = Converter.Length.mm_To_in(((aHole.OD - aHole.ID) * 0.30000000000000004 + aHole.ID) * 1000) ; //диаметр для расчета эффективности очистки
            double lOD = Converter.Length.mm_To_in(aHole.OD * 1000); // Внешний диаметр
            double lID = Converter.Length.mm_To_in(aHole.ID * 1000); //Внутренний диаметр
            double lDEL = lOD - lID; //Кольцевой зазор
            double lFA = lID / lOD; //Отношение внутреннего диаметра скважины к внешнему диаметру бурильной колонны
            double lAH = Math.Pow(lOD, 2) - Math.Pow(lID,2);
            // половина высоты потока бурового раствора (снизу)
            double lHC = lID <= lCSE ? (lCSE - lID) * 0.5 : lDEL * 0.5;
			
			double lP0=0,lK1=0,lN1=0,lPV=0;

            //Расчет реологических параметров
            CalcRhParams(aMud, ref lPV, ref lP0, ref lN1, ref lK1);
            //Относительная плотность бурового раствора и шлама, зап.параметры
            double SW = Converter.Density.kgm3_to_ppg(aMud.Weight); //Относительная плотность бурового раствора
            double SC = Converter.Density.kgm3_to_ppg(aCutt.Density); //Относительная плотность шлама
            // lW and lC rescale the pound-per-gallon densities by 119.8264 for CalcSlipVel and
            // CalcMinFR.
            double lW = SW * 119.8264; double lC = SC * 119.8264;
            double lX3 = lK1 * 48.22000122070312 / 100.0D;
            //Вычисляем скорость проскальзывания
            double lSV = CalcSlipVel(aCutt.Size, lC, lN1, lX3, lW);
            // Radii rather than diameters are passed, and the angle is capped at 90 degrees.
            // aMode.ROP goes in unconverted, unlike lROP in feet per hour.
            double lMFR = CalcMinFR(aHole.OD/2, aMode.BitSize/2, aHole.ID /2, Math.Min(aHole.Angle, 90), aCutt.Size, lC, lSV, aMode.ROP, lW, lN1, lX3, aMode.RPM);
            // Gallons per minute times 0.002228009 gives cubic feet per second.
            aMFR = lMFR * 0.002228009;
            
            var lF3 = Math.Pow(lN1, -0.14) * 0.37;
            var lF1 = 1.0 - Math.Pow(1.0 - Math.Pow(lFA, lF3), 1.0 / lF3);
            
            var lF4 = Math.Pow((lF1 / 2D + 1.0), lN1 - 1) * Math.Pow(((3.0 - lF1) * lN1 + 1.0) / (4.0 - lF1) / lN1,lN1);
            var lX = Math.Pow(lGPMBU/lAH, 2.0-lN1)*Math.Pow(lDEL/39.2, lN1)*(SW*0.052)/lK1/lF4*597.0;
            double lF2;
            // lF2 is 1.5 from lX = 225 upward, and 22/sqrt(lX) below that; for example lX = 100
            // gives 2.2.
            if (lX >= 225.0D) { lF2 = 1.5D; } else { lF2 = 22 / Math.Sqrt(lX); };
            var lPc = 4 * Math.Pow(5.110000133514404, lN1) * lK1 * PI / SW / lF2 / 100.0 * 0.133681;
            
            // Buoyant-weight term of a cutting minus the yield-related lPc. When it is negative
            // the method returns −1 and leaves aTCV, aSCV and aMWWC untouched, and Execute turns
            // −1 into a bed height of 0.
            if ((SC-SW)*Converter.Length.mm_To_ft(aCutt.Size*1000) *128.69619442/ (3 * SW * lF2) - lPc < 0)
            {
				return -1.0; //Транспортировка шлама затруднена
            }
           
            var lYM = 4.5D;

			double lYP = 0.0D;
			var lG145 = lROP / (1.0 - Math.Pow(lFA, 2)) / 36.0 / (lROP * 0.01778 + 0.505);
			for (var i = 0; i < 10; i++)
			{
                var lG35 = lYM;
                lYP = 5.0D * lP0 * lDEL / (lYM + lG145) + lPV;
                
                if (lYP >= 53.0D)
                    lYM = (lYP - 53.0D) * 0.02554 + 3.28;
                else
                    lYM = lYP * 0.00516 + 3.0006;
                    
                if (Math.Abs(lYM - lG35) < 0.001)
                    break;
            }

            lYP = 5.0D * lP0 * lDEL / (lYM + lG145) + lPV;
            // Bed concentration percent: (1 − Q/Qmin)·(100 − porosity%)·(0.97 − 0.00231·YP).
            // Example: Q = 0.5·Qmin, porosity 0.4 and YP = 20 give 0.5·60·0.9238 ≈ 27.7.
            var lk3 = (1.0 - lGPMBU / lMFR) * (100.0 - aCutt.BedPorosity * 100.0) * (0.97 - lYP * 0.00231);

            // At or above the minimum flow rate lk3 is not positive, so it is clamped to 0 and no
            // bed height is computed.
            if (lk3 <= 0.0D) lk3 = 0.0D;
            var lB1 = 0.0;
            
            // Mean velocity over the whole annulus. X becomes the velocity over the open part once
            // a bed takes lk3 percent.
            var lv9 = lGPMBU * 24.5 / lAH; //Расходная скорость потока в канале
            var X = lv9;
			if (lk3 > 0.0)
			{
				lB1 = CalcHeight(lk3, lOD, lID, lHC, lOD, 0.0D); //Расчет высоты ложа выбуренной породы
				X = lv9 / (1.0D - 0.01D * lk3); //uH
			}  
            //Среднерасходная скорость потока и кр. скорость потока
            var lv7 = lSV * 60.0D / 0.3048;
            //Расчет максимального содержания шлама в суспензии
            if (lv7 > X)
            {
                // lv7 is the slip velocity converted from m/s to feet per minute. When it exceeds
                // X, lk3 is set so that the open fraction is lv9/(1.05·lv7), which makes X exactly
                // 1.05 times the slip velocity.
                lk3 = (1.0 - lv9 / (1.049999952316284 * lv7)) * 100.0;
                lB1 = CalcHeight(lk3, lOD, lID, lHC, lOD, 0.0D);
                X = lv9 / (1.0 - 0.01 * lk3);
            }

            //Вычисление объема шлама в суспензии
            var lv4 = CalcSuspCutVol(X, lv7, lQC);
            // A bed reaching the hole diameter means no suspension and 100 % total cuttings.
            aSCV = lOD <= lB1 ? 0.0 : lv4;
            aTCV = lOD <= lB1 ? 100.0 : lk3 <= 0.0 ? lv4 : lv4 + lk3;
            // Mud density plus the suspended fraction times the density difference, in pounds per
            // gallon, times the 7.480517 gallons in a cubic foot.
            aMWWC = ((lv4 * 0.01 * (SC - SW) + SW) * 7.480517);

			// Capped at the hole diameter, converted from inches to metres and rounded to 6
			// decimals.
			lResult = Math.Round((lOD <= lB1 ? lOD : lB1) * 0.0254, 6);

			return lResult;
		}

		#region Методы ICalc

		/// <summary>
		/// Вычисляет высоту ложа шлама, слоя суспензированного шлама и параметры потока
		/// </summary>
		/// <param name="aHole">Геометрия скважины</param>
		/// <param name="aMode">Режим работы насосов и скорость проходки</param>
		/// <param name="aMud">Промывочная жидкость</param>
		/// <param name="aCuttings">Характеристика шлама</param>
		/// <returns></returns>
		public Output Execute(Hole aHole, OperationMode aMode, Mud aMud, Cuttings aCuttings)
		{
			// The shared fields are set first because every instance method called below reads
			// them. Bed height and flow outputs come next, then the free and plastic settling
			// velocities, then the concentration, each step using the results before it.
			mud = aMud;
			hole = aHole;
			mode = aMode;
			cuttings = aCuttings;

			double lV3=0, lTCV=0, lSCV=0, lV4=0;
			var lHB = CalcCuttingBedHeight(hole, mode, mud, cuttings, ref lV3, ref lTCV, ref lSCV, ref lV4);

			//минимальный перенос расхода thrMFR
			Output lOutput = new Output();
			// The −1 from a failed settling check becomes a bed height of 0.
			lOutput.BedHeight = Math.Max(lHB, 0);
			// Overwritten below whenever FeedingConcentration is positive.
			lOutput.Concentration = lSCV;

			double lV1 = mode.CuttingsRate;
            double lV2 = mode.FlowRate;

			// Cuttings rate over total rate; a zero cuttings rate gives 0 and skips the
			// concentration solve.
			lOutput.FeedingConcentration = lV1 / (lV1 + lV2);

			// Mean velocity through the open area above the bed. A bed above 97 % of the hole
			// diameter gives 0, which avoids dividing by a near-zero area.
			lOutput.MudVelocity = lOutput.BedHeight / hole.OD <= 0.97 ? (lV2 + lV1) /FlowArea(hole.OD, hole.ID, hole.Eccentricity, lOutput.BedHeight) : 0D;
            
			//Расчет
			double result = 0;
			//Проверяем SVA для 1E-06
			var lValue = SVA(1E-06);
			//Если меньше 0, то ищем как минимум 2 корня уравнения, что бы может искать с них точку пересечения с осью Х
			if (lValue < 0)
				result = Clark.Secant(this.SVA, 1E-06, 10, 1E-05D);

			// Holds the root of SVA when SVA(1e-6) was negative, otherwise 0. That Secant call is
			// outside the try, so no sign change up to 10 throws out of Execute.
			var lSVA = result;
			result = 0;

			// An ArgumentException from the SVP bisection makes the plastic settling velocity 0
			// instead of failing.
			try
			{
				//Повторить проверку для SVP(i1)
				lValue = SVP(1E-06);
				//Если меньше 0, то ищем как минимум 2 корня уравнения
				if (lValue < 0)
					result = Clark.Secant(this.SVP, 1E-06, 10, 1E-05D);
				var lKs3 = cuttings.Size * g * (cuttings.Density - mud.Weight);
				// SVPH reduces the velocity by the yield ratio 3τy/(d·g·Δρ); a near-zero
				// denominator gives 0.
				result = Math.Abs(lKs3) > double.Epsilon ? this.SVPH(result, ((3 * mud.yp) / lKs3)) : 0;
			}
			catch (ArgumentException)
			{
				result = 0;
			}

			var lSVP = result;

            // Residual of mud velocity minus mixture velocity, as a function of concentration.
            var ImpFunc = new Func<double, double>(aConcentration => {
                return lOutput.MudVelocity - MixtureVelocity(aConcentration, lOutput.BedHeight, lSVA, lSVP, lOutput.FeedingConcentration);
			});

			// The search starts 1e-6 above the feed concentration because MixtureVelocity divides
			// by c − feed. If the residual there is already positive the feed concentration is
			// kept; otherwise the root is bisected up to 1.
			if (lOutput.FeedingConcentration > 0)
			{
				if (ImpFunc(lOutput.FeedingConcentration + 1E-6D) > 0)
					lOutput.Concentration = lOutput.FeedingConcentration;
				else
					lOutput.Concentration = Secant(ImpFunc, lOutput.FeedingConcentration + 1E-6D, 1, 1E-05D);
			}

			lOutput.SettlingVelocity = SettlingVelovity(lOutput.Concentration, lOutput.BedHeight, lSVA, lSVP);
			// Percentage of the mud velocity not lost to settling; zero mud velocity gives 0.
			lOutput.TransportRatio =  lOutput.MudVelocity > double.Epsilon ? (lOutput.MudVelocity - lOutput.SettlingVelocity) / lOutput.MudVelocity * 100 : 0;

			// lV3 is the minimum flow rate in cubic feet per second from CalcCuttingBedHeight.
			lOutput.MinFlowRate = Converter.Volume.ft3_to_m3(lV3);

			return lOutput;
		}

		#endregion

		/// <summary>
		/// Multiplies the gradient by a polynomial in eccentricity e, diameter ratio and an.
		/// aFactor scales the deviation from 1: 0 leaves the gradient unchanged and 1 applies the
		/// polynomial fully. e = 0 gives a factor of exactly 1.
		/// </summary>
		public static void AddEccentricityEffect(ref Hydraulic.PLData aPLData, double e, double aOD, double aID, double an, double aFactor)
		{
			var lF1 = aID / aOD;
			var lF2 = 1 - 0.072 * (e / an) * Math.Pow(lF1, 0.8454) - 1.5 * (e * e * Math.Pow(an, 0.5)) * Math.Pow(lF1, 0.1852) + 0.96 * Math.Pow(e, 3) * Math.Pow(an, 0.5) * Math.Pow(lF1, 0.2527);
			lF2 = 1 - (1 - lF2) * aFactor;
			aPLData.PLGradient *= lF2;
		}

		/// <summary>
		/// Same polynomial as AddEccentricityEffect, returned without changing aPLData.
		/// </summary>
		public static double AddEccentricityFactor(ref Hydraulic.PLData aPLData, double e, double aOD, double aID, double an)
		{
			var lF1 = aID / aOD;
			return 1 - 0.072 * (e / an) * Math.Pow(lF1, 0.8454) - 1.5 * (e * e * Math.Pow(an, 0.5)) * Math.Pow(lF1, 0.1852) + 0.96 * Math.Pow(e, 3) * Math.Pow(an, 0.5) * Math.Pow(lF1, 0.2527);
		}

		/// <summary>
		/// Net normal force on a cutting atop a bed, with eccentricity fixed at 0.8 instead of
		/// hole.Eccentricity. The hydraulic diameter of the open area is treated as a pipe, and the
		/// velocity comes from the equivalent-area diameter. The Herschel-Bulkley gradient is
		/// corrected for RPM and converted by ×1000, and the local velocity is taken at the
		/// cutting's radius.
		/// </summary>
		public double LiftingForcesBalance(double aBedHeight)
		{
			double e = 0.8;
			double lDh = HydraulicDiameter(hole.OD, hole.ID, e, aBedHeight);
			double lDc = EquivalentDiameter(FlowArea(hole.OD, hole.ID, e, aBedHeight));
			double lVelocity = AnnularSection.Velocity(lDc * 1000, 0, mode.FlowRate * 60);
			var lMeth = new Hydraulic.HershelBulkley();
			var lPLData = lMeth.PressureLoss(lDh * 1000, 0, mud.Weight, mud, lVelocity, false);

			CalcLibrary.Hydraulic.Calculator.AddRPMEffect(hole.OD * 1000, hole.ID * 1000, ref lPLData, mode.RPM);

			var lPRLoss = lPLData.PLGradient * 1000; // Потери давления на трение
			var lPlugDiameter = PlugDiameter(mud.yp, lPRLoss); //Диаметр пробки
			// The cutting centre sits at (Dh − d)/2 unless that falls inside the plug, in which
			// case it sits at the plug edge, where LocalVelocity's base is exactly 0.
			var lX4 = (lDh - cuttings.Size) < lPlugDiameter ? lPlugDiameter / 2 : (lDh - cuttings.Size) / 2; // Расстояние

			var lU = LocalVelocity(lX4, lDh, mud, lPRLoss); //Локальная скорость, широкий кольцевой 

			double lCS = cuttings.Size;
			return LiftForce(lCS, lU, mud.Weight) - PlasticForce(lCS, mud.yp, cuttings.ReposeAngle) + (BuoyancyForce(mud.Weight, lCS) - GravityForce(cuttings.Density, lCS)) * Math.Sin(hole.Angle / 180 * Math.PI);
		}

		/// <summary>
		/// Linear interpolation in a table with ascending hole-size keys, clamped at both ends.
		/// Below the first key both neighbours resolve to the first entry, and above the last key
		/// to the last entry. A key of 0 counts as not found, because FirstOrDefault and
		/// LastOrDefault return a default pair.
		/// </summary>
		private double GetFactor(IEnumerable<KeyValuePair<double,double>> aFactors, double aHoleSize)
		{
			var lFactor = aFactors.LastOrDefault(t => t.Key < aHoleSize);
			if (lFactor.Key == 0)
				lFactor = aFactors.FirstOrDefault();
			var lNextFactor = aFactors.FirstOrDefault(t => t.Key > aHoleSize);
			if (lNextFactor.Key == 0)
				lNextFactor = aFactors.LastOrDefault();
			if (lFactor.Key == lNextFactor.Key)
				return lFactor.Value;
			return Interpolation.Calculator.Linear(lFactor.Key, lFactor.Value, lNextFactor.Key, lNextFactor.Value, aHoleSize);
		}

		/// <summary>
		/// Same flow set-up as LiftingForcesBalance, followed by a rolling balance. It adds 80 % of
		/// drag plus the pressure-gradient force, tan(repose angle) times lift minus yield
		/// resistance, and cb7 times the buoyant weight.
		/// </summary>
		public double RollingForcesBalance(double aBedHeight)
		{
			double e = 0.8;
			double lDh = HydraulicDiameter(hole.OD, hole.ID, e, aBedHeight);
			double lDc = EquivalentDiameter(FlowArea(hole.OD, hole.ID, e, aBedHeight));
			double lVelocity = AnnularSection.Velocity(lDc * 1000, 0, mode.FlowRate * 60);
			var lMeth = new Hydraulic.HershelBulkley();
			var lPLData = lMeth.PressureLoss(lDh * 1000, 0, mud.Weight, mud, lVelocity, false);

			CalcLibrary.Hydraulic.Calculator.AddRPMEffect(hole.OD * 1000, hole.ID * 1000, ref lPLData, mode.RPM);

			var lPRLoss = lPLData.PLGradient * 1000; // Потери давления на трение
			var lPlugDiameter = PlugDiameter(mud.yp, lPRLoss); //Диаметр пробки
			var lX4 = (lDh - cuttings.Size) < lPlugDiameter ? lPlugDiameter / 2 : (lDh - cuttings.Size) / 2; // Расстояние

			var lU = LocalVelocity(lX4, lDh, mud, lPRLoss); //Локальная скорость, широкий кольцевой

			double lF1 = 1; //это k1 в формуле 12.11
			double lB14 = Math.Tan(cuttings.ReposeAngle / 180 * Math.PI);
			// |tan φ|·(sin θ + cos θ/tan φ) weights the buoyant weight by both the along-hole and
			// the cross-hole components of the hole angle.
			double cb7 = Math.Abs(lB14) * (Math.Sin(hole.Angle / 180 * Math.PI) + Math.Cos(hole.Angle / 180 * Math.PI) / lB14);

			return lF1 * (0.8 * DragForce(cuttings.Size, lU, mud) + PressureDropForce(lPRLoss, cuttings.Size)) + Math.Abs(lB14) * (LiftForce(cuttings.Size, lU, mud.Weight) - PlasticForce(cuttings.Size, mud.yp, cuttings.ReposeAngle)) + cb7 * (BuoyancyForce(mud.Weight, cuttings.Size) - GravityForce(cuttings.Density, cuttings.Size));
		}

		/// <summary>
		/// Same steps as the start of LiftingForcesBalance, but with hole.Eccentricity and no RPM
		/// correction; it returns only the local velocity at the cutting.
		/// </summary>
		private double LocalVelocity(double aBedHeight)
		{
			double lDh = HydraulicDiameter(hole.OD, hole.ID, hole.Eccentricity, aBedHeight);
			double lDc = EquivalentDiameter(FlowArea(hole.OD, hole.ID, hole.Eccentricity, aBedHeight));
			double lVelocity = AnnularSection.Velocity(lDc * 1000, 0, mode.FlowRate * 60);
			var lMeth = new Hydraulic.HershelBulkley();
			var lPLData = lMeth.PressureLoss(lDh * 1000, 0, mud.Weight, mud, lVelocity, false);
			var lPRLoss = lPLData.PLGradient * 1000; // Потери давления на трение
			var lPlugDiameter = PlugDiameter(mud.yp, lPRLoss); //Диаметр пробки
			var lX4 = (lDh - cuttings.Size) < lPlugDiameter ? lPlugDiameter / 2 : (lDh - cuttings.Size) / 2; // Расстояние

			return LocalVelocity(lX4, lDh, mud, lPRLoss); //Локальная скорость, широкий кольцевой
		}

		/// <summary>
		/// Sets hole, mud and cuttings but not mode, then solves the plastic settling velocity with
		/// no flow. The result is 0 when SVP(1e-6) is positive or when the bisection throws
		/// ArgumentException.
		/// </summary>
		public double SettlingVelocityNoFlow(Hole aHole, OperationMode aMode, Mud aMud, Cuttings aCuttings)
		{
			hole = aHole;
			mud = aMud;
			cuttings = aCuttings;

			var lResult = 0D;
			//Повторить проверку для SVP(i1)
			try
			{
				var lValue = SVP(1E-06);
				if (lValue > 0)
					return 0;

				//Если меньше 0, то ищем как минимум 2 корня уравнения
				lResult = Clark.Secant(this.SVP, 1E-06, 10, 1E-05D);
				lResult = SVPH(lResult, 3 * mud.yp / (cuttings.Size * g * (cuttings.Density - mud.Weight)));
			}
			catch (ArgumentException)
			{
			}

			return lResult;
		}

		/// <summary>
		/// Squared mean velocity over the bed area minus a threshold. The threshold comes from the
		/// equivalent diameter, the bed-to-mud density difference, the sine of the hole angle and
		/// the cutting size relative to that diameter. A positive value means the velocity term
		/// exceeds the threshold.
		/// </summary>
		public double KelvinHelmholtzStabilityModel(double aBedHeight)
		{
			double lAnularArea = FlowArea(hole.OD, hole.ID, hole.Eccentricity, aBedHeight);
			double lDe = EquivalentDiameter(lAnularArea);
			// Porosity mixes cuttings and mud: 2600 and 1200 at porosity 0.4 give 1560 + 480 =
			// 2040.
			double lBedDensity = cuttings.Density * (1 - cuttings.BedPorosity) + cuttings.BedPorosity * mud.Weight;
			return Math.Pow(mode.FlowRate / lAnularArea, 2) - lDe * g * (lBedDensity - mud.Weight) * Math.Sin(hole.Angle / 180 * Math.PI) / mud.Weight * (1 - cuttings.Size / lDe * (1 - mud.Weight / lBedDensity));
		}


		/// <summary>
		/// c·vs·(1 − c)/(c − feed), with vs from SettlingVelovity at that concentration; it is
		/// undefined at c equal to the feed concentration.
		/// </summary>
		public double MixtureVelocity(double aConcentration, double aBedHeight, double aSVA, double aSVPH, double lFC)
		{
			var lSettlingVelovity = SettlingVelovity(aConcentration, aBedHeight, aSVA, aSVPH);
			return aConcentration * lSettlingVelovity * (1 - aConcentration) / (aConcentration - lFC);
		}

		/// <summary>
		/// Settling velocity sqrt(4·d·g·Δρ/(3·ρ·Cd)); a zero, NaN or infinite drag coefficient
		/// returns 0.
		/// </summary>
		public double SVA(double aCS, double aCD, double aMW, double aCd)
		{
			if ((!double.IsNaN(aCd)) && (!double.IsInfinity(aCd)))
				if (Math.Abs(aCd) > double.Epsilon)
					return Math.Pow(4 * aCS * g * (aCD - aMW) / (3 * aMW * aCd), 0.5);
			return 0;
		}

		/// <summary>
		/// The drag coefficient is evaluated at the trial velocity, so the root of v −
		/// SVA(Cd(Re(v))) is the velocity that reproduces itself.
		/// </summary>
		public double SVA(double aSettlingVelocity)
		{
			var lD1 = ParticalReinoldsNumber(cuttings.Size, aSettlingVelocity, mud);
			var lCd = DragCoeff(lD1);
			return aSettlingVelocity - SVA(cuttings.Size, cuttings.Density, mud.Weight, lCd);
		}

		/// <summary>
		/// Hindered settling scales aSVA by (1 − c)^m with m = e^(0.0811·h − 1.19). h is a bounded
		/// function of f = 1.24·ln Re − 4.59 that is 0 at f = 0 and opposite in sign to f. A Re of
		/// 0, NaN or infinity returns aSVA unchanged, and c = 0 gives a factor of 1.
		/// </summary>
		public double SVAH(double aSVA, double aCC)
		{
			var lPRe = ParticalReinoldsNumber(cuttings.Size, aSVA, mud);
			if ((!double.IsNaN(lPRe)) && (!double.IsInfinity(lPRe) && (Math.Abs(lPRe) > double.Epsilon)))
			{
				var lF3 = 1.24 * Math.Log(lPRe) - 4.59;
				var lH1 = -Math.Sign(lF3) / Math.Pow(0.0001 + 0.865 * Math.Pow(Math.Abs(lF3), -6.0D), 1.0 / 6.0);
				var lH1Pow = Math.Pow(Math.E, 0.0811 * lH1 - 1.19);
				return aSVA * Math.Pow(1 - aCC, lH1Pow);
			}
			else
				return aSVA;
		}

		/// <summary>
		/// Settling velocity with the yield stress subtracted, sqrt(4/(ρ·Cd)·(d·g·Δρ/3 − π·τy)),
		/// times the cosine of the hole angle, so 90 degrees gives about 0. A zero, NaN or infinite
		/// Cd returns 0.
		/// </summary>
		public double SVP(double aMW, double aYP, double aCD, double aCS, double aHA, double aCd)
		{
			if ((!double.IsNaN(aCd)) && (!double.IsInfinity(aCd)))
				if (Math.Abs(aCd) > double.Epsilon)
					return Math.Pow(4 / (aMW * aCd) * (aCS * g * (aCD - aMW) / 3 - Math.PI * aYP), 0.5) * Math.Cos(aHA * Math.PI / 180);
			return 0;
		}


		/// <summary>
		/// Self-consistent residual like SVA(double), with the yield-stress form of the velocity.
		/// </summary>
		public double SVP(double aSettlingVelocity)
		{
			var lD1 = ParticalReinoldsNumber(cuttings.Size, aSettlingVelocity, mud);
			var lCd = DragCoeff(lD1);
			return aSettlingVelocity - SVP(mud.Weight, mud.yp, cuttings.Density, cuttings.Size, hole.Angle, lCd); ;
		}

		/// <summary>
		/// Reduces aSVP by Ys^0.94: Ys = 0.5 gives 0.5212, leaving 0.479 of aSVP. A NaN or infinite
		/// power returns 0.
		/// </summary>
		public double SVPH(double aSVP, double aYs)
		{
			var lYs = Math.Pow(aYs, 0.94);
			if ((!double.IsNaN(lYs)) && (!double.IsInfinity(lYs)))
				return aSVP * (1 - lYs);
			return 0;
		}

		/// <summary>
		/// Weights hindered SVAH against aSVPH by the squared ratio of plug diameter to equivalent
		/// flow diameter. The gradient comes from a Herschel-Bulkley call on a copy of the mud's
		/// dial readings, scaled by 1000 like the other methods. An equivalent diameter of 0.001 or
		/// less gives weight 0, which leaves pure SVAH.
		/// </summary>
		public double SettlingVelovity(double aConcentration, double aBedHeight, double aSVA, double aSVPH)
		{
			var lTC = EquivalentDiameter(FlowArea(hole.OD, hole.ID, hole.Eccentricity, aBedHeight));
			var lDh = HydraulicDiameter(hole.OD, hole.ID, hole.Eccentricity, aBedHeight);
			var lMeth = new Hydraulic.HershelBulkley();
			var lVelocity = AnnularSection.Velocity(lTC*1000, 0, mode.FlowRate * 60);
			var lRpmData = new RPMData() { R600 = mud.R600, R300 = mud.R300, R200 = mud.R200, R100 = mud.R100, R6 = mud.R6, R3 = mud.R3 };
			var lPLData = lMeth.PressureLoss(lDh * 1000, 0, mud.Weight, lRpmData, lVelocity, false);
			lPLData.PLGradient *= 1000;

			var lPlugDiameter = PlugDiameter(mud.yp, lPLData.PLGradient); //Диаметр пробки
			var ls10 = lTC > 0.001 ? lPlugDiameter / lTC : 0;

			return SVAH(aSVA, aConcentration) * (1 - Math.Pow(ls10, 2)) + aSVPH * Math.Pow(ls10, 2);
		}

		/// <summary>
		/// Plug diameter 4·τy/gradient: the radius where the stress r·gradient/2 equals τy,
		/// doubled. Gradients of 1e-3 or less give 0. Example: τy = 5 and gradient 100 give 0.2.
		/// </summary>
		public static double PlugDiameter(double aYP, double aPressureLosss)
		{
			return aPressureLosss > 1E-3 ? (2 * aYP / (aPressureLosss)) * 2 :0; //диаметр пробки
		}

		/// <summary>
		/// Herschel-Bulkley velocity at radius aDistance in a pipe of diameter aDiameter:
		/// 2K/grad·n/(n+1)·(w(R) − w(r)), with w(r) = ((r·grad/2 − τy)/K)^((n+1)/n). The velocity
		/// is 0 at r = R. Callers pass r at least the plug radius, so the base is never negative.
		/// </summary>
		public static double LocalVelocity(double aDistance, double aDiameter, Mud aMud,double aPressureLoss)
		{
			var K = aMud.k;
			var n = aMud.n;

			Func<double, double> legft11 = (r) => { return r / 2D * aPressureLoss; };
			Func<double, double> wr2pn = (r) => { return Math.Pow((legft11(r) - aMud.yp) / aMud.k, (1 + aMud.n) / aMud.n); };
			
			return 2 * K / aPressureLoss
				* (n / (n + 1))
				* (wr2pn(aDiameter / 2) - wr2pn(aDistance));
		}
		/// <summary>
		/// Bingham-form velocity grad/(4·PV)·(D² − r²) − τy/PV·(D/2 − r), using the mud's pv
		/// instead of k and n.
		/// </summary>
		public static double LocalVelocity_1(double aDistance, double aDiameter, Mud aMud, double aPressureLoss)
		{
			var K = aMud.k;
			var n = aMud.n;
			var PV = aMud.pv;
			return 1 / (4 * PV) * aPressureLoss * (Math.Pow(aDiameter, 2) - Math.Pow(aDistance, 2)) - aMud.yp / PV * (aDiameter / 2 - aDistance);
		}

		public static double Disk(double aDiameter)
		{
			return Math.PI * Math.Pow(aDiameter, 2) / 4;
		}

		/// <summary>
		/// Diameter of the circle with the same area, sqrt(4A/π).
		/// </summary>
		public static double EquivalentDiameter(double aArea)
		{
			return Math.Pow(4 * aArea / Math.PI, 0.5);
		}

		public static double Annulus(double aHoleDiameter, double aPipeOD)
		{
			return Disk(aHoleDiameter) - Disk(aPipeOD);
		}

		/// <summary>
		/// Open area above a bed whose height is measured from the hole bottom: the hole part above
		/// the bed minus the pipe part above it. aEccentricity becomes an offset as a fraction of
		/// half the clearance and lowers the pipe, whose bottom sits at (D − d)/2 − offset.
		/// Example: D = 0.2, d = 0.1, no bed and no offset give 0.0314 − 0.00785 = 0.0236, the full
		/// annulus.
		/// </summary>
		public static double FlowArea(double aHoleDiameter, double aPipeOD, double aEccentricity, double aBedHeight)
		{
			aEccentricity = (aHoleDiameter - aPipeOD) / 2 * aEccentricity;
			var lResult = Segment(aHoleDiameter / 2, aBedHeight - aHoleDiameter / 2);
			if (aPipeOD > 0)
			{
				var lS = Segment(aPipeOD / 2, aBedHeight - (aHoleDiameter - aPipeOD) / 2 + aEccentricity - aPipeOD / 2);
				lResult -= lS;
			}
			return lResult;
		}

		/// <summary>
		/// Area of the part of a circle lying above a chord at signed height aDistance from the
		/// centre. −R gives the whole circle, 0 gives half and +R gives nothing, and distances
		/// beyond ±R are clamped. Values within 0.001 of 0 count as exactly half.
		/// </summary>
		public static double Segment(double aRadius, double aDistance)
		{
			var lAlpha = Math.Min(Math.Abs(aDistance), Math.Abs(aRadius)) * (aDistance > 0.001 ? 1 : aDistance < -0.001 ? -1 : 0) / aRadius;
			lAlpha = Math.Acos(lAlpha) * 180 / Math.PI;
			lAlpha *= 2;
			return Math.PI * Math.Pow(aRadius, 2) / 360 * lAlpha - Math.Pow(aRadius, 2) / 2 * Math.Sin(lAlpha * Math.PI / 180);
		}

		/// <summary>
		/// 4·area over the wetted perimeter, or 0 when the perimeter is 0.001 or less. With a bed,
		/// the result is capped at the bed-free value, which one recursive call with height 0
		/// supplies.
		/// </summary>
		public static double HydraulicDiameter(double aHoleDiameter, double aPipeOD, double aEccentricity, double aBedHeight)
		{
			var lArea = FlowArea(aHoleDiameter, aPipeOD, aEccentricity, aBedHeight);
			var lWP = WettedPerimeter(aHoleDiameter, aPipeOD, aEccentricity, aBedHeight);
			var result = lWP > 0.001 ? 4 * lArea / lWP : 0;
			if (aBedHeight > 0)
			{
				var lDh = HydraulicDiameter(aHoleDiameter, aPipeOD, aEccentricity, 0);
				return Math.Min(result, lDh);
			}

			return result;
		}

		/// <summary>
		/// Perimeter in contact with flow above the bed: the hole arc above the bed, the bed chord,
		/// and the pipe. The pipe adds its full circumference while the bed is below the pipe
		/// bottom, only its exposed arc while the bed cuts it, and nothing once the bed is above
		/// it. Example: with no bed the result is πD + πd.
		/// </summary>
		public static double WettedPerimeter(double aHoleDiameter, double aPipeOD, double aEccentricity, double aBedHeight)
		{
			aEccentricity = (aHoleDiameter - aPipeOD) / 2 * aEccentricity;
			var lAlpha = Math.Acos((aHoleDiameter / 2 - aBedHeight) / (aHoleDiameter / 2));
			lAlpha = 360 - lAlpha * 180 / Math.PI * 2;
			var result = aHoleDiameter * lAlpha / 2 * Math.PI / 180;
			result += Math.Sqrt(Math.Pow(aHoleDiameter / 2, 2) - Math.Pow(Math.Abs(aHoleDiameter / 2 - aBedHeight), 2)) * 2;
			if (aBedHeight <= aHoleDiameter / 2 - aPipeOD / 2 - aEccentricity)
			{
				result += aPipeOD * Math.PI; //Первое условие
				return result;
			}
			if (aBedHeight > aHoleDiameter / 2 - aPipeOD / 2 - aEccentricity && aBedHeight < aHoleDiameter / 2 - aPipeOD / 2 - aEccentricity + aPipeOD)
			{
				aBedHeight = aBedHeight - (aHoleDiameter - aPipeOD) / 2 + aEccentricity;
				lAlpha = Math.Acos((aPipeOD / 2 - aBedHeight) / (aPipeOD / 2));
				lAlpha = 360 - lAlpha * 180 / Math.PI * 2;
				result += aPipeOD * lAlpha / 2 * Math.PI / 180;
				// The hole chord crosses the pipe, so the stretch of chord inside the pipe, which
				// touches no flow, is removed.
				result -= Math.Sqrt(Math.Pow(aPipeOD / 2, 2) - Math.Pow(Math.Abs(aPipeOD / 2 - aBedHeight), 2)) * 2;
				return result;
			}
			return result;
		}
	}
}
