/*
 * Bridges section and mud data into the hole-cleaning calculation and measures the open annulus
 * above a cuttings bed. Execute copies mud readings and drilling parameters into a new HCPTProject
 * and builds one HoleSection per ISection. It then runs Calculate and writes concentration, bed
 * heights, velocities and CCI back to the ISection objects. Square, Perimeter and the
 * diameter-based helpers size the flow area above a bed of given height. Volume, the
 * transport-efficiency methods and RefreshCuttingsConcentration use those written-back values to
 * push a pumped volume through the sections step by step.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace CalcLibrary.HCTS 
{
    public class Calculator
    {
        /// <summary>
        /// Results are copied back by list index, so this relies on the project's Sections keeping
        /// the order they were added in. Each new HoleSection is seeded 100 ft deeper than the
        /// previous one, so re-sorting by depth keeps that order. aMudData must be non-null and
        /// aSections must hold ISection items.
        /// </summary>
        public static void Execute(IMudData aMudData, IList aSections, double aROP, double aRPM, double aFlowRate, double aCuttingDen, double aCuttingDm)
        {
            CalcLibrary.HCTS.HCPTProject lHCPTProject = new HCPTProject();
            lHCPTProject.UnitSystem = UnitSystem.Metric;
            // Density goes through Converter.Density.kgm3_to_ppg and flow rate through
            // Converter.FlowRate.M3PM_To_GPM. ROP, RPM and the cuttings properties pass through
            // unchanged.
            lHCPTProject.FluidDensity = Converter.Density.kgm3_to_ppg(aMudData.MudDensity);
            lHCPTProject.ROPInMU = aROP;
            lHCPTProject.PipeRotation = aRPM;
            lHCPTProject.FlowRate = Converter.FlowRate.M3PM_To_GPM(aFlowRate);
            lHCPTProject.R600 = aMudData.R600;
            lHCPTProject.R300 = aMudData.R300;
            lHCPTProject.R200 = aMudData.R200;
            lHCPTProject.R100 = aMudData.R100;
            lHCPTProject.R6 = aMudData.R6;
            lHCPTProject.R3 = aMudData.R3;
            lHCPTProject.CuttingDensity = aCuttingDen;
            lHCPTProject.CuttingSize = aCuttingDm;
            foreach (ISection lSection in aSections)
            {
                // The constructor reads the last section already in the list, so each new one
                // starts 100 ft below it with its angle 5 degrees higher, capped at 90. The
                // assignments below then replace the angle and sizes, and the Angle setter throws
                // for values outside 0 to 90.
                CalcLibrary.HCTS.HoleSection lHS = new HoleSection(lHCPTProject.Sections);
                lHS.Angle = lSection.Angle;
                // Diameters are divided by 1000, so an OD of 215.9 becomes 0.2159. Eccentricity is
                // divided by 2000, i.e. halved and then scaled the same way, so 20 becomes 0.01.
                lHS.HoleSize = lSection.OD / 1000;
                lHS.PipeSize = lSection.ID / 1000;
                lHS.AbsEccentricity = lSection.Eccentricity / 2000;
                lHCPTProject.Sections.Add(lHS);
            }
            lHCPTProject.Calculate(null);
            HoleSections lChSections = lHCPTProject.Sections;
            for (int lIndex = 0; lIndex < lChSections.Count; lIndex++)
            {
                (aSections[lIndex] as ISection).CuttConcentration = lChSections[lIndex].AC;
                (aSections[lIndex] as ISection).StaticBH = lChSections[lIndex].MotionlessBedHeight * 1000;
                (aSections[lIndex] as ISection).MovingBH = lChSections[lIndex].MovingBedHeight * 1000;
                // Bed heights must be written to the ISection first because Square reads them. The
                // return velocity is recomputed as flow rate over the open area (divided by
                // 1000000) and by 60, which replaces the value from Calculate. Example: 1.2 over
                // an area of 20000 gives 1.2 / 0.02 / 60 = 1. CCI, read afterwards, uses this
                // recomputed velocity.
                lChSections[lIndex].ReturnVelocity = aFlowRate / (Square(aSections[lIndex] as ISection) / 1000000) / 60;
                (aSections[lIndex] as ISection).AnnularVelocity = Converter.Speed.mps_to_mpm(lChSections[lIndex].ReturnVelocity);
                (aSections[lIndex] as ISection).SlipVelocity = Converter.Speed.mps_to_mpm(lChSections[lIndex].SettlingVelocity);
                (aSections[lIndex] as ISection).CCI = lChSections[lIndex].CCI;
            }
        }

        /// <summary>
        /// Uses the same mapping as the list overload for a single section. Here the return
        /// velocity and CCI keep the values from Calculate instead of being recomputed from the
        /// bed-reduced area.
        /// </summary>
        public static void Execute(IMudData aMudData, ISection aSection, double aROP, double aRPM, double aFlowRate, double aCuttingDen, double aCuttingDm)
        {
            CalcLibrary.HCTS.HCPTProject lHCPTProject = new HCPTProject() { UnitSystem = UnitSystem.Metric, FluidDensity = Converter.Density.kgm3_to_ppg(aMudData.MudDensity), ROPInMU = aROP, PipeRotation = aRPM, FlowRate = Converter.FlowRate.M3PM_To_GPM(aFlowRate), R600 = aMudData.R600, R300 = aMudData.R300, R200 = aMudData.R200, R100 = aMudData.R100, R6 = aMudData.R6, R3 = aMudData.R3, CuttingDensity = aCuttingDen, CuttingSize = aCuttingDm };
            CalcLibrary.HCTS.HoleSection lHS = new HoleSection(lHCPTProject.Sections);
            lHS.Angle = aSection.Angle;
            lHS.HoleSize = aSection.OD / 1000;
            lHS.PipeSize = aSection.ID / 1000;
            lHS.AbsEccentricity = aSection.Eccentricity / 2000;
            lHCPTProject.Sections.Add(lHS);
            lHCPTProject.Calculate(null);
            aSection.CuttConcentration = lHS.AC;
            aSection.AnnularVelocity = Converter.Speed.mps_to_mpm(lHS.ReturnVelocity);
            aSection.MovingBH = lHS.MovingBedHeight * 1000;
            aSection.StaticBH = lHS.MotionlessBedHeight * 1000;
            aSection.SlipVelocity = Converter.Speed.mps_to_mpm(lHS.SettlingVelocity);
            aSection.CCI = lHS.CCI;
        }

        /// <summary>
        /// Gives the open annulus area above the bed as a segment of the hole circle minus a
        /// segment of the pipe circle. Each Area.Segment call gets a radius and the bed top's
        /// offset from that circle's centre. The pipe centre is taken at OD/2 − Eccentricity above
        /// the bottom, so Eccentricity acts here as an absolute offset in the units of OD.
        /// </summary>
        public static double Square(ISection aSection)
        {
            double lBedHeight = aSection.MovingBH + aSection.StaticBH;
            double lS1 = Area.Segment(aSection.OD / 2, lBedHeight - aSection.OD / 2);
            double lS2 = Area.Segment(aSection.ID / 2, lBedHeight - (aSection.OD / 2 - aSection.Eccentricity));

            return lS1 - lS2;
        }

        /// <summary>
        /// Computes the same area as Square from plain numbers, except that aEccentricity is a
        /// percentage of the radial clearance. Example: hole 8.5, pipe 5 and 50 % give (8.5 − 5) /
        /// 2 × 0.5 = 0.875, which puts the pipe centre at 4.25 − 0.875 = 3.375 above the bottom.
        /// </summary>
        public static double FlowArea(double aHoleDiameter, double aPipeOD, double aEccentricity, double aBedHeight)
        {
            aEccentricity = (aHoleDiameter - aPipeOD) / 2 * (aEccentricity / 100);
            double lS1 = Area.Segment(aHoleDiameter / 2, aBedHeight - aHoleDiameter / 2);
            double lS2 = Area.Segment(aPipeOD / 2, (aBedHeight - ((aHoleDiameter - aPipeOD) / 2 - aEccentricity) - aPipeOD / 2));
            return lS1 - lS2;
        }

        /// <summary>
        /// Adds a hole term and a pipe term, each built from the angle Acos((2h − D)/D) for bed
        /// height h measured against that circle. With no bed the angle is π, so the hole term is
        /// OD·π, and a bed below the pipe makes the pipe term ID·π.
        /// </summary>
        public static double Perimeter(ISection aSection)
        {

            double lBedHeight = aSection.StaticBH + aSection.MovingBH;
            double lFi = Math.Acos(((2 * lBedHeight) - aSection.OD) / aSection.OD);
            double lP1 = aSection.OD * lFi + (aSection.OD * Math.Sin(lFi));

            // The bed height is shifted by the half clearance and the eccentricity so it is
            // measured against the pipe. It is then clamped to 0..ID so the Acos argument stays
            // within −1..1 when the bed top is below or above the pipe. The hole term has no
            // clamp, so a bed above OD gives NaN.
            lBedHeight = lBedHeight - (aSection.OD - aSection.ID) / 2 - aSection.Eccentricity;
            lBedHeight = Math.Min(Math.Max(0, lBedHeight), aSection.ID);
            lFi = Math.Acos((2 * lBedHeight - aSection.ID) / aSection.ID);
            double lP2 = aSection.ID * lFi - (aSection.ID * Math.Sin(lFi));

            return lP1 + lP2;
        }        

        /// <summary>
        /// Adds the hole arc above the bed, the chord of the bed surface, and then whatever part of
        /// the pipe is wetted given where the bed top sits. aEccentricity is again a percentage of
        /// the radial clearance. Example: hole 10, pipe 5, no eccentricity and no bed give an arc
        /// of 10π and a chord of 0. The bed is below the pipe bottom at 2.5, so the full 5π is
        /// added, for 15π.
        /// </summary>
        public static double WettedPerimeter(double aHoleDiameter, double aPipeOD, double aEccentricity, double aBedHeight)
        {
            aEccentricity = (aHoleDiameter - aPipeOD) / 2 * (aEccentricity / 100);
            // Finds the half-angle of the bed chord seen from the hole centre. It is converted to
            // degrees, doubled and subtracted from 360 to give the arc left above the bed.
            double lFi = Math.Acos(((aHoleDiameter / 2) - aBedHeight) / (aHoleDiameter / 2));
            lFi = 360 - ((180 * lFi / Math.PI) * 2);
            double lWetP = aHoleDiameter * lFi / 2 * Math.PI / 180;

            lWetP += Math.Sqrt(Math.Pow(aHoleDiameter / 2, 2) - Math.Pow(Math.Abs((aHoleDiameter / 2) - aBedHeight), 2)) * 2;

            // The pipe bottom sits at the half clearance minus the eccentricity. A bed at or below
            // it leaves the whole pipe circumference wetted.
            if (aBedHeight <= (aHoleDiameter / 2 - aPipeOD / 2 - aEccentricity))
            {
                lWetP += aPipeOD * Math.PI;
                return lWetP;
            }
            else if ((aBedHeight > (aHoleDiameter / 2 - aPipeOD / 2 - aEccentricity)) && (aBedHeight < (aHoleDiameter / 2 - aPipeOD / 2 - aEccentricity + aPipeOD)))
            {
                // Here the bed cuts the pipe. Its height is re-measured from the pipe bottom, the
                // pipe arc above the bed is added, and the chord inside the pipe is removed,
                // because the surface chord added earlier crosses the pipe there.
                aBedHeight = aBedHeight - (aHoleDiameter - aPipeOD) / 2 + aEccentricity;
                lFi = Math.Acos(((aPipeOD / 2) - aBedHeight) / (aPipeOD / 2));
                lFi = 360 - ((180 * lFi / Math.PI) * 2);
                lWetP += aPipeOD * lFi / 2 * Math.PI / 180;
                lWetP -= Math.Sqrt(Math.Pow(aPipeOD / 2, 2) - Math.Pow(Math.Abs((aPipeOD / 2) - aBedHeight), 2)) * 2;
                return lWetP;
            }

            // Reached when the bed top is above the pipe, so the buried pipe adds nothing.
            return lWetP;
        }

        public static double Volume(ISection aSection)
        {
            // The open area is divided by 1000000, the same scaling used in Execute, before being
            // multiplied by Length.
            return Square(aSection) / 1000000 * aSection.Length;
        }

        public static double TransportEffeciency(ISection aSection)
        {
            // Gives the percentage of fluid velocity not lost to slip: annular 40 and slip 10 give
            // 75. A zero annular velocity returns 0 instead of dividing, and a slip above the
            // annular velocity gives a negative value.
            if (aSection.AnnularVelocity != 0)
            {
                return (1 - (aSection.SlipVelocity / aSection.AnnularVelocity)) * 100;
            }
            else
            {
                return 0;
            }
        }

        public static double TransportEffeciency(double aAnnularVelocity, double aSlipVelocity)
        {
            // Applies the same formula as the ISection overload to values not held in a section.
            if (aAnnularVelocity != 0)
            {
                return (1 - (aSlipVelocity / aAnnularVelocity)) * 100;
            }
            else
            {
                return 0;
            }
        }

        public static double GetCuttingConcentration(ISection aSection, double aROP, double aFlowRate, double aTransportEffecienty)
        {
            // Cuttings produced per unit time is the open area (divided by 1000000) times ROP per
            // minute. Their share of the combined cuttings and fluid flow is then divided by the
            // efficiency fraction. Example: 0.01 / (0.01 + 0.99) = 0.01 at 50 % efficiency gives
            // 0.01 × 200 = 2. An efficiency of 0 yields infinity under double division.
            double lProdCutt = (Calculator.Square(aSection) / 1000000) * aROP / 60;
            return lProdCutt / (lProdCutt + aFlowRate) * (100 / (aTransportEffecienty / 100));

        }

        private static double CalcConcentration(double aVolume, double aCuttVolume, double aFlowVolume, double aFlowCuttVolume, double aTraspEff)
        {
            // Mixes aFlowVolume of incoming fluid into a section of volume aVolume in steps of at
            // most a tenth of that volume. Each step adds the step volume times the inflow
            // concentration, less the share of the current concentration carried out at aTraspEff
            // percent. Example: volume 10, concentration 1, flow 1, inflow 2 and efficiency 100
            // give one step of (10 + 1 × (2 − 1)) / 10 = 1.1.
            double lFlowVolume = Math.Min(aVolume / 10, aFlowVolume);

            // A zero step would never advance the loop, so 0.1 is used instead. With aVolume zero,
            // the mixing step divides by zero.
            if (lFlowVolume == 0)
            {
                lFlowVolume = 0.1;
            }
            double lElapsedVolume = 0;
            while (lElapsedVolume < aFlowVolume)
            {
                // The last step uses only the remaining volume, so the total mixed equals
                // aFlowVolume.
                aCuttVolume = (aVolume * aCuttVolume + Math.Min(lFlowVolume, aFlowVolume - lElapsedVolume) * (aFlowCuttVolume - aCuttVolume * aTraspEff / 100)) / aVolume;
                lElapsedVolume += lFlowVolume;
            }
            return aCuttVolume;
        }

        public static void RefreshCuttingsConcentration(IList aSections, double aVolume, double aCuttingsVolume)
        {
            // Pumps aVolume through the sections in steps of a tenth of the smallest section
            // volume, so no step exceeds a tenth of any section. Each step walks the list from the
            // last entry to the first and updates each CuttConcentration in place. It passes on to
            // the next entry the mean of that section's old and new concentration, scaled by its
            // transport efficiency.
            double lMinimalVolume = double.MaxValue;
            for (int lIndex = 0; lIndex < aSections.Count; lIndex++)
            {
                lMinimalVolume = Math.Min(lMinimalVolume, Volume(aSections[lIndex] as ISection));
            }
            // Zero-volume sections would give a zero step and an endless loop, so 0.1 is used
            // instead. An empty list leaves the minimum at MaxValue, so a single pass of aVolume
            // runs with nothing to update.
            if (lMinimalVolume == 0)
            {
                lMinimalVolume = 0.1;
            }
            double lFlowVolume = Math.Min(aVolume, lMinimalVolume / 10);
            double lElapsedVolume = 0;
            double lCuttingsVolume = aCuttingsVolume;
            while (lElapsedVolume < aVolume)
            {
                for (int lSectionIndex = aSections.Count - 1; lSectionIndex >= 0; lSectionIndex--)
                {
                    ISection lSection = aSections[lSectionIndex] as ISection;
                    double lSectConcentration = CalcConcentration(Volume(lSection), lSection.CuttConcentration,
                        Math.Min(lFlowVolume, aVolume - lElapsedVolume),
                        aCuttingsVolume, TransportEffeciency(lSection));
                    aCuttingsVolume = Math.Abs(lSectConcentration + lSection.CuttConcentration) / 2 * TransportEffeciency(lSection) / 100;
                    lSection.CuttConcentration = lSectConcentration;
                }
                lElapsedVolume += lFlowVolume;
                // Each step restarts from the original inflow value at the last section, so
                // carried-over cuttings do not build up across steps.
                aCuttingsVolume = lCuttingsVolume;
            }
        }

        public static double GetHydraulicDiameter(ISection aSection)
        {
            // Returns four times the open area over Perimeter, plus the pipe ID. A zero perimeter
            // gives infinity.
            double lSquare = Square(aSection);
            double lPerimeter = Perimeter(aSection);
            return 4 * lSquare / lPerimeter + aSection.ID;
        }
    }
}
