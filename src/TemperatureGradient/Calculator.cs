/*
 * Integrates depth-ordered gradient sections from the start depth down to aDepth. Each section's
 * gradient applies down to its Depth, and the last section extends further. A non-null
 * initialTemperature replaces the source's start value.
 */
using System;

namespace CalcLibrary.TemperatureGradient
{
    public class Calculator
    {
       /// <summary>
		/// расчет температурного градиента
		/// </summary>
		/// <param name="aDataSource">исходные данные для расчета</param>
		/// <param name="aDepth">глубина, на которой производится расчет</param>
		/// <param name="initialTemperature">начальная температура</param>
		/// <returns></returns>
		public static Double GetTemperatureAtDepth(IDataSource aDataSource, double aDepth, Double? initialTemperature)
		{
			Double temperature = initialTemperature.HasValue ? initialTemperature.Value : aDataSource.InitialTemperature;
			Double currentDepth = aDataSource.InitialDepth;
            if (aDepth <= currentDepth) return temperature; 
			if (aDataSource.Count > 0)
			{
				Double depth;
				for (int i = 0; i < aDataSource.Count; i++)
				{
					// Example: start 10 at depth 0, sections (100, 0.03) and (300, 0.02). Depth
					// 200 gives 10 + 100·0.03 + 100·0.02 = 15, and depth 400 gives 13 + 300·0.02 =
					// 19.
					if (aDepth < aDataSource[i].Depth || i == aDataSource.Count - 1)
						depth = aDepth;
					else
						depth = aDataSource[i].Depth;
					temperature = temperature + (depth - currentDepth) * aDataSource[i].Gradient;
					currentDepth = depth;
					if (aDepth <= aDataSource[i].Depth) break;
				}
			}
			return temperature;
		}
    }
}
