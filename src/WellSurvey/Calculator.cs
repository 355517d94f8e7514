/*
 * Minimum-curvature geometry for a well path made of survey stations with measured depth,
 * inclination and azimuth in degrees. The segment methods convert to radians, fold angles with the
 * Normalize helpers and take the dogleg via DifferenceAzimuthR. The list overloads walk the
 * stations from aTop, scale a partial last segment and extend straight past the last station. All
 * members are static and share only the read-only constants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalcLibrary.WellSurvey
{
    public static class Calculator
    {
        /// <summary>
        /// Lengths below this count as zero: the list overloads and DoglegSurvey return early, and
        /// horizontal offsets whose square is under it come back as 0.
        /// </summary>
        public static readonly double ZeroLength = 0.01;
        public static readonly double Radian_0 = 0.0;
        public static readonly double Radian_90 = Math.PI / 2;
        public static readonly double Radian_180 = Math.PI;
        public static readonly double Radian_270 = Math.PI * 3 / 2;
        public static readonly double Radian_360 = Math.PI * 2;
        public static readonly double DegreeToRadian = Math.PI / 180.0;
        /// <summary>
        /// One thousandth of a degree in radians; a dogleg no larger than this is treated as
        /// straight, so the ratio factor stays 1 and 2/DL is not taken near zero.
        /// </summary>
        public static readonly double AccuracyAngle = Calculator.DegreeToRadian / 1000;
        /// <summary>
        /// Folds an inclination into [0, π) by whole steps of π; −π/6 becomes 5π/6 and exactly π
        /// becomes 0.
        /// </summary>
        public static double NormalizeZenithR(Double angle)
        {
            if (angle < 0)
            {
                while (angle < 0)
                    angle += Radian_180;
            }
            else if (angle >= Radian_180)
            {
                for (; angle >= Radian_180; angle -= Radian_180) ;
            }
            return angle;
        }
        /// <summary>
        /// Subtracts the declination, then folds into [0, 2π) by whole turns; −π/2 with no
        /// declination returns 3π/2.
        /// </summary>
        public static double NormalizeAzimuthR(Double angle, Double declination = 0.0)
        {
            var a = angle - declination;
            if (a < 0)
            {
                while (a < 0)
                    a += Radian_360;
            }
            else if (a >= Radian_360)
            {
                for (; a >= Radian_360; a -= Radian_360) ;
            }
            return a;
        }
        /// <summary>
        /// When one azimuth is in the first quadrant and the other in the fourth, adds a full turn
        /// so the mean falls across north. For example, 10° and 350° give (10+350+360)/2 = 360°,
        /// which is not folded back.
        /// </summary>
        public static double AverageAzimuthR(double angle1, double angle2, double declination = 0.0)
        {
            angle1 = NormalizeAzimuthR(angle1, declination);
            angle2 = NormalizeAzimuthR(angle2, declination);
            Double result;
            if (angle1 >= Radian_0 && angle1 < Radian_90 && angle2 >= Radian_270 && angle2 < Radian_360)
                result = angle2 + angle1 + Radian_360;
            else if (angle1 >= Radian_270 && angle1 < Radian_360 && angle2 >= Radian_0 && angle2 < Radian_90)
                result = angle2 + angle1 + Radian_360;
            else
                result = angle1 + angle2;
            return result / 2;
        }
        /// <summary>
        /// Signed angle1 − angle2, taken across north when the pair straddles it: 10° minus 350°
        /// gives 20°, and 350° minus 10° gives −20°.
        /// </summary>
        public static double DifferenceAzimuthR(double angle1, double angle2, double declination = 0.0)
        {
            angle1 = NormalizeAzimuthR(angle1, declination);
            angle2 = NormalizeAzimuthR(angle2, declination);
            Double result;
            if (angle1 >= Radian_0 && angle1 < Radian_90 && angle2 >= Radian_270 && angle2 < Radian_360)
                result = angle1 + Radian_360 - angle2;
            else if (angle1 >= Radian_270 && angle1 < Radian_360 && angle2 >= Radian_0 && angle2 < Radian_90)
                result = angle1 - (angle2 + Radian_360);
            else
                result = angle1 - angle2;
            return result;
        }
        /// <summary>
        /// DL is the dogleg angle from the spherical cosine formula, and 2/DL·tan(DL/2) is the
        /// ratio factor applied to the average of the end cosines. A vertical segment returns
        /// aLength; two horizontal stations return 0.
        /// </summary>
        public static double VerticalDisplacement(double aLength, double aSIncl, double aSAzim, double aEIncl, double aEAzim)
        {
            Double Cs = NormalizeZenithR(aSIncl * DegreeToRadian);
            Double Ce = NormalizeZenithR(aEIncl * DegreeToRadian);
            Double As = NormalizeAzimuthR(aSAzim * DegreeToRadian);
            Double Ae = NormalizeAzimuthR(aEAzim * DegreeToRadian);
            Double Rf = 1;

            Double DL = Math.Acos(Math.Cos(Ce - Cs) -
                Math.Sin(Ce) * Math.Sin(Cs) * (1 - Math.Cos(DifferenceAzimuthR(Ae, As))));
            if (Math.Abs(DL) > AccuracyAngle)
            {
                // Расчет коэффициента минимальной кривизны (Radius of Curvature Ratio Factor)
                Rf = 2 / DL * Math.Tan(DL / 2);
                if (Rf < 1) Rf = 1;
            }
            return Rf * (aLength / 2) * (Math.Cos(Cs) + Math.Cos(Ce));
        }
        /// <summary>
        /// Sums vertical depth from measured depth aTop to aTop + aDistance over stations in
        /// increasing depth. The first segment uses the first station's angles at both ends. An
        /// empty list or a distance under ZeroLength returns aDistance unchanged.
        /// </summary>
        public static double VerticalDisplacement(IList aList, double aTop, double aDistance)
        {
            if (aList.Count == 0 || aDistance < Calculator.ZeroLength)
                return aDistance;
            Double firstDepth = aTop;
            ISurvey prevStat = aList[0] as ISurvey;
            Double VD = 0.0;
            for (int i = 0; i < aList.Count; i++)
            {
                ISurvey currStat = aList[i] as ISurvey;
                Double v = VerticalDisplacement(currStat.Depth - firstDepth, prevStat.Angle,
                    prevStat.Azimuth, currStat.Angle, currStat.Azimuth);
                // Example: aTop 0, stations (100, 0°) and (200, 90°) on one azimuth, aDistance
                // 150. The first segment gives 100. The second gives 4/π·50 ≈ 63.66, scaled by
                // 50/100 to ≈ 31.83, for a total of ≈ 131.83.
                if (aDistance < (currStat.Depth - aTop))
                    v = v * (aDistance - (firstDepth - aTop)) / (currStat.Depth - firstDepth);
                VD += v;
                if (aDistance <= currStat.Depth - aTop) break;
                firstDepth = currStat.Depth;
                prevStat = currStat;
                if (i == aList.Count - 1)
                    VD += VerticalDisplacement(aDistance - (firstDepth - aTop), currStat.Angle,
                            currStat.Azimuth, currStat.Angle, currStat.Azimuth);
            }
            return Math.Max(0, VD);
        }
        /// <summary>
        /// Item1 sums the cosine-of-azimuth components and Item2 the sine components, each weighted
        /// by the sine of inclination.
        /// </summary>
        public static Tuple<double, double> HorizontalDisplacement(double aLength, double aSIncl, double aSAzim, double aEIncl, double aEAzim)
        {
            Double Cs = NormalizeZenithR(aSIncl * DegreeToRadian);
            Double Ce = NormalizeZenithR(aEIncl * DegreeToRadian);
            Double As = NormalizeAzimuthR(aSAzim * DegreeToRadian);
            Double Ae = NormalizeAzimuthR(aEAzim * DegreeToRadian);
            Double Rf = 1;

            Double DL = Math.Acos(Math.Cos(Ce - Cs) -
                Math.Sin(Ce) * Math.Sin(Cs) * (1 - Math.Cos(DifferenceAzimuthR(Ae, As))));
            if (Math.Abs(DL) > AccuracyAngle)
            {
                // Расчет коэффициента минимальной кривизны (Radius of Curvature Ratio Factor)
                Rf = 2 / DL * Math.Tan(DL / 2);
                if (Rf < 1) Rf = 1;
            }
            var eby = Rf * (aLength / 2) * (Math.Sin(Cs) * Math.Cos(As) +
                Math.Sin(Ce) * Math.Cos(Ae));
            var ebx = Rf * (aLength / 2) * (Math.Sin(Cs) * Math.Sin(As) +
                    Math.Sin(Ce) * Math.Sin(Ae));
            return new Tuple<double,double>(eby, ebx);
        }

        /// <summary>
        /// Returns the straight-line horizontal distance from the start, √(sx²+sy²), not the length
        /// along the path. An empty list or a short distance gives 0.
        /// </summary>
        public static double HorizontalDisplacement(IList aList, double aTop, double aDistance)
        {
            if (aList.Count == 0 || aDistance < Calculator.ZeroLength)
                return 0.0;
            Double firstDepth = aTop;
            ISurvey prevStat = aList[0] as ISurvey;
            Double sx = 0.0, sy = 0.0;
            for (int i = 0; i < aList.Count; i++)
            {
                ISurvey currStat = aList[i] as ISurvey;
                var v = HorizontalDisplacement(currStat.Depth - firstDepth, prevStat.Angle,
                    prevStat.Azimuth, currStat.Angle, currStat.Azimuth);
                double q = 1.0;
                if (aDistance < currStat.Depth - aTop)
                {
                    q = (aDistance - (firstDepth - aTop)) / (currStat.Depth - firstDepth);
                }
                sy += v.Item1 * q;
                sx += v.Item2 * q;
                if (aDistance <= currStat.Depth - aTop) break;
                firstDepth = currStat.Depth;
                prevStat = currStat;
                if (i == aList.Count - 1)
                {
                    v = HorizontalDisplacement(aDistance - (firstDepth - aTop), currStat.Angle,
                            currStat.Azimuth, currStat.Angle, currStat.Azimuth);
                    sy += v.Item1 * q;
                    sx += v.Item2 * q;
                }
            }
            var result = Math.Pow(sx, 2.0) + Math.Pow(sy, 2.0);
            return result > Calculator.ZeroLength ? Math.Sqrt(result) : 0.0;
        }

        /// <summary>
        /// Result is in radians per unit length. For example, inclination 0° to 3° on one azimuth
        /// over 30 gives 0.0524/30 ≈ 0.00175.
        /// </summary>
        public static double DoglegSurvey(double aDistance, double aSIncl, double aSAzim, double aEIncl, double aEAzim)
        {
            if (aDistance < ZeroLength) return 0.0;
            double Cs = NormalizeZenithR(aSIncl * DegreeToRadian);
            double Ce = NormalizeZenithR(aEIncl * DegreeToRadian);
            double As = NormalizeAzimuthR(aSAzim * DegreeToRadian);
            double Ae = NormalizeAzimuthR(aEAzim * DegreeToRadian);
            return Math.Acos(Math.Cos(Ce - Cs) -
                Math.Sin(Ce) * Math.Sin(Cs) * (1 - Math.Cos(DifferenceAzimuthR(Ae, As)))) / aDistance;
        }

        /// <summary>
        /// Interpolates linearly in depth between the first pair of stations whose lower station
        /// reaches aPoint.Depth. For 350° and 10° at the midpoint, the next azimuth becomes 350 +
        /// 20 = 370, and (370+350)/2 = 360 folds to 0. A point deeper than all stations copies the
        /// last one; an empty list gives 0 and 0.
        /// </summary>
        public static void CalcIntermediatePoint(IList aList, ISurvey aPoint)
        {
            ISurvey prevStat = aList.Count > 0 ? aList[0] as ISurvey : null;
            for (int i = 1; i < aList.Count; i++)
            {
                ISurvey nextStat = aList[i] as ISurvey;
                if (nextStat.Depth >= aPoint.Depth)
                {
                    aPoint.Angle = Math.Max(0, ((aPoint.Depth - prevStat.Depth) * nextStat.Angle +
                    (nextStat.Depth - aPoint.Depth) * prevStat.Angle) / (nextStat.Depth - prevStat.Depth));
                    double nextAzimuth = prevStat.Azimuth + DifferenceAzimuthR(nextStat.Azimuth * DegreeToRadian, prevStat.Azimuth * DegreeToRadian) / DegreeToRadian;
                    aPoint.Azimuth = NormalizeAzimuthR(((aPoint.Depth - prevStat.Depth) * nextAzimuth +
                    (nextStat.Depth - aPoint.Depth) * prevStat.Azimuth) / (nextStat.Depth - prevStat.Depth) * DegreeToRadian) / DegreeToRadian;
                    return;
                }
                prevStat = nextStat;
            }
            aPoint.Angle = prevStat != null ? prevStat.Angle : 0;
            aPoint.Azimuth = prevStat != null ? prevStat.Azimuth : 0;
        }
    }
}
