/*
 * Weighted averaging over any sequence, and piecewise-linear lookup in a list ordered by argument.
 * Both read item fields through caller-supplied selector delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalcLibrary.Interpolation;

namespace CalcLibrary
{
    public static class Statistics
    {
        public static double GetWeightedAvg<T>(IEnumerable<T> aDataSet, Func<T, double> aWeight, Func<T, double> aValue)
        {
            double sumValueWeight = 0;
            double sumWeight = 0;
            foreach (T item in aDataSet)
            {
                // Each item calls aWeight twice and aValue once. Weights 1 and 3 with values 10
                // and 20 give 70/4 = 17.5; an empty sequence or a non-positive weight total
                // returns 0.
                sumValueWeight += aWeight(item) * aValue(item);
                sumWeight += aWeight(item);
            }
            if (sumWeight > 0)
                return sumValueWeight / sumWeight;
            return 0;
        }

        /// <summary>
        /// Нахождение интерполированного снчения по списку
        /// </summary>
        /// <param name="aArgument">Аргумент</param>
        /// <param name="aValue">Значение</param>
        /// <param name="aList">Список</param>
        /// <param name="aSoughtFor">Значение аргумента, для которого надо вычислить значение</param>
        /// <returns>Значение</returns>
        public static double GetIntermediate<T>(IList<T> aList, Func<T, double> aArgument, Func<T, double> aValue, double aSoughtFor)
        {
            // Starts from the last item's value, which is the result when aSoughtFor lies beyond
            // every argument or the list has one element. For reference types, an empty list gives
            // 0.
            double val = aList.LastOrDefault() != null ? aValue(aList.LastOrDefault()) : 0;
            for (int i = 1; i < aList.Count; i++)
            {
                // Takes the first item from index 1 whose argument reaches aSoughtFor and passes
                // it with its predecessor to Interpolation.Calculator.Linear. A target at or below
                // the second argument therefore always uses the first two points, and the list
                // must be sorted ascending by argument.
                if (aArgument(aList[i]) >= aSoughtFor)
                {
                    double val1 = aValue(aList[i - 1]);
                    double val2 = aValue(aList[i]);
                    val = Interpolation.Calculator.Linear(aArgument(aList[i - 1]), val1, aArgument(aList[i]), val2, aSoughtFor);
                    break;
                }
            }
            return val;
        }
    }
}
