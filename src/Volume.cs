/*
 * Cross-section areas and volumes of cylinders, annular cylinders and cone frustums. Diameters at
 * or below MinDiameter count as zero area.
 */
using System;

namespace CalcLibrary
{
    public static class Volume
    {
        public const double MinDiameter = 0.0001;

        public static double Square(double aID)
        {
            // The negated comparison also sends NaN to 0.
            if(!(aID > MinDiameter))
                return 0;
            return Math.PI * Math.Pow(aID / 2, 2);
        }
        /// <summary>
        /// S = (pi*D<sup>2</sup>-pi*d<sup>2</sup>)/4
        /// </summary>
        public static double Square(double aOD, double aID)
        {
            // Each diameter is tested against MinDiameter on its own before the inner area is
            // subtracted.
            return (aOD > MinDiameter ? Math.PI * Math.Pow(aOD / 2, 2) : 0) - (aID > MinDiameter ? Math.PI * Math.Pow(aID / 2, 2) : 0);
        }
        public static double Cilinder(double aDiameter, double aLength)
        {
            return Square(aDiameter) * aLength;
        }
        public static double Cilinder(double aOD, double aID, double aHeigth)
        {
            // Pump.VolumePerStroke uses this for the rod-side volume.
            return (Square(aOD) - Square(aID)) * aHeigth;
        }

        public static double Cone(double aHeight, double aD1, double aD2)
        {
            // Halves the diameters to radii for the frustum formula πh/3·(r1² + r1r2 + r2²).
            // Diameters 2 and 2 with height 3 give 3π, the volume of the matching cylinder.
            aD1 = aD1 / 2;
            aD2 = aD2 / 2;
            return Math.PI / 3 * aHeight * (aD1 * aD1 + aD1 * aD2 + aD2 * aD2);
        }
    }
}
