/*
 * Fits a straight line y = ax + b to sample points by ordinary least squares, built from four
 * running sums.
 */
namespace CalcLibrary
{
    public static class LSR
    {
        /// <summary>
        /// Метод наименьших квадратов для нахождения коэффициентов линейной зависимости (y = ax + b)
        /// </summary>
        public static void Line(double[] aX, double[] aY, out double a, out double b)
        {
            double sumxy = 0;
            double sumy = 0;
            double sumx = 0;
            double sumxx = 0;
            for (int i = 0; i < aX.Length; i++)
            {
                sumxy += aX[i] * aY[i];
                sumx += aX[i];
                sumy += aY[i];
                sumxx += aX[i] * aX[i];
            }
            // Example: x {0,1,2} and y {1,3,5} give sums 3, 9, 13 and 5, so a = (39 − 27)/(15 − 9)
            // = 2 and b = 3 − 2 = 1. aY must be at least as long as aX, and identical x values
            // make the denominator zero.
            a = (aX.Length * sumxy - sumx * sumy) / (aX.Length * sumxx - sumx * sumx);
            b = sumy / aY.Length - a * sumx / aX.Length;
        }
    }
}
