/*
 * Formulas for drilling-fluid solids analysis. The outer class holds volume-fraction ratios and
 * specific-gravity, density and percentage conversions; the nested OBM, WBM and FormateMud classes
 * apply them to oil-based, water-based and formate or salt-brine muds. Unit changes between kg/m3,
 * ppg and ppb are delegated to Converter.Density, so inputs given in kg/m3 are converted inside a
 * method before fitted constants are applied. FormateMud also inverts
 * chloride-versus-weight-percent curves by bisection, using a delegate table indexed by SaltType.
 */
using System;
using CalcLibrary.Properties;

namespace CalcLibrary
{
    public static class SolidsAnalysis
    {
        public static double OilRatio(double aOilContent, double aWaterContent)
        {
            // Oil plus water must be above 0 and at most 100 percent, otherwise an exception is
            // thrown. Oil 60 and water 20 give an oil ratio of 75.
            if ((aOilContent + aWaterContent) <= 0.0 || (aOilContent + aWaterContent) > 100.0)
                throw new Exception(Resources.OWContent);

            return 100.0 * aOilContent / (aOilContent + aWaterContent);
        }
        public static double WaterRatio(double aOilContent, double aWaterContent)
        {
            // Complement of OilRatio, so the same input check applies: oil 60 and water 20 give
            // 25.
            return 100.0 - OilRatio(aOilContent, aWaterContent);
        }
        /// <summary>
        /// Содержание твердой фазы
        /// </summary>
        public static double SolidsContent(double aOilContent, double aWaterContent, double aSaltContent)
        {
            // The volume left after oil, water and salt. There is no range check, so the result
            // can be negative.
            return 100.0 - aOilContent - aWaterContent - aSaltContent;
        }

        /// <summary>
        /// Удельный вес [г/см3] -> Плотность [кг/м3]
        /// </summary>
        public static double SpGr_to_kgm3(double aValue)
        {
            // Scales by 8.33 before Converter.Density.ppg_to_kgm3. kgm3_to_SpGr multiplies by
            // 0.12004 after the reverse conversion, and since 8.33 × 0.12004 ≈ 0.9999 the two
            // nearly undo each other.
            return Converter.Density.ppg_to_kgm3(aValue * 8.33);
        }

        /// <summary>
        /// Плотность [кг/м3] -> Удельный вес [г/см3]
        /// </summary>
        public static double kgm3_to_SpGr(double aValue)
        {
            return Converter.Density.kgm3_to_ppg(aValue) * 0.12004;
        }

        /// <summary>
        /// Объемный % солей -> кг/м3 солей
        /// </summary>
        public static double VolP_to_kgm3(double aValue, double aSpGr)
        {
            // Example: 5 percent by volume at specific gravity 2.6 gives 5 × 10 × 2.6 = 130.
            return aValue * 10 * aSpGr;
        }

        /// <summary>
        /// Процентное содержание [%] -> [PPM]
        /// </summary>
        public static double WeightPercent_to_PPM(double aValue)
        {
            // One weight percent equals 10,000 parts per million.
            return aValue * 10000;
        }

        public static class OBM
        {
            /// <summary>
            /// Оценка водной фазы в НУФ по нитрату в филтрате
            /// </summary>
            /// <param name="aSilverNitrate">Нитрат серебра [мл] в 1 мл фильтрата</param>
            /// <param name="aWaterContent">Содержание воды [%]</param>
            public static double CaCl2WaterPhase(double aSilverNitrate, double aWaterContent)
            {
                // Requires positive water content, which keeps the denominator above zero for
                // non-negative titrations. Silver nitrate 10 and water 20 give 15650 / (156.5 +
                // 200) ≈ 43.9.
                if (aWaterContent <= 0)
                    throw new ArgumentException(Resources.WaterContentGThZero);
                return 1565 * aSilverNitrate / (aSilverNitrate * 15.65 + 1000.0 * aWaterContent / 100);
            }

            /// <summary>
            /// Концентрация CaCl2 в рассоле методом Data Fit
            /// </summary>
            /// <param name="aWeightPercents">Процент веса соли в рассоле [%]</param>
            /// <param name="aBrineSG">Удельный вес рассола [г/см3]</param>
            public static double CaCl2ConcInBrine(double aWeightPercents, double aBrineSG)
            {
                // Takes the weight fraction times the brine density from SpGr_to_kgm3, then
                // multiplies by 1000.
                return aWeightPercents / 100.0 * SpGr_to_kgm3(aBrineSG)*1000.0;
            }

            /// <summary>
            /// Плотность рассола методом Data Fit
            /// </summary>
            /// <param name="aCaCl2PercentWeight">Процент веса соли в рассоле [%]</param>
            public static double BrineDensity(double aCaCl2PercentWeight)
            {
                // A cubic fit in weight percent multiplies the 8.33 base. At 0 percent the factor
                // is 1, so the result is Converter.Density.ppg_to_kgm3(8.33).
                return Converter.Density.ppg_to_kgm3(8.33 * (1 + 0.00809 * aCaCl2PercentWeight + 0.00004095 * Math.Pow(aCaCl2PercentWeight, 2) + 0.0000001422 * Math.Pow(aCaCl2PercentWeight, 3)));
            }

            public static double CaCl2Concentration(double aSilverNitrate)
            {
                // The titration volume times 5.4775 is treated as ppb and converted to kg/m3.
                return Converter.Density.ppb_to_kgm3(aSilverNitrate * 5.4775);
            }

            public static double CaCl2PercentVolume(double aCaCl2Conc, double aWaterContent, double aBrineSG)
            {
                if (aBrineSG == 0)
                    throw new ArgumentException(Resources.SpGravityGThZero);
                // Brine SG divides the expression, so zero throws. The concentration is converted
                // to ppb before it is combined with water content times 3.5.
                return ((Converter.Density.kgm3_to_ppb(aCaCl2Conc) + aWaterContent * 3.5) / aBrineSG - aWaterContent * 3.5) / 3.5;
            }

            /// <summary>
            /// Объемная доля НГТ
            /// </summary>
            /// <param name="aMudWeight">Удельный вес бурового рабтвора</param>
            /// <param name="aBrineContent">Объемное содержание рассола [%]</param>
            /// <param name="aBrineSG">Удельный вес рассола</param>
            /// <param name="aOilContent">Объемное содержание углеводородов [%]</param>
            /// <param name="aOilSG">Удельный вес углеводородов</param>
            /// <param name="aWMSG">Удельный вес утяжелителя</param>
            /// <param name="aLGSSG">Удельный вес твердой фазы</param>
            public static double LGSVolumePercent(double aMudWeight, double aBrineContent, double aBrineSG, double aOilContent, double aOilSG, double aWMSG, double aLGSSG)
            {
                // Equal weighting-material and low-gravity SGs would make the denominator zero, so
                // that case throws.
                if (aWMSG == aLGSSG)
                    throw new ApplicationException(Resources.SpGrOfWMNotEqualDS);
                // Mud weight and brine density are brought to ppg here, with brine SG passing
                // through kg/m3 first. Oil and weighting-material SGs are scaled inline by 1/0.12
                // ≈ 8.33, while the denominator uses 8.34.
                aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
                aBrineSG = SpGr_to_kgm3(aBrineSG);
                aBrineSG = Converter.Density.kgm3_to_ppg(aBrineSG);
                // Solids are the remainder after brine and oil.
                double solids = 100 - aBrineContent - aOilContent;
                return (aWMSG / 0.12 * solids + aOilSG / 0.12 * aOilContent + aBrineContent * aBrineSG - 100 * aMudWeight) / (aWMSG * 8.34 - aLGSSG * 8.34);
            }

            /// <summary>
            /// Объемная доля ВГТ
            /// </summary>
            /// <param name="aBrineContent">Объемное содержание рассола [%]</param>
            /// <param name="aOilContent">Объемное содержание углеводородов [%]</param>
            /// <param name="aLGSContent">Объемная доля НГТ</param>
            public static double HGSVolumePercent(double aBrineContent, double aOilContent, double aLGSContent)
            {
                // High-gravity solids are whatever volume is left after brine, oil and low-gravity
                // solids.
                return 100 - aBrineContent - aOilContent - aLGSContent;
            }

            public static double ExcessLime(double Alkalinity)
            {
                // Alkalinity times 1.295 is treated as ppb and converted to kg/m3.
                return Converter.Density.ppb_to_kgm3(Alkalinity * 1.295);
            }

            public static double Salinity(double aWeightPercents, double aBrineSG)
            {
                // Example: 20 weight percent at brine SG 1.18 gives 20 × 1.18 × 6377.2 ≈ 150,502.
                return aWeightPercents * aBrineSG * 6377.2;
            }
        }

        public static class WBM
        {
            /// <summary>
            /// Corrects water content for dissolved salt with a chloride power law. 0 chlorides
            /// leaves it unchanged, while 100,000 raises it by about 5.8 percent, so 20 becomes ≈
            /// 21.16.
            /// </summary>
            public static double SaltWaterContent(double aChlorides, double aWaterContent)
            {
                return (0.000000426 * Math.Pow(aChlorides, 1.027) + 1) * aWaterContent;
            }


            public static double CorrectedSolids(double aOilContent, double aSaltWaterContent)
            {
                return 100 - aOilContent - aSaltWaterContent;
            }

            public static double SaltWaterSpGr(double aChlorides)
            {
                // Adds 8.7 ppg per million chloride units to 8.34 ppg, converts the sum to kg/m3
                // and divides by 1000 to return a number on the SG scale.
                return Converter.Density.ppg_to_kgm3((8.34 + aChlorides * 8.7 / Math.Pow(10, 6))) / 1000;
            }

            public static double SolidsAvgSpGr(double aMudWeight, double aOilContent, double aOilSpGr, double aSaltWaterContent, double aSaltWaterSpGr)
            {
                // Oil plus salt water at 100 or more leaves no solids volume to divide by, so it
                // throws.
                if (aOilContent + aSaltWaterContent >= 100)
                    throw new ApplicationException(Resources.CorrectedSolidsContentGThZero);
                // A volume-weighted balance: mud SG × 100, minus the oil and salt-water
                // contributions, divided by the solids volume. Mud SG 1.2, no oil, and 85 water at
                // SG 1.0 give (120 − 85)/15 ≈ 2.33.
                return (kgm3_to_SpGr(aMudWeight) * 100 - aOilContent * aOilSpGr - aSaltWaterContent * aSaltWaterSpGr) / (100 - aOilContent - aSaltWaterContent);
            }

            public static double LGSContent(double aSolidsContent, double aHGSSpGr, double aSolidsAvgSpGr, double aLGSSpGr)
            {
                // Equal solids SGs would make the denominator zero, so that case throws.
                if (aHGSSpGr == aLGSSpGr)
                    throw new ApplicationException(Resources.SpGrHGSNotEqualLGS);
                // Splits solids linearly between the two SGs. Solids 10, high SG 4.2, low SG 2.6
                // and average 3.0 give (3.0 − 4.2)·10/(2.6 − 4.2) = 7.5, leaving 2.5 for
                // HGSContent.
                return (aSolidsAvgSpGr - aHGSSpGr) * aSolidsContent / (aLGSSpGr - aHGSSpGr);
            }

            public static double HGSContent(double aSolidsContent, double aLGSContent)
            {
                return aSolidsContent - aLGSContent;
            }

            public static double BentoniteContent(double aLGSContent, double aCECMud, double aCECShale)
            {
                // Both CEC inputs arrive in kg/m3 and are converted to ppb before the constants
                // 65, 9 and 9.1 apply. aLGSContent is used as given.
                aCECMud = Converter.Density.kgm3_to_ppb(aCECMud);
                aCECShale = Converter.Density.kgm3_to_ppb(aCECShale);
                return 1 / (1 - aCECShale / 65) * (aCECMud - 9) * (aCECShale / 65) * aLGSContent / 9.1;
            }

            public static double BentoniteContent_1(double aLGSContent, double aCECMud, double aCECShale)
            {
                // Converts all three inputs to ppb, uses r as the difference between mud and shale
                // CEC, and converts the result back to kg/m3.
                aCECMud = Converter.Density.kgm3_to_ppb(aCECMud);
                aCECShale = Converter.Density.kgm3_to_ppb(aCECShale);
                aLGSContent = Converter.Density.kgm3_to_ppb(aLGSContent);
                double r = aCECMud - aCECShale;
                return Converter.Density.ppb_to_kgm3((aCECMud - aCECShale * aLGSContent / r) / (1 - aCECShale / r));
            }

            public static double BentoniteContent(double aLGSContent, double aCECMud)
            {
                // Only the CEC is converted here; aLGSContent is used as passed.
                aCECMud = Converter.Density.kgm3_to_ppb(aCECMud);
                return (aCECMud - aLGSContent) / 8;
            }

            public static double DrilledSolidsContent(double aLGSContent, double aBentoniteContent)
            {
                // Low-gravity solids that are not bentonite.
                return aLGSContent - aBentoniteContent;
            }
        }
    
        public static class FormateMud
        {
            public enum WeightedSystem
            {
                K,
                Na
            }

            public static double WaterContent(WeightedSystem aSystem, double aFiltrateSpGr)
            {
                // K and Na use separate quadratic fits in filtrate SG. The K fit is divided by 10
                // and the Na fit multiplied by 100.
                if (aSystem == WeightedSystem.K)
                    return (1340.2 + 112.09 * aFiltrateSpGr - 460.31 * aFiltrateSpGr * aFiltrateSpGr) / 10;
                return (2.428 * aFiltrateSpGr - 1.4331 * aFiltrateSpGr * aFiltrateSpGr - 0.0013) * 100;
            }

            public enum SaltType
            {
                KCl,
                NaCl,
                CaCl2
            }

            delegate double PercentWeightToChlorides(double aPercentWeight);

            /// <summary>
            /// Indexed by (byte)SaltType, so the order KCl, NaCl, CaCl2 must match the enum's
            /// declaration order. Reordering either one breaks SaltWeightPercent.
            /// </summary>
            private static PercentWeightToChlorides[] weightToChlorides = { KCl, NaCL, CaCl2 };

            public static double WaterContent(SaltType aSalt, double aPercentWeight)
            {
                double density = 0;
                // Each salt has its own fit in weight percent. At 0 percent each gives about 1000,
                // returned as about 100 after the division by 10. A SaltType outside the three
                // cases leaves 0.
                switch (aSalt)
                {
                    case SaltType.CaCl2:
                        density = 999.9695 - 1.666026 * aPercentWeight - 0.08162396 * Math.Pow(aPercentWeight, 2) + 0.002414508 * Math.Pow(aPercentWeight, 3) - 0.00007393945 * Math.Pow(aPercentWeight, 4) + 0.0000006959391 * Math.Pow(aPercentWeight, 5);
                        break;
                    case SaltType.KCl:
                        density = 1000 / (0.9999124 + 0.003665126 * aPercentWeight + 0.00005886591 * Math.Pow(aPercentWeight, 2) + 0.0000005959789 * Math.Pow(aPercentWeight, 3));
                        break;
                    case SaltType.NaCl:
                        density = 1000.045 - aPercentWeight * 2.912807 - Math.Pow(aPercentWeight, 2) * 0.05641102 + Math.Pow(aPercentWeight, 3) * 0.00007858408;
                        break;
                }
                return density / 10;
            }

            public static double SaltContent(double aWaterContent)
            {
                // Salt is the part of the brine that is not water.
                return 100 - aWaterContent;
            }

            public static double SaltWeightPercent(WeightedSystem aSystem, double aFiltrateSpGr)
            {
                if (aSystem == WeightedSystem.K)
                    return 292.9 * aFiltrateSpGr - 64.087 * aFiltrateSpGr * aFiltrateSpGr - 227.42;
                return 137.76 * aFiltrateSpGr - 137.12;
            }

            public static double SaltWeightPercent(SaltType aSalt, double aChlorides)
            {
                // Selects the salt's chloride curve and searches it for the weight percent that
                // produces aChlorides.
                return FindWeightPercent(aChlorides, weightToChlorides[(byte)aSalt]);
            }

            public static double SaltConcentration(WeightedSystem aSystem, double aFiltrateSpGr)
            {                
                double concentration;
                // Формиат калия
                if (aSystem == WeightedSystem.K)
                    concentration = 0.3505 * (459.87 * aFiltrateSpGr * aFiltrateSpGr + 889.14 * aFiltrateSpGr - 1341.1);
                // Формиат натрия
                else
                    concentration = 0.9495 - 501.12 * aFiltrateSpGr + 502.37 * aFiltrateSpGr * aFiltrateSpGr;
                // Both fits give ppb, which is converted to kg/m3 at the end.
                return Converter.Density.ppb_to_kgm3(concentration);
            }

            public static double BrineDensity(SaltType aSalt, double aPercentWeight)
            {
                double result = 0;
                // Picks the SG polynomial for the salt, then applies SpGr_to_kgm3. For example,
                // NaCl at 10 percent gives SG ≈ 1.0726.
                switch (aSalt)
                {
                    case SaltType.KCl:
                        result = KCLSpGr(aPercentWeight);
                        break;
                    case SaltType.NaCl:
                        result = NaClSpGr(aPercentWeight);
                        break;
                    case SaltType.CaCl2: 
                        result = CaCl2SpGr(aPercentWeight);
                        break;
                    default :
                        result = 1000;
                        break;
                }
                return SpGr_to_kgm3(result);
            }

            private static double FindWeightPercent(double aChlorides, PercentWeightToChlorides aGetChlorides)
            {
                double start = 0;
                double end = 100;
                double process = 0;
                // Bisection on [0, 100], assuming chlorides rise with weight percent. Halving
                // stops once the interval is 0.01 or narrower, which takes 14 steps (100/2^14 ≈
                // 0.0061). The last midpoint is returned, so targets outside the curve's range end
                // near 0 or near 100.
                while (end - start > 0.01)
                {
                    process = (end + start) / 2;
                    if (aGetChlorides(process) > aChlorides)
                    {
                        end = process;
                    }
                    else
                    {
                        start = process;
                    }
                }
                return process;
            }

            private static double NaClSpGr(double aPercentWeight)
            {
                // The SG fits start at about 1.0 at 0 percent and rise with concentration.
                return (1.000029 + 0.007077645 * aPercentWeight + 0.00001569988 * Math.Pow(aPercentWeight, 2) + 0.0000001697330 * Math.Pow(aPercentWeight, 3) + 0.000000003672277 * Math.Pow(aPercentWeight, 4));
            }

            private static double KCLSpGr(double aPercentWeight)
            {
                return (1.000009 + 0.006369465 * aPercentWeight + 0.00001152084 * Math.Pow(aPercentWeight, 2) + 0.0000003468397 * Math.Pow(aPercentWeight, 3));
            }

            private static double CaCl2SpGr(double aPercentWeight)
            {
                return (1.000059 + 0.008220851 * aPercentWeight + 0.00002409702 * Math.Pow(aPercentWeight, 2) + 0.0000008752090 * Math.Pow(aPercentWeight, 3) - 0.00000001002201 * Math.Pow(aPercentWeight, 4));
            }

            private static double NaCL(double aPercentWeight)
            {
                // Chloride curve: constant × SG × 10 × weight percent. NaCl at 10 percent gives
                // 606.628 × 1.0726 × 100 ≈ 65,066.
                return 606.628 * NaClSpGr(aPercentWeight) * 10 * aPercentWeight;
            }

            private static double KCl(double aPercentWeight)
            {
                return 475.55 * aPercentWeight * 10 * KCLSpGr(aPercentWeight);
            }

            private static double CaCl2(double aPercentWeight)
            {
                return aPercentWeight * CaCl2SpGr(aPercentWeight) * 10 * 638.8733;
            }

            public static double LGSCorrectedVolume(double aMudDensity, double aFiltrateSpGr, double aLGSSpGr)
            {
                // Equal SGs would make the denominator zero, so that case throws.
                if (aFiltrateSpGr == aLGSSpGr)
                    throw new ApplicationException(Resources.SpGrLGSNotEqualFiltrate);
                aMudDensity = Converter.Density.kgm3_to_ppg(aMudDensity);
                // Mud density is converted to ppg and SGs are scaled by 8.34, giving the
                // low-gravity solids' volume share between filtrate and solids as a percentage.
                return (aMudDensity - aFiltrateSpGr * 8.34) / ((aLGSSpGr - aFiltrateSpGr) * 8.34) * 100;
            }

            public static double LGSCorrectedVolume(double aBrineVolume, double aOilVolume)            
            {
                return 100 - aBrineVolume - aOilVolume;
            }

            public static double LGSConcentration(double aLGSContent, double aLGSSpGr)
            {
                // Converts volume percent to kg/m3 through VolP_to_kgm3.
                return VolP_to_kgm3(aLGSContent, aLGSSpGr);
            }

            public static double BrineContentInMud(double aLGSContent)
            {
                return 100 - aLGSContent;
            }

            public static double BrineContentInMud(double aMudWeight, double aLGSSpGr, double aBrineDensity)
            {
                // A two-phase balance between brine and low-gravity solids, with both densities
                // converted to ppg.
                aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
                aBrineDensity = Converter.Density.kgm3_to_ppg(aBrineDensity);
                return (aMudWeight - aLGSSpGr * 8.34) / (aBrineDensity - aLGSSpGr * 8.34) * 100;
            }

            public static double BrineContentInMud(double aMudWeight, double aLGSSpGr, double aBrineDensity, double aOilContent, double aOilDensity)
            {
                // Works in kg/m3: LGS SG is multiplied by 1000 and oil percent becomes a fraction.
                // Mud 1300, LGS SG 2.6, no oil and brine 1200 give (1300 − 2600)/(1200 − 2600)·100
                // ≈ 92.9.
                aLGSSpGr *= 1000;
                aOilContent /= 100;
                return (aMudWeight - aOilContent * aOilDensity - aLGSSpGr + aOilContent * aLGSSpGr) / (aBrineDensity - aLGSSpGr) * 100;
            }

            public static double WaterContentInMud(double aBrineContent, double aWaterContent)
            {
                // Brine percent of mud times water percent of brine: 80 × 70/100 = 56.
                return aBrineContent * aWaterContent / 100;
            }

            public static double SaltContentInMud(double aLGSContent, double aWaterContent, double aOilContent)
            {
                // Salt is the volume left after low-gravity solids, water and oil.
                return 100 - aLGSContent - aWaterContent - aOilContent;
            }

            public static double TotalSolidsContent(double aLGSContent, double aSaltContent)
            {
                return aLGSContent + aSaltContent;
            }
        }
    }
}
