/*
 * Computes cross-section area, fluid velocity, flow rate and capacity for the annular gap between
 * an outer and an inner diameter. Every result is built on Area.Disk, and areas are scaled by
 * 1/1,000,000 before they are combined with flow rates or velocities.
 */
namespace CalcLibrary
{
    public static class AnnularSection
    {        
        public static double Area(double aODm, double aIDm)
        {
            return CalcLibrary.Area.Disk(aODm) - CalcLibrary.Area.Disk(aIDm);
        }

        /// <summary>
        /// Example: OD 200 and ID 100 give an area of π·(40000 − 10000)/4 ≈ 23562, scaled to
        /// 0.023562, so a flow rate of 0.1 yields a velocity of ≈ 4.24. An OD below 0.001 or a zero
        /// area returns 0 instead of dividing.
        /// </summary>
        public static double Velocity(double aODm, double aIDm, double aFlowRate)
        {
            if (aODm < 0.001)
                return 0;
            double area = Area(aODm, aIDm) / 1000000;
            if (area == 0)
                return 0;
            return aFlowRate / area;
        }

        public static double FlowRate(double aODm, double aIDm, double aVelocity)
        {
            return Area(aODm, aIDm) / 1000000 * aVelocity;
        }

        public static double FlowRate(double aFlowArea, double aVelocity)
        {
            return aFlowArea / 1000000 * aVelocity;
        }

        /// <summary>
        /// Washout is a percentage of the full outer disk added to the annulus. OD 200, ID 100 and
        /// washout 10 give (23562 + 3142)/1,000,000 ≈ 0.0267.
        /// </summary>
        public static double Capacity(double aODm, double aIDm, double aWashOut)
        {
            return (Area(aODm, aIDm) + Area(aODm, 0) * aWashOut / 100.0) / 1000000;
        }
    }
}
