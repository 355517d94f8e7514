/*
 * Holds six viscometer readings, at 3, 6, 100, 200, 300 and 600 RPM. Static helpers copy, scale,
 * shift, round, take logs of, compare and index these readings. Most helpers change their argument
 * in place. ToArray, RPMs, getters and setters all use ascending RPM order, which ties array
 * positions to RPMs.
 */
using System;

namespace CalcLibrary.Hydraulic
{
    /// <summary>
    /// Класс, хранящий информацию о показаниях вискозиметра FANN 35
    /// </summary>
    public class RPMData : IRPMData
    {
        /// <summary>
        /// Returns all available values of RPM
        /// </summary>
        public static int[] RPMs = new int[] { 3, 6, 100, 200, 300, 600 };

        /// <summary>
        /// Копирует данные из одного объекта в другой
        /// </summary>
        /// <param name="aFrom">Объект источник</param>
        /// <param name="aTo">Объект получатель</param>
        public static void Write(IRPMData aFrom, IRPMData aTo)
        {
            // Copies all six readings field by field.
            aTo.R600 = aFrom.R600;
            aTo.R300 = aFrom.R300;
            aTo.R200 = aFrom.R200;
            aTo.R100 = aFrom.R100;
            aTo.R6 = aFrom.R6;
            aTo.R3 = aFrom.R3;
        }

        /// <summary>
        /// Scales every reading by the same factor, in place.
        /// </summary>
        public static void Mul(IRPMData aData, double aFactor)
        {
            aData.R600 *= aFactor;
            aData.R300 *= aFactor;
            aData.R200 *= aFactor;
            aData.R100 *= aFactor;
            aData.R6 *= aFactor;
            aData.R3 *= aFactor;
        }

        /// <summary>
        /// Sets each reading to its own RPM, for example R300 = 300.
        /// </summary>
        public static void FillWithRPM(IRPMData aData)
        {
            aData.R600 = 600;
            aData.R300 = 300;
            aData.R200 = 200;
            aData.R100 = 100;
            aData.R6 = 6;
            aData.R3 = 3;
        }

        /// <summary>
        /// Округляет данные в soData, member-wise
        /// </summary>
        /// <param name="aData">Данные для округления</param>
        /// <param name="aFactor">Число знаков после запятой</param>
        public static void Round(IRPMData aData, int aFactor)
        {
            aData.R600 = Math.Round(aData.R600, aFactor);
            aData.R300 = Math.Round(aData.R300, aFactor);
            aData.R200 = Math.Round(aData.R200, aFactor);
            aData.R100 = Math.Round(aData.R100, aFactor);
            aData.R6 = Math.Round(aData.R6, aFactor);
            aData.R3 = Math.Round(aData.R3, aFactor);
        }
        /// <summary>
        /// Заполняет RPMData натуральными логарифмами
        /// </summary>
        /// <param name="aData">Данные</param>
        public static void Ln(IRPMData aData)
        {
            // Replaces each reading by its natural log. Zero gives negative infinity, and a
            // negative reading gives NaN.
            aData.R600 = Math.Log(aData.R600);
            aData.R300 = Math.Log(aData.R300);
            aData.R200 = Math.Log(aData.R200);
            aData.R100 = Math.Log(aData.R100);
            aData.R6 = Math.Log(aData.R6);
            aData.R3 = Math.Log(aData.R3);
        }

        /// <summary>
        /// Adds the readings of aAddition at the matching RPMs.
        /// </summary>
        public static void Plus(IRPMData aData, IRPMData aAddition)
        {
            aData.R600 += aAddition.R600;
            aData.R300 += aAddition.R300;
            aData.R200 += aAddition.R200;
            aData.R100 += aAddition.R100;
            aData.R6 += aAddition.R6;
            aData.R3 += aAddition.R3;
        }
        /// <summary>
        /// Shifts every reading by the same amount. HershelBulkley passes −t0 to subtract the yield
        /// stress.
        /// </summary>
        public static void Plus(IRPMData aData, Double aAddition)
        {
            aData.R600 += aAddition;
            aData.R300 += aAddition;
            aData.R200 += aAddition;
            aData.R100 += aAddition;
            aData.R6 += aAddition;
            aData.R3 += aAddition;
        }

        /// <summary>
        /// Возвращает обьект как массив double
        /// </summary>
        public static double[] ToArray(IRPMData aData)
        {
            // Ascending RPM order, the same order as RPMs.
            return new double[] { aData.R3, aData.R6, aData.R100, aData.R200, aData.R300, aData.R600 };
        }

        public static Func<IRPMData, double>[] GetReadings = new Func<IRPMData, double>[0];
        /// <summary>
        /// Each getter and setter matches the entry of RPMs at the same index.
        /// </summary>
        private static Func<IRPMData, double>[] getters = new Func<IRPMData, double>[] { t => t.R3, t => t.R6, t => t.R100, t => t.R200, t => t.R300, t => t.R600 };
        private static Action<IRPMData, double>[] setters = new Action<IRPMData, double>[] { (t, v) => t.R3 = v, (t, v) => t.R6 = v, (t, v) => t.R100 = v, (t, v) => t.R200 = v, (t, v) => t.R300 = v, (t, v) => t.R600 = v };

        public static double Get(IRPMData data, int RPM)
        {
            // Array.IndexOf returns −1 for an RPM not in RPMs, and indexing with −1 throws
            // IndexOutOfRangeException.
            return getters[Array.IndexOf(RPMs, RPM)](data);
        }
        public static void Set(IRPMData data, int RPM, double value)
        {
            // Stores the value rounded to 4 decimal places.
            setters[Array.IndexOf(RPMs, RPM)](data, Math.Round(value, 4));
        }

        public static double GetSquareError(IRPMData aData1, IRPMData aData2)
        {
            // Returns the square root of the summed squared differences over all six readings. It
            // is a distance, not a mean. HBWeightedAvg uses it to rank fits.
            return Math.Sqrt(Math.Pow((aData1.R600 - aData2.R600), 2) + Math.Pow((aData1.R300 - aData2.R300), 2) + Math.Pow((aData1.R200 - aData2.R200), 2) + Math.Pow((aData1.R100 - aData2.R100), 2) + Math.Pow((aData1.R6 - aData2.R6), 2) + Math.Pow((aData1.R3 - aData2.R3), 2));
        }

        #region IRPMData Members

        public double R600 { get; set; }

        public double R300 { get; set; }

        public double R200 { get; set; }

        public double R100 { get; set; }

        public double R6 { get; set; }

        public double R3 { get; set; }

        public bool Equals(IRPMData aData1, IRPMData aData2)
        {
            // Compares both arguments exactly with ==; the current instance takes no part.
            return (aData1.R600 == aData2.R600) &&
             (aData1.R300 == aData2.R300) &&
             (aData1.R200 == aData2.R200) &&
             (aData1.R100 == aData2.R100) &&
             (aData1.R6 == aData2.R6) &&
             (aData1.R3 == aData2.R3);
        }

        #endregion
    }
}
