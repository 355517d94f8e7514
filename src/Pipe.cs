/*
 * Cross-section, capacity, displacement, velocity and flow-rate formulas for a round pipe, all
 * built on Area.Disk.
 */
using System;
using CalcLibrary.Properties;

namespace CalcLibrary
{
    public static class Pipe
    {
        /// <summary>
        /// Throws for a non-positive diameter before dividing the volume by the disk area.
        /// </summary>
        public static double GetLength(double aPipeID, double aVolume)
        {
            if (aPipeID <= 0)
                throw new ArgumentException(Resources.DiameterGThZero);
            return aVolume / GetArea(aPipeID);
        }

        public static double GetArea(double aDiameter)
        {
            return Area.Disk(aDiameter);
        }

        /// <summary>
        /// Divides the diameter by 1000 first, so ID 100 gives a disk of diameter 0.1 with area ≈
        /// 0.007854.
        /// </summary>
        public static double Capacity(double aID)
        {
            return Area.Disk(aID / 1000);
        }

        public static double Displacement(double aOD, double aID)
        {
            return Area.Disk(aOD / 1000) - Area.Disk(aID / 1000);
        }

        /// <summary>
        /// The area is scaled by 1/1,000,000, so ID 100 gives 0.007854 and a flow rate of 0.01
        /// gives ≈ 1.27. Only a zero diameter throws; a negative one still yields a positive area.
        /// </summary>
        public static double Velocity(double aPipeID, double aFlowRate)
        {
            double area = GetArea(aPipeID) / 1000000;
            if (area == 0)
                throw new ArgumentException(Resources.PipeIDGThZero);
            return aFlowRate / area;
        }

        public static double FlowRate(double aPipeID, double aVelocity)
        {
            return GetArea(aPipeID) / 1000000 * aVelocity;
        }
    }
}
