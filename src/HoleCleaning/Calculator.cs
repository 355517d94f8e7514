using System;
using static CalcLibrary.Converter;
using CalcLibrary.Hydraulic;
using CalcLibrary.HoleCleaning;
using CalcLibrary;
using CalcLibrary.Properties;

namespace CalcLibrary.HoleCleaning
{
	public static class Calculator
	{
		/// <summary>
		/// Расчет коэффициента выноса шлама
		/// </summary>
		/// <param name="aAnnularVelocity">Кольцевая скорость потока бурового раствора, м/сек</param>
		/// <param name="aSlipVelocity">Скорость скольжения (проскальзывания), м/сек </param>
		/// <param name="aAngle">Угол наклона скважины, градусы</param>
		/// <returns></returns>
		public static double TransportEffecienty(double aAnnularVelocity, double aSlipVelocity, double aAngle)
		{
            if (aAnnularVelocity == 0) return 0;
			return (aAnnularVelocity * Math.Cos(Angle.Degree_To_Radian(aAngle)) - aSlipVelocity) / aAnnularVelocity * 100;
		}

        /// <summary>
        /// Расчет концентрации шлама
        /// </summary>
        /// <param name="aROP">Механическая скорость бурения, м/час</param>
        /// <param name="aHoleID">Диаметр скважины, мм</param>
        /// <param name="aFlowRate">Расход бурового раствора, л/мин</param>
        /// <returns></returns>
        public static double GetFeedingConcentration(double aROP, double aHoleID, double aFlowRate)
		{
            if (aFlowRate == 0) return 0;
			return Area.Disk(aHoleID / 1000.0) * aROP / 60.0 * 100.0 / aFlowRate;
		}

        /// <summary>
        /// Расчет концентрации шлама
        /// </summary>
        /// <param name="aROP">Механическая скорость бурения, м/час</param>
        /// <param name="aHoleID">Диаметр скважины, мм</param>
        /// <param name="aFlowRate">Расход бурового раствора, л/мин</param>
        /// <param name="aTransportEffecienty">Коэффициент выноса шлама</param>
        /// <returns></returns>
        public static double GetCuttingConcentration(double aROP, double aHoleID, double aFlowRate, double aTransportEffecienty)
		{
            if ((aFlowRate == 0) || (aTransportEffecienty <= 0)) return 0;
			return Area.Disk(aHoleID / 1000.0) * aROP / 60.0 * 10000.0 / (aFlowRate * aTransportEffecienty);
		}

		/// <summary>
		/// Вычисление базового индекса очистки скважины
		/// </summary>
		/// <param name="aVelocity">Скорость потока бурового раствора, м/сек</param>
		/// <param name="aFann600">Показатели Фанна 600 об/мин</param>
		/// <param name="aFann300">Показатели Фанна 300 об/мин</param>
		/// <param name="aMudWeight">Плотность бурового раствора, кгм/м3</param>
		/// <returns></returns>
		public static double GetCCI(double aVelocity, double aMudWeight, double aFann600, double aFann300)
		{
			double pv = Hydraulic.Calculator.Rheology.GetPV(aFann600, aFann300);
			double yp = Hydraulic.Calculator.Rheology.GetYP(aFann600, aFann300);
			return GetCCI_PVYP(aVelocity, aMudWeight, pv, yp);
		}

		/// <summary>
		/// Вычисление базового индекса очистки скважины
		/// </summary>
		/// <param name="aVelocity">Скорость потока бурового раствора, м/сек</param>
		/// <param name="aPV"></param>
		/// <param name="aYP"></param>
		/// <param name="aMudWeight">Плотность бурового раствора, кгм/м3</param>
		/// <returns></returns>
		public static double GetCCI_PVYP(double aVelocity, double aMudWeight, double aPV, double aYP)
		{
			aYP = Pressure.kPa_tp_lbf100ft2(aYP);
			aMudWeight = Density.kgm3_to_ppg(aMudWeight);
			aVelocity = Speed.mpm_to_ftps(aVelocity) * 60.0;
			double n = 3.322 * Math.Log10((2.0 * aPV + aYP) / (aPV + aYP));
			return Math.Round(Math.Pow(511.0, 1.0 - n) * (aPV + aYP) * aMudWeight * aVelocity / 400000.0, 2);
		}

        /// <summary>
        /// Группа функции для расчета скорости сноса бурового шлама
        /// </summary>
        public static class SettlingVelocity
		{
			private static double mudWeight;
            private static double sphericity;
            private static IRPMData fannReadings;
			private static double cuttingsSize;
            private static double cuttingsDensity;
            private static Func<double, double> model;
			static double ChienCorrelation(double aVelocity)
			{
                return Math.Pow(aVelocity, 2) + 4.458 * Math.Exp(5.03 * sphericity) * (model(aVelocity) / (cuttingsSize * mudWeight)) 
                    * aVelocity - 19.449 * Math.Exp(5.03 * sphericity) * cuttingsSize * (cuttingsDensity / mudWeight - 1.0);
			}

			static double EF_Bingham(double aVelocity)
			{
                double sum = 0.1 * (fannReadings.R6 - fannReadings.R3);
                return 0.511 * (2.0 * fannReadings.R3 - fannReadings.R6) / aVelocity + sum;
			}

			static double EF_PowerLaw(double aVelocity)
			{
                double n = 3.322 * Math.Log10(fannReadings.R6 / fannReadings.R3);
                return 0.511 * fannReadings.R6 / Math.Pow(10.212, n) * Math.Pow(aVelocity / cuttingsSize, n - 1);
			}


            /// <summary>
            /// Решение нелинейного уравнения методом Секущих
            /// </summary>
            /// <param name="aFunction">Функция</param>
            /// <param name="xa">Начальная точка a</param>
            /// <param name="xb">Начальная точка b</param>
            /// <param name="epsilon">Точность</param>
            /// <returns></returns>
            public static double Secant(Func<double,double> aFunction, double xa, double xb, double epsilon = 1E-5)
            {
                double xd;
                double xc = 0.0;
                if (aFunction(xa) * aFunction(xb) >= 0) throw new ArgumentException(Resources.ImpossibleToFindSolutionForGivenRange);
                int i = 0;
                do
                {
                    xd = xc;
                    //Вычисление нового приближения по методу секущих
                    xc = xb - aFunction(xb) * (xb - xa) / (aFunction(xb) - aFunction(xa));
                    /*если начальные значения верны, то*/
                    if (aFunction(xc) * aFunction(xa) > 0) xa = xc; else xb = xc;
                    i++;
                } while ((Math.Abs(xc - xd) > epsilon) && ((xb - xa) > epsilon) && (i < 1000));
                return xc;
            }


            /// <summary>
            /// Расчет скорости осаждения по модели "Чиен"
            /// </summary>
            /// <param name="aMudWeight"></param>
            /// <param name="aFannReadings"></param>
            /// <param name="aCuttingsSpGr"></param>
            /// <param name="aCuttingsSize"></param>
            /// <param name="aSphericity"></param>
            /// <returns></returns>
            public static double Chien(double aMudWeight, IRPMData aFannReadings, double aCuttingsSpGr, double aCuttingsSize, double aSphericity)
			{
				//properties are given for cutting->sandstone, mud->caco3,
				//for others values of sphericuty needed the sphericty can be defined in options of main form!!!
				mudWeight = aMudWeight / 1000.0;
				cuttingsSize = Length.mm_To_cm(aCuttingsSize);
				sphericity = aSphericity;
				cuttingsDensity = aCuttingsSpGr;
				model = EF_PowerLaw;
				fannReadings = aFannReadings;
                return Speed.cmps_to_mpm(Secant(ChienCorrelation, 0.001, 400.0, 0.001));
			}

			public static double ItterationsMethod(double aMudWeight, double aFann100, double aFann3, double aParticleSize, double aParticalDensity)
			{
				double n = 0.657 * Math.Log10(aFann100 / aFann3);
				double K = 5.109 * aFann100 / Math.Pow(170.2, n);
				double lastVs = 1;
				double Vs = 0;
				double diameter = Length.mm_To_in(aParticleSize);
				double ps = Density.kgm3_to_ppg(aParticalDensity);
				double pm = Density.kgm3_to_ppg(aMudWeight);
				for (int i = 0; i <= 15; i++)
				{
					double va1 = 12 * lastVs / diameter;
					double RePc = 100.0 * K * Math.Pow(va1, n - 1);
					Vs = 0.01294 * RePc / pm / diameter * (Math.Sqrt(1 + 17106.53 * diameter * (ps / pm - 1) * Math.Pow(diameter * pm / RePc, 2)) - 1);
					if (Vs == lastVs || Vs == 0)
						break;
					lastVs = Vs;
				}
                return Speed.ftps_to_mpm(Vs);
			}

			/// <summary>
			/// Модель Лапейрауза
			/// </summary>
			/// <param name="aMudWeight">Плотность бурового раствора, кг/м3</param>
			/// <param name="aFann600"></param>
			/// <param name="aFann300"></param>
            /// <param name="aParticleSize">Размер бурового шлама, мм</param>
			/// <param name="aParticalDensity">Плотность бурового шлама, кг/м3</param>
			/// <param name="aHoleID">Диаметр скважины, мм</param>
			/// <param name="aPipeID">Диаметр бурильных труб, мм</param>
            /// <param name="aFlowRate">Расход бурового раствора, л/мин</param>
			/// <returns>Скорость осаждения, м/мин</returns>
            public static double Lapeyrouse(double aMudWeight, double aFann600, double aFann300, double aParticleSize, double aParticalDensity, double aHoleID, double aPipeID, double aFlowRate)
            {
                if (aParticalDensity <= aMudWeight) return 0;
                if (aHoleID <= aPipeID) throw new ApplicationException(Resources.HoleDiameterGThOuterDiameterOfPipe);
                if (!(aFann300 > 0 && aFann600 > aFann300)) throw new ApplicationException(Resources.FR600GTh300GThZero);
                double n = 3.32 * Math.Log10(aFann600 / aFann300);
                double K = aFann300 / Math.Pow(511, n);
                double Va = AnnularSection.Velocity(aHoleID, aPipeID, aFlowRate);
                Va = Speed.mpm_to_ftps(Va) * 60.0;
                aHoleID = Length.mm_To_in(aHoleID);
                aPipeID = Length.mm_To_in(aPipeID);
                aMudWeight = Density.kgm3_to_ppg(aMudWeight);
                double Vs = Math.Pow(2.4 * Va / (aHoleID - aPipeID)* (2 * n + 1) / (3 * n), n) * (200 * K * (aHoleID - aPipeID))/ Va;
                aParticalDensity = Density.kgm3_to_ppg(aParticalDensity);
                aParticleSize = Length.mm_To_in(aParticleSize);
                Vs = Math.Pow(aParticalDensity - aMudWeight, 0.667) * 175 * aParticleSize / Math.Pow(aMudWeight, 0.333) / Math.Pow(Vs, 0.333);
                return Speed.ftps_to_mpm(Vs / 60);
            }
		}

		public static class ThreeSegments
		{
			public struct Input
			{
				public double MudWeight
				{
					get;
					set;
				}
				public IRPMData FannReadings
				{
					get;
					set;
				}
				public double CuttingsSpGr
				{
					get;
					set;
				}
				public double CuttingsSize
				{
					get;
					set;
				}
				public double CuttingsSphericity
				{
					get;
					set;
				}
				public double FlowRate
				{
					get;
					set;
				}
				public double BitSize
				{
					get;
					set;
				}
				public double HoleDiameter
				{
					get;
					set;
				}
				public double PipeOD
				{
					get;
					set;
				}
				public double Eccentricity
				{
					get;
					set;
				}
				public double HoleAngle
				{
					get;
					set;
				}
				public double ROP
				{
					get;
					set;
				}
			}

			public struct Output
			{
				/// <summary>
				/// Скорость проскальзывания , м/мин
				/// </summary>
				public double SettlingVelocity
				{
					get;
					set;
				}
				/// <summary>
				/// Осевая скорость потока бурового раствора в сечении между бурильными трубами и стенкой скважины, м/мин
				/// </summary>
				public double AnnulusVelocity
				{
					get;
					set;
				}
				/// <summary>
				/// Коэффициент выноса шлама из скважины, %
				/// </summary>
				public double TransportRatio
				{
					get;
					set;
				}

				/// <summary>
				/// Высота неподвижного слоя бурового шлама в стволе скважины, мм
				/// </summary>
				public double StaticBedHeight
				{
					get;
					set;
				}
				/// <summary>
				/// Высота подвижного слоя бурового шлама в стволе скважины, мм
				/// </summary>
				public double MovingBedHeight
				{
					get;
					set;
				}
				/// <summary>
				/// Концентрация шлама в стволе скважины, %
				/// </summary>
				public double CuttingsConcentration
				{
					get;
					set;
				}
			}

            /// <summary>
            /// Расчет параметров уноса бурового шлама из скважины
            /// </summary>
            /// <param name="aData"></param>
            /// <returns>Скорость проскальзывания (м/мин), скорость потока бурового раствора (м/мин), коэффициент уноса (%)</returns>
            public static Output Execute(Input aData)
			{
				Output result = new Output();
				if (aData.HoleAngle < 30)
				{
                    result.SettlingVelocity = SettlingVelocity.Chien(aData.MudWeight, aData.FannReadings, aData.CuttingsSpGr, aData.CuttingsSize, aData.CuttingsSphericity);
                    result.AnnulusVelocity = Hydraulic.Calculator.GetVelocity(Area.Annulus(aData.HoleDiameter, aData.PipeOD) / 1000000.0, aData.FlowRate);
					result.TransportRatio = Math.Round(Calculator.TransportEffecienty(result.AnnulusVelocity, result.SettlingVelocity, aData.HoleAngle) / 100, 2);
                    result.CuttingsConcentration = Calculator.GetCuttingConcentration(aData.ROP, aData.BitSize, aData.FlowRate, result.TransportRatio * 100);
				}
                else
                {
                    CalcCh calcCh = new CalcCh();
                    calcCh.mudWeight = aData.MudWeight / 1000;
                    calcCh.R6 = aData.FannReadings.R6;
                    calcCh.R3 = aData.FannReadings.R3;
                    calcCh.sphericity = aData.CuttingsSphericity;
                    calcCh.cuttingsSize = aData.CuttingsSize / 1000;
                    calcCh.cuttingsDensity = aData.CuttingsSpGr;
                    calcCh.Dh = aData.HoleDiameter / 1000;
                    calcCh.Dp = aData.PipeOD / 1000;
                    calcCh.Angle = aData.HoleAngle;
                    calcCh.Qin = aData.FlowRate / 60;
                    calcCh.ROP = aData.ROP / 3600;
                    calcCh.bitSize = aData.BitSize / 1000;
                    calcCh.eccentricity = aData.Eccentricity / 100;
					if (calcCh.iterations(30, 300, 0.001) == 0)
						calcCh.iterations(10, 1000, 0.001);
                    result.StaticBedHeight = calcCh.StaticBedHeight * 1000;
                    result.MovingBedHeight = calcCh.MovingBedHeight * 1000;
                    result.SettlingVelocity = SettlingVelocity.Chien(aData.MudWeight, aData.FannReadings, aData.CuttingsSpGr, aData.CuttingsSize, aData.CuttingsSphericity);
                    result.AnnulusVelocity = Hydraulic.Calculator.GetVelocity(HCTS.Calculator.FlowArea(aData.HoleDiameter, aData.PipeOD, aData.Eccentricity, 
                        result.StaticBedHeight + result.MovingBedHeight) / 1000000.0, aData.FlowRate);
                    result.TransportRatio = Math.Round(Calculator.TransportEffecienty(result.AnnulusVelocity, result.SettlingVelocity, aData.HoleAngle) / 100, 2);
                    return result;
                }
				return result;
			}
		}
	}
}
