using System;
using System.Collections.Generic;
using CalcLibrary.WellDesign;
using System.Collections;

namespace CalcLibrary.PVT
{
    public class Calculator
    {
        /// <summary>
        /// РАССЧИТАТЬ ЗНАЧЕНИЕ ИТОГОГО ОБЪЕМНОГО КОЭФФИЦИЕНТА 
        /// КЛЮЧЕВОЙ ПАРАМЕТР, КОТОРЫЙ ИСПОЛЬЗУЕТСЯ ДЛЯ ПРИВЕДЕНИЯ ТЕКУЩЕЙ ПЛОТНОСТИ
        /// ЖИДКОСТИ К ТОЙ ПЛОТНОСТИ ЖИДКОСТИ, КОТОРАЯ БЫЛА ПОЛУЧЕНА ДО НАЧАЛЕНИЯ ПРОЦЕССА БУРЕНИЯ
        /// НРАВИЛЬНЫЙ РАСЧЕТ ОКАЗЫВАЕТ СУЩЕСТВЕННОЕ ВЛИЯНИЕ НА РЕЗУЛЬТАТ ИТОГОВЫХ РАСЧЕТОВ ПРИ
        /// УСЛОВИИ ИСПОЛЬЗОВАНИЯ РАСПРЕДЕЛЕННЫХ ПАРАМЕТРОВ
        /// </summary>
        /// <param name="aFactors">коэффициенты полинома</param>
        /// <param name="aTemp">в град С от 10 град С до 176 град С</param>
        /// <param name="aPressure">в МПа (0...137,9 МПа)</param>
        /// <returns></returns>
        public static double FluidVolumeRatio(IFactors aFactors, Double aTemp, Double aPressure)
        {
            // если фактор не задан возвращаем 1. Т.е. напрямую 
            // (без приведения объемов жидкостей в соотвествии с
            // темп. и давлением на глубине)
            if (aFactors == null) return 1;
            //Коэффициент перевода из МПа в PSI
            aPressure = aPressure * 14.50377377;
            // Коэффициент перевода из градусов Цельсия в градусы Фаренгейта
            aTemp = (9 * aTemp + 160) / 5;
            return aFactors.A + aFactors.B * aTemp + aFactors.C * aPressure +
                aFactors.D * Math.Pow(aTemp, 2) + aFactors.E * Math.Pow(aPressure, 2) +
                aFactors.F * aTemp * aPressure + aFactors.G * Math.Pow(aTemp, 2) * aPressure +
                aFactors.H * Math.Pow(aPressure, 2) * aTemp + aFactors.I * Math.Pow(aPressure, 2) * Math.Pow(aTemp, 2);
        }

        public static Double SolidsVolumeRatio(Double aInitTemp, Double aInitPressure, Double aTemperature,
            Double aPressure, Double aThermalExpansion, Double aPressureCompressibility)
        {
            return (1 + aThermalExpansion * (aTemperature - aInitTemp)) *
                (1 + aPressureCompressibility * (aPressure - aInitPressure));
        }

        /// <summary>
        /// Рассчет плотности жидкости
        /// </summary>
        /// <param name="aMudData">данные по жидкости</param>
        /// <param name="aPressure">давление, при котором производится расчет в МПа. Обозначение в программе 
        /// экселевского файла задачи - AP_Corr,AT_Corr</param>
        /// <param name="aTemperature">температура, при которой производится расчет в гр.Цельсия.Обозначение в программе 
        /// экселевского файла задачи - AP_Corr,AT_Corr</param>
        /// <returns>плотность жидкости при заданных давлении и температуре</returns>
        public static Double CalculateDensity(IMudData aMudData, Double aPressure, Double aTemperature)
        {
            Double tmpRo = aMudData.OilVolumeFraction * 100;
			Double tmp_Ro_Oil = tmpRo != 0 ? aMudData.OilDensity : 0;
			IFactors tmp_Kr_Oil = tmpRo != 0 ? aMudData.OilFactors : null;
			if (tmpRo > 0 && tmp_Kr_Oil == null) 
				throw new ApplicationException(CalcLibrary.Properties.Resources.err_fmt_OilFactorsNotFound);

			Double tmpB = aMudData.BrineVolumeFraction * 100;
			Double tmp_Ro_Brine;
			if (tmpB == 0) 
				tmp_Ro_Brine = 0; 
			else {
				tmp_Ro_Brine = aMudData.BrineDensity;
				}
		    IFactors tmp_KrBr = tmpB != 0 ? aMudData.BrineFactors : null; 
			if (tmpB > 0 && tmp_KrBr == null) 
				throw new ApplicationException(CalcLibrary.Properties.Resources.err_fmt_BrineFactorsNotFound);

			Double tmpS = 100 - tmpB - tmpRo;
			Double tmp_Ro_Solids = tmpS > 0 ? aMudData.SolidsInitialDensity : 0;
            Double tmpThermicExpansion = tmpS > 0 ? aMudData.ThermalExpansion : 0;
			Double tmpCompressibility = tmpS > 0 ? aMudData.PressureCompressibility : 0;

			// Объемные коэффициенты для "Начальных условий"
			Double tmpV = FluidVolumeRatio(tmp_Kr_Oil, aMudData.Temperature, aMudData.Pressure);
			tmpRo = tmpRo / tmpV;
			tmp_Ro_Oil = tmp_Ro_Oil * tmpV; 
			tmpV = FluidVolumeRatio(tmp_KrBr, aMudData.Temperature, aMudData.Pressure);
			tmpB = tmpB / tmpV;
			tmp_Ro_Brine = tmp_Ro_Brine * tmpV;
			tmpV = SolidsVolumeRatio(10.0, 0.0, aMudData.Temperature, aMudData.Pressure, tmpThermicExpansion, tmpCompressibility);
			tmpS = tmpS / tmpV;
			tmp_Ro_Solids = tmp_Ro_Solids * tmpV;
			Double tmpR = tmpRo * tmp_Ro_Oil + tmpB * tmp_Ro_Brine + tmp_Ro_Solids * tmpS;
			
			// Объемные коэффициенты для "условий на глубине" 
			Double tmpKrBrine = FluidVolumeRatio(tmp_KrBr, aTemperature, aPressure);
			Double tmpKrOil = FluidVolumeRatio(tmp_Kr_Oil, aTemperature, aPressure);
			Double tmpKrSolidsRatio = SolidsVolumeRatio(10.0, 0.0, aTemperature, aPressure, tmpThermicExpansion, tmpCompressibility);
			return tmpR / (tmpRo * tmpKrOil + tmpB * tmpKrBrine + tmpS * tmpKrSolidsRatio);
        }
        #region calculations
        ///////////////////////////////////////////////////////////////////////
        ///////////////////////  ОСНОВНЫЕ РАСЧЕТЫ /////////////////////////////
        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Расчет параметров скважины: давления, плотности и ESD по точкам
        /// </summary>
        /// <param name="aList">список точек расчета</param>
        /// <param name="aGetMudData">получение данных по жидкости для точки</param>
        /// <param name="aCuttingsSpGr">удельный вес шлама</param>
        /// <param name="UseHTHP">учитывать давление и температуру при расчете плотности</param>
        public static void Execute(IList aList, GetMudData aGetMudData,
            double aCuttingsSpGr, Boolean UseHTHP )
        {
            Double esd = 0;
            for (int i = 0; i < aList.Count; i++)
            {
                IItem item = aList[i] as IItem;
                IMudData mudData = aGetMudData(item);
                if (mudData == null) throw new ApplicationException
                    (String.Format(CalcLibrary.Properties.Resources.err_fmt_MudPropNotFound, item));
                if (i > 0)
                    item.Pressure = (aList[i - 1] as IItem).Pressure +
                        ESDToPressure(esd,
                        item.Depth - (aList[i - 1] as IItem).Depth) * 0.01;
                if (UseHTHP)
                    item.Density = CalculateDensity(mudData, item.Pressure, item.Temperature);
                else
                    item.Density = mudData.MudWeigth;
                if (item.CuttingsVol > 0)
                    esd = (item.Density * (100 - item.CuttingsVol) + aCuttingsSpGr * 1000 * item.CuttingsVol)
                    / 100;
                else
                    esd = item.Density;
                if (i == 0)
                    item.ESD = esd;
                else
                    item.ESD = PressureToESD((item.Pressure - 1) * 100,
                        item.Depth - (aList[0] as IItem).Depth);
                if (i == 1) (aList[0] as IItem).ESD = item.ESD;
            }
        }

        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Перевод из ESD в давление
        /// </summary>
        /// <param name="aESD"></param>
        /// <returns></returns>
        public static Double ESDToPressure(Double aESD, Double aTVD)
        {
            return aESD * 9.8 * aTVD / 1000;
        }

        /// <summary>
        /// Перевод из давления в ESD
        /// </summary>
        /// <param name="aPressure"></param>
        /// <returns></returns>
        public static Double PressureToESD(Double aPressure, Double aTVD)
        {
            if (aTVD == 0) return 0;
            return aPressure / 9.8 / aTVD * 1000;
        }
        #endregion
    }
}
