/*
 * Exercises WellConstruction with xUnit facts that build wells from casing, riser, stack, bit
 * runs, cement and fluid, then compare the detail and interval lists with expected strings. Each
 * fact adds sections from the top down and calls FillIntervals before reading Intervals, because
 * Details keeps the split pieces. Describe turns a list into one comparable string. The last fact
 * checks the static BuildAnnulars on hole and pipe lists built by hand.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalcLibrary.WellDesign;
using Xunit;

namespace CalcLibrary.Tests
{
    public class WellConstructionTests
    {
        /// <summary>
        /// Only ID is printed, not OD, so facts that care about outer diameters check them with a
        /// separate Select on OD.
        /// </summary>
        private static string Describe(IEnumerable<WCDetail> aDetails)
        {
            return string.Join("; ", aDetails.Select(d => string.Format("{0} {1}-{2} {3}", d.DetailType, d.Top, d.Bottom, d.ID)));
        }

        [Fact]
        public void RunsDeepenTheHoleAndMillTheCasing()
        {
            WellConstruction well = new WellConstruction();
            well.AddCasingSection(0, 1000, 244.5, 220.5, "casing");
            well.AddRun(0, 2000, 215.9, "bit");
            Assert.Equal("CasingString 0-1000 220.5; OpenHole 1000-2000 215.9", Describe(well.Details));
            // a bit wider than the casing's ID but narrower than its OD mills the casing below 500 m
            well.AddRun(500, 2500, 230, "mill");
            // The 230 mill raises the casing ID below 500 to 230, widens the existing open hole
            // from 215.9 to 230, and adds the new hole 2000-2500 as a separate detail.
            Assert.Equal("CasingString 0-500 220.5; CasingString 500-1000 230; OpenHole 1000-2000 230; OpenHole 2000-2500 230", Describe(well.Details));
            well.FillIntervals();
            // FillIntervals merges the two adjacent open-hole pieces of equal ID into 1000-2500,
            // while the two casing pieces stay apart.
            Assert.Equal("CasingString 0-500 220.5; CasingString 500-1000 230; OpenHole 1000-2500 230", Describe(well.Intervals));
            Assert.Equal(2500, well.GetDepth());
            // The widest value is the casing OD of 244.5, not the 230 hole.
            Assert.Equal(244.5, well.GetMaxDiameter());
            // a bit wider than the casing's OD removes it
            well.Clear();
            well.AddCasingSection(0, 1000, 244.5, 220.5, "casing");
            well.AddRun(600, 1500, 250, "reamer");
            // The casing below 600 is gone, and the reamed hole covers 600-1000 as well as the new
            // depth.
            Assert.Equal("CasingString 0-600 220.5; OpenHole 600-1500 250", Describe(well.Details));
        }

        [Fact]
        public void RiserStackCementAndFluid()
        {
            WellConstruction well = new WellConstruction();
            well.AddRiser(0, 100, 533, 495, null);
            well.AddBOPStack(100, 110, 600, 476, null);
            well.AddCasingSection(110, 1000, 339.7, 315.3, null);
            well.AddRun(1000, 2000, 311, null);
            well.AddCement(800, 2000, null);
            well.FillIntervals();
            // Cement from 800 to 2000 overrides both the casing below 800 and the hole, and
            // reports ID 0.
            Assert.Equal("Riser 0-100 495; BOPStack 100-110 476; CasingString 110-800 315.3; Cement 800-2000 0", Describe(well.Intervals));
            well.AddFluid(0, 800, null);
            // Fluid from 0 to 800 is split at each element boundary it crosses.
            Assert.Equal("Fluid 0-100 0; Fluid 100-110 0; Fluid 110-800 0", Describe(well.Details.Where(d => d.DetailType == WCDetailType.Fluid)));
            // Each fluid piece takes the ID of the element around it as its OD.
            Assert.Equal(new double[] { 495, 476, 315.3 }, well.Details.Where(d => d.DetailType == WCDetailType.Fluid).Select(d => d.OD));
            // 600 is the stack OD, the widest of all.
            Assert.Equal(600, well.GetMaxDiameter());

            string file = Path.GetTempFileName();
            well.DumpToFile(file);
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            Assert.Equal("DETAILS:", lines[0]);
            Assert.Equal("Riser: Top: 0, Bottom: 100, OD: 533, ID: 495, ", lines[1]);
            // The expected count is one line per detail and per interval, plus two more lines.
            Assert.Equal(well.Details.Count + well.Intervals.Count + 2, lines.Length);
        }

        [Fact]
        public void AnnularsBetweenHoleAndPipe()
        {
            // Hole elements get double.MaxValue as OD, so only their ID bounds an annulus.
            List<WCDetail> hole = new List<WCDetail>() { new WCDetail(0, 1000, double.MaxValue, 311, null, WCDetailType.CasingString),
                new WCDetail(1000, 2000, double.MaxValue, 216, null, WCDetailType.OpenHole) };
            List<WCDetail> pipe = new List<WCDetail>() { new WCDetail(0, 1500, 127, 108, null, WCDetailType.Pipe),
                new WCDetail(1500, 2000, 165, 70, null, WCDetailType.Pipe) };
            List<WCDetail> annulars = WellConstruction.BuildAnnulars(hole, pipe);
            // Annulars split at both hole and pipe boundaries, and each annulus takes the pipe OD
            // as its ID.
            Assert.Equal("CasingString 0-1000 127; OpenHole 1000-1500 127; OpenHole 1500-2000 165", Describe(annulars));
            Assert.Equal(new double[] { 311, 216, 216 }, annulars.Select(d => d.OD));
            // a liner hung at 1500 m meets the open hole alone
            List<WCDetail> liner = new List<WCDetail>() { new WCDetail(1500, 2000, 178, 152, null, WCDetailType.Pipe) };
            // Above 1500 there is no pipe, so no annulus is produced there.
            Assert.Equal("OpenHole 1500-2000 178", Describe(WellConstruction.BuildAnnulars(hole, liner)));
        }
    }
}
