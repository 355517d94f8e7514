/*
 * Checks the retort and solids-analysis formulas in SolidsAnalysis, in its general ratios and its
 * OBM, WBM and FormateMud groups. Each fact pairs values worked by hand from volume percentages
 * and specific gravities with the exact exception type and message thrown when a divisor would be
 * zero or a content negative.
 */
using System;
using Xunit;

namespace CalcLibrary.Tests
{
    public class SolidsAnalysisTests
    {
        [Fact]
        public void RetortContents()
        {
            // Oil 60 and water 20 split the liquid 75:25, and with 5 also given the solids are 100
            // − 60 − 20 − 5 = 15.
            Assert.Equal(75, SolidsAnalysis.OilRatio(60, 20), 12);
            Assert.Equal(25, SolidsAnalysis.WaterRatio(60, 20), 12);
            Assert.Equal(15, SolidsAnalysis.SolidsContent(60, 20, 5), 12);
            // SpGr_to_kgm3 and kgm3_to_SpGr invert each other to three decimals.
            Assert.Equal(1, SolidsAnalysis.kgm3_to_SpGr(SolidsAnalysis.SpGr_to_kgm3(1)), 3);
            // 10 % by volume at SG 2.5 is 250 kg/m3.
            Assert.Equal(250, SolidsAnalysis.VolP_to_kgm3(10, 2.5), 12);
            // An empty retort (0 and 0) and a total of 110 (80 and 30) both throw a plain
            // Exception.
            Assert.Equal("O/W content", Assert.Throws<Exception>(() => SolidsAnalysis.OilRatio(0, 0)).Message);
            Assert.Equal("O/W content", Assert.Throws<Exception>(() => SolidsAnalysis.OilRatio(80, 30)).Message);
        }

        [Fact]
        public void OilBasedMud()
        {
            // 2 ml of silver nitrate per ml of filtrate and 20 % water
            Assert.Equal(1565 * 2 / (2 * 15.65 + 200), SolidsAnalysis.OBM.CaCl2WaterPhase(2, 20), 12);
            Assert.Equal(SolidsAnalysis.SpGr_to_kgm3(1.2) * 250, SolidsAnalysis.OBM.CaCl2ConcInBrine(25, 1.2), 9);
            Assert.Equal(20, SolidsAnalysis.OBM.HGSVolumePercent(20, 50, 10), 12);
            // 20 % brine of SG 1.2 and 60 % oil of SG 0.8 with 20 % solids: all weighting material or all low-gravity
            double mudWeight = (1.2 * 20 + 0.8 * 60 + 4.2 * 20) / 100 * 8.34 / 0.0083454342;
            // A mud weight built from solids of SG 4.2 leaves about 0 % of SG 2.6 solids, and one
            // built from SG 2.6 leaves about 20 %.
            Assert.Equal(0, SolidsAnalysis.OBM.LGSVolumePercent(mudWeight, 20, 1.2, 60, 0.8, 4.2, 2.6), 0.2);
            mudWeight = (1.2 * 20 + 0.8 * 60 + 2.6 * 20) / 100 * 8.34 / 0.0083454342;
            Assert.Equal(20, SolidsAnalysis.OBM.LGSVolumePercent(mudWeight, 20, 1.2, 60, 0.8, 4.2, 2.6), 0.2);
            Assert.Equal("Water content must be greater than or equal to zero",
                Assert.Throws<ArgumentException>(() => SolidsAnalysis.OBM.CaCl2WaterPhase(2, 0)).Message);
            Assert.Equal("Specific gravity must be greater than zero",
                Assert.Throws<ArgumentException>(() => SolidsAnalysis.OBM.CaCl2PercentVolume(100, 20, 0)).Message);
            // Equal SGs of 2.6 for both solids leave nothing to divide by, and
            // ApplicationException is thrown instead.
            Assert.Equal("Specific gravity of the water must be equal to specific gravity of the DS",
                Assert.Throws<ApplicationException>(() => SolidsAnalysis.OBM.LGSVolumePercent(1500, 20, 1.2, 60, 0.8, 2.6, 2.6)).Message);
        }

        [Fact]
        public void WaterBasedMud()
        {
            double solidsSpGr = SolidsAnalysis.WBM.SolidsAvgSpGr(SolidsAnalysis.SpGr_to_kgm3(1.5), 0, 0.8, 75, 1);
            // 75 % water of SG 1 leave 25 % solids of (150 − 75)/25 = 3
            Assert.Equal(3, solidsSpGr, 2);
            // between 2.6 and 4.2 an average of 3 is one quarter high-gravity
            Assert.Equal(25 * 0.75, SolidsAnalysis.WBM.LGSContent(25, 4.2, 3, 2.6), 12);
            // HGS is what is left of the 25 % once the LGS part is removed.
            Assert.Equal(25 * 0.25, SolidsAnalysis.WBM.HGSContent(25, 25 * 0.75), 12);
            Assert.Equal(20, SolidsAnalysis.WBM.CorrectedSolids(5, 75), 12);
            // With zero salt the water content comes back unchanged.
            Assert.Equal(80, SolidsAnalysis.WBM.SaltWaterContent(0, 80), 12);
            // These inputs give a negative corrected solids content, which SolidsAvgSpGr refuses.
            Assert.Equal("Corrected solids content must be greater than or equal to zero",
                Assert.Throws<ApplicationException>(() => SolidsAnalysis.WBM.SolidsAvgSpGr(1500, 20, 0.8, 80, 1)).Message);
            // Equal HGS and LGS gravities leave no range to split, so LGSContent throws.
            Assert.Equal("Specific gravity of the HGS must be equal to specific gravity of the LGS",
                Assert.Throws<ApplicationException>(() => SolidsAnalysis.WBM.LGSContent(25, 2.6, 3, 2.6)).Message);
        }

        [Fact]
        public void FormateAndBrines()
        {
            // chlorides of a 10 % NaCl brine lead back to 10 %
            double chlorides = 606.628 * SolidsAnalysis.FormateMud.BrineDensity(SolidsAnalysis.FormateMud.SaltType.NaCl, 10)
                / SolidsAnalysis.SpGr_to_kgm3(1) * 10 * 10;
            // Chlorides computed from the density of a 10 % NaCl brine must map back to 10 %
            // within one decimal.
            Assert.Equal(10, SolidsAnalysis.FormateMud.SaltWeightPercent(SolidsAnalysis.FormateMud.SaltType.NaCl, chlorides), 1);
            // At the same 10 %, CaCl2 brine is denser than KCl brine.
            Assert.True(SolidsAnalysis.FormateMud.BrineDensity(SolidsAnalysis.FormateMud.SaltType.CaCl2, 10)
                > SolidsAnalysis.FormateMud.BrineDensity(SolidsAnalysis.FormateMud.SaltType.KCl, 10));
            // 1.5 SG mud of 1.3 SG filtrate and 2.6 SG solids holds (1.5 − 1.3)/(2.6 − 1.3) of solids
            Assert.Equal(100 * 0.2 / 1.3, SolidsAnalysis.FormateMud.LGSCorrectedVolume(1.5 * 8.34 / 0.0083454342, 1.3, 2.6), 9);
            // BrineContentInMud is the complement, 100 minus the solids percent, and takes the
            // filtrate as a density rather than an SG.
            Assert.Equal(100 - 100 * 0.2 / 1.3, SolidsAnalysis.FormateMud.BrineContentInMud(1.5 * 8.34 / 0.0083454342, 2.6, 1.3 * 8.34 / 0.0083454342), 9);
            Assert.Equal(15, SolidsAnalysis.FormateMud.SaltContentInMud(10, 70, 5), 12);
            // A filtrate as heavy as the LGS leaves no difference to divide by.
            Assert.Equal("Specific gravity of the LGS must be equal to specific gravity of the filtrate",
                Assert.Throws<ApplicationException>(() => SolidsAnalysis.FormateMud.LGSCorrectedVolume(1500, 2.6, 2.6)).Message);
        }
    }
}
