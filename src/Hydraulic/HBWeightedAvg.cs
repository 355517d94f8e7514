/*
 * Fits Hershel Bulkley factors by sweeping candidate yield stresses. For each candidate it fits n
 * and ln k with a stress-weighted least-squares line in log-log space, and keeps the candidate
 * whose predicted readings come closest to the measured ones.
 */
using System;
using System.Linq;
using CalcLibrary;

namespace CalcLibrary.Hydraulic
{
    /// <summary>
    /// HB Weighted average class
    /// </summary>
    public class HBWeightedAvg : HershelBulkley
    {

        /// <summary>
        /// Фабричный метод возвращающий оценочные параметры для расчетов по методу HB с использованием метода взвешенных средних
        /// </summary>
        public override object GetRHFactors(IRPMData aFannData)
        {

            RPMData newReading = new RPMData();
            var res = new HershelBulkley.Factors();
            var error = double.MaxValue;
            var readings = RPMData.ToArray(GetShearRate());
            for (int c = 0; c < 6; c++)
                readings[c] = Math.Log(readings[c]);
            // The yield stress steps by 0.01 from 0 to just below 100. Once it passes the smallest
            // stress, Math.Log returns NaN, which fails the sn < error test and ends the loop.
            for (double arFact = 0; arFact < 100; arFact += 0.01)
            {
                var stress = RPMData.ToArray(GetShearStress(aFannData));
                for (int c = 0; c < 6; c++) stress[c] -= arFact;
                var An = new double[6]; for (int c = 0; c < 6; c++) An[c] = readings[c] * stress[c];
                var Bn = new double[6]; for (int c = 0; c < 6; c++) Bn[c] = stress[c] * Math.Log(stress[c]);
                var Cn = new double[6]; for (int c = 0; c < 6; c++) Cn[c] = Bn[c] * readings[c];
                var Dn = new double[6]; for (int c = 0; c < 6; c++) Dn[c] = readings[c] * An[c];
                // With weights w = shifted stress, x = ln rate and y = w: n = (Σwx·Σw ln y −
                // Σw·Σwx ln y) / ((Σwx)² − Σw·Σwx²).
                var n = (An.Sum() * Bn.Sum() - stress.Sum() * Cn.Sum()) / (An.Sum() * An.Sum() - stress.Sum() * Dn.Sum());
                var lnK = (Bn.Sum() - n * An.Sum()) / stress.Sum();
                CalcRheology(new HershelBulkley.Factors() { t0 = arFact, n = n, lnk = lnK }, newReading, null);
                var sn = RPMData.GetSquareError(aFannData, newReading);
                // The sweep stops at the first candidate that does not improve, so it returns the
                // first local minimum of the error.
                if (!(sn < error))
                    break;
                res.lnk = lnK;
                res.n = n;
                res.t0 = arFact;
                error = sn;
            }
            // All three are still zero only when no candidate ever lowered the error, for example
            // when the first fit already gives NaN.
            if (res.lnk == 0 && res.n == 0 && res.t0 == 0)
                throw new HydraulicMethodException(CalcLibrary.Properties.Resources.ImpossibleToCalculateCoefficientsNKTau0);
            return res;
        }
        /// <summary>
        /// Human readable name of hydraulic method
        /// </summary>
        public override string Name
        {
            get { return "Hershel Bulkley (weighted avg.)"; }
        }
    }
}
