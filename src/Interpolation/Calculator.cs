/*
 * Provides linear and bilinear interpolation on doubles, plus a list extension that looks up a
 * tabulated value by argument. GetIntermediate brackets the sought argument and passes the two
 * neighbouring points to Linear. Bilinear chains three Linear calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalcLibrary.Interpolation
{
    /// <summary>
    /// Интерполяция
    /// </summary>
    public static class Calculator
    {
        /// <summary>
        /// Расчет линейной интерполяции
        /// </summary>
        /// <param name="x1">Значение 1 аргумента</param>
        /// <param name="y1">Значение 1 функции</param>
        /// <param name="x2">Значение 2 аргумента</param>
        /// <param name="y2">Значение 2 функции</param>
        /// <param name="x">Аргумент</param>
        public static double Linear(double x1, double y1, double x2, double y2, double x)
        {
            // Each end value is weighted by the distance to the other end, and an x outside x1..x2
            // extrapolates along the same line. Example: (0,10) and (10,20) at x = 5 give (20·5 +
            // 10·5)/10 = 15. Equal x1 and x2 divide a double by zero, which gives infinity or NaN
            // rather than an exception.
            return (y2 * (x - x1) + y1 * (x2 - x)) / (x2 - x1);
        }

        /// <summary>
        /// Билинейная экстраполяция
        /// </summary>
        /// <param name="x1">Значение 1 аргумента</param>
        /// <param name="x2">Значение 2 аргумента</param>
        /// <param name="y1">Значение 1 аргумента</param>
        /// <param name="y2">Значение 2 аргумента</param>
        /// <param name="f1">Значение 1 функции</param>
        /// <param name="f2">Значение 2 функции</param>
        /// <param name="f3">Значение 3 функции</param>
        /// <param name="f4">Значение 4 функции</param>
        /// <param name="x">Значение</param>
        /// <param name="y">Значение</param>
        /// <returns></returns>
        public static double Bilinear(double x1, double x2, double y1, double y2, double f1, double f2, double f3, double f4, double x, double y)
        {
            // f1 and f2 are the values at y1, and f3 and f4 are the values at y2. Each pair is
            // interpolated along x first, then the two results along y.
            double f12 = Linear(x1, f1, x2, f2, x);
            double f34 = Linear(x1, f3, x2, f4, x);
            return Linear(y1, f12, y2, f34, y);
        }

        /// <summary>
        /// Вычисляет значение в массиве соответствующее введеному аргументу, если такого аргумента нет, то выполняется
        /// линейная интерполяция.
        /// </summary>
        /// <param name="aArgument">Значения аргументов</param>
        /// <param name="aValue">Значения функции</param>
        /// <param name="aSoughtFor">Аргумент</param>
        /// <returns></returns>
        public static double GetIntermediate<T>(this IList<T> aList, Func<T, double> aArgument, Func<T, double> aValue, double aSoughtFor)
        {
            // The last entry's value is the fallback when the sought argument lies beyond every
            // entry, so lookups clamp at the top of the table. An empty list of reference items
            // gives 0.
            double result = aList.LastOrDefault() != null ? aValue(aList.LastOrDefault()) : 0;

            for (int i = 1; i < aList.Count; i++)
            {
                // Arguments must ascend. A value below the first argument still stops at i = 1 and
                // extrapolates from the first two points. Example: arguments 0, 10, 20 with values
                // 0, 100, 400 and 15 sought stop at i = 2 and give 250.
                if (aArgument(aList[i]) >= aSoughtFor)
                {
                    double val1 = aValue(aList[i - 1]);
                    double val2 = aValue(aList[i]);
                    result = Linear(aArgument(aList[i - 1]), val1, aArgument(aList[i]), val2, aSoughtFor);
                    break;
                }
            }
            return result;
        }
    }
}
