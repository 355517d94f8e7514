/*
 * Plain geometric areas: a disk from its diameter, an annulus as the difference of two disks, and
 * a circular segment cut off by a chord at a given distance from the centre.
 */
using System;
using System.Linq;

namespace CalcLibrary
{
    public static class Area
    {
        public static double Disk(double aDiameter)
        {
            return Math.PI * Math.Pow(aDiameter, 2) / 4;
        }

        public static double Annulus(double aHoleDiameter, double aPipeOD)
        {
            return Disk(aHoleDiameter) - Disk(aPipeOD);
        }

        /// <summary>
        /// The distance is clamped to the radius and divided by it to give the cosine of half the
        /// central angle, which is turned into the full angle θ in degrees; the result is πr²θ/360
        /// − r²/2·sin θ. With r = 1, distance 0 gives a half disk (π/2), distance r gives 0 and
        /// distance −r gives the full disk π.
        /// </summary>
        public static double Segment(double aRadius, double aDistance)
        {
            double s = Math.Min(Math.Abs(aDistance), Math.Abs(aRadius)) * Math.Sign(aDistance) / aRadius;
            s = Math.Acos(s) * 180 / Math.PI;
            s *= 2;
            return (Math.PI * Math.Pow(aRadius, 2) / 360) * s - Math.Pow(aRadius, 2) / 2 * Math.Sin(s * Math.PI / 180);
        }
    }
}
