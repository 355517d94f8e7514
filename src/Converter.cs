/*
 * Static unit-conversion helpers, grouped into nested classes by physical quantity. Each method
 * takes one double and scales it by a fixed factor. The Temperature pair also applies the
 * 32-degree offset, and InverseTemperature works on a reciprocal. The classes hold no state, so
 * calls can come in any order. Most pairs use one factor in opposite directions, so a value
 * converted there and back returns to itself up to rounding.
 */
using System;

namespace CalcLibrary
{
    public static class Converter
    {
        public static class Length
        {
            public static double m_to_ft(double aValue)
            {
                // 3.280839895 is the reciprocal of the 0.3048 used in ft_to_m, so m_to_ft and
                // ft_to_m undo each other.
                return aValue * 3.280839895;
            }
            public static double ft_to_m(double aValue)
            {
                // 3048/10000 is 0.3048 m per foot, so 10 ft gives 3.048 m.
                return aValue * 3048.0 / 10000.0;
            }
            public static double ft_to_mm(double aValue)
            {
                return aValue * 3048.0 / 10.0;
            }
            public static double in_To_mm(double aValue)
            {
                return 25.4 * aValue;
            }
            public static double mm_To_in(double aValue)
            {
                return aValue / 25.4;
            }
            public static double mm_To_cm(double aValue)
            {
                return aValue / 10.0;
            }
            public static double mm_To_ft(double aValue)
            {
                return aValue * 10.0 / 3048.0;
            }
        }
        public static class Pressure
        {
            public static double kPa_to_psi(double aValue)
            {
                // Divides by 6.894757 kPa per psi, so 6894.757 kPa gives 1000 psi; psi_to_kPa
                // multiplies by the same factor.
                return aValue / 6.894757;
            }
            public static double psi_to_kPa(double aValue)
            {
                return aValue * 6.894757;
            }
            public static double lbp100ft2_to_kPa(double aValue)
            {
                return aValue * 0.0004788025898;
            }
            public static double kPa_tp_lbf100ft2(double aValue)
            {
                return aValue / 0.0004788025898;
            }
            public static double kPa_To_Bar(double aValue)
            {
                return aValue / 100.0;
            }
            public static double Bar_To_kPa(double aValue)
            {
                return aValue * 100.0;
            }
            public static double lbp100f2_To_kPa(double aValue)
            {
                // The shorter factor 0.000478803 makes results differ in the later digits from
                // lbp100ft2_to_kPa; this method pairs with kPa_To_lbp100f2.
                return aValue * 0.000478803;
            }
            public static double kPa_To_lbp100f2(double aValue)
            {
                return aValue / 0.000478803;
            }
        }
        public static class PressureGradient
        {
            public static double psiPft_To_kPaPm(double aValue)
            {
                // 22.6206 is 6.894757 kPa per psi divided by 0.3048 m per foot, so 1 psi/ft gives
                // 22.6206 kPa/m.
                return aValue * 22.6206;
            }
        }
        public static class Density
        {
            public static double kgm3_to_ppg(double aValue)
            {
                return aValue * 0.0083454342;
            }
            public static double ppg_to_kgm3(double aValue)
            {
                return aValue / 0.0083454342;
            }

            public static double ppb_to_kgm3(double aValue)
            {
                return 2.853 * aValue;
            }
            public static double kgm3_to_ppb(double aValue)
            {
                // 0.3505082369 is the reciprocal of the 2.853 used in ppb_to_kgm3, so these two
                // methods undo each other.
                return 0.350508236943568200 * aValue;
            }
            public static double kgm3_to_lbft3(double aValue)
            {
                return 0.06242796058 * aValue;
            }
        }
        public static class FlowRate
        {
            public static double M3PM_To_GPM(double aValue)
            {
                return aValue * 264.1720372842;
            }
            public static double m3pmin_to_ft3ph(double aValue)
            {
                // Scales by 35.31466672 cubic feet per cubic metre and by 60 minutes per hour, so
                // 1 m³/min gives about 2118.88 ft³/h.
                return aValue * 35.31466672 * 60;
            }
            public static double gpm_to_m3pm(double aValue)
            {
                return aValue / 264.1720372842;
            }

            public static double bblh_to_m3min(double aValue)
            {
                // 158987/60,000,000 combines 0.158987 m³ per barrel with 60 minutes per hour, so
                // 60 bbl/h gives 0.158987 m³/min.
                return aValue * 158987.0 / 60000000;
            }
            public static double gph_to_m3pm(double aValue)
            {
                return aValue * 0.003785411784 / 60;
            }
            public static double ft3h_To_gpm(double aValue)
            {
                return (aValue / 60) * 7.480519953970660;
            }
        }
        public static class Area
        {
            public static double mm2_to_in2(double aValue)
            {
                // 1550.003 square inches per square metre, scaled down by 10^6, gives square
                // inches per square millimetre.
                return 1550.003E-6 * aValue;
            }
            public static double in2_to_mm2(double aValue)
            {
                return aValue / 1550.003E-6;
            }
        }
        public static class Power
        {
            public static double HP_To_Watt(double aValue)
            {
                return 746.043 * aValue;
            }
        }
        public static class Speed
        {
            public static double mpm_to_ftps(double aValue)
            {
                // 0.05468066 is 3.28084 feet per metre divided by 60 seconds per minute, so 60
                // m/min gives about 3.2808 ft/s.
                return 0.05468066 * aValue;
            }

            public static double ftps_to_mpm(double aValue)
            {
                return aValue / 0.05468066;
            }
            public static double cmps_to_mpm(double aValue)
            {
                return aValue / 100 * 60;
            }
            internal static double mps_to_mpm(double aValue)
            {
                return 60 * aValue;
            }
        }
        public static class Force
        {
            public static double lbf_to_newton(double aValue)
            {
                return 4.448222 * aValue;
            }
            public static double newton_to_kgf(double aValue)
            {
                return aValue / 9.80665;
            }
        }
        public static class Temperature
        {
            public static double C_to_F(double aValue)
            {
                // Equals 9/5·C + 32 with the 32 folded in as 160/5, so 100 gives (900 + 160) / 5 =
                // 212.
                return (aValue * 9 + 160) / 5;
            }
            public static double F_to_C(double aValue)
            {
                // Undoes C_to_F: 212 gives (−160 + 1060) / 9 = 100.
                return (-160 + 5 * aValue) / 9;
            }
        }
        public static class HPPerArea
        {
            public static double wpm_to_hppin2(double aValue)
            {
                return (aValue / 1.14031E+06);
            }
            public static double hppin2_to_wpm(double aValue)
            {
                return (aValue * 1.14031E+06);
            }
        }
        public static class Volume
        {
            public static double m3_to_qt(double aValue)
            {
                return (aValue / 0.000946353);
            }
            public static double m3_to_bbl(double aValue)
            {
                // Treats a barrel as 0.158987 m³, the same size FlowRate uses, so 1 m³ gives about
                // 6.2898 bbl.
                return (aValue * 1E+6 / 158987.0);
            }
            public static double bbl_to_m3(double aValue)
            {
                return (aValue / 1E+6 * 158987.0);
            }
            public static double ft3_to_m3(double aValue)
            {
                return (aValue * 0.02831684659);
            }
        }
        public static class Mass
        {
            public static double kg_to_lb(double aValue)
            {
                return aValue * 2.204622622;
            }
            public static double lb_to_kg(double aValue)
            {
                return aValue / 2.204622622;
            }
        }
        public static class MassRate
        {
            public static double lbph_to_kgph(double aValue)
            {
                // The factor 0.4536 kg per pound is rounded, so results can differ slightly from
                // Mass.lb_to_kg, which divides by 2.204622622.
                return aValue * 0.4536;
            }
            public static double lbpm_to_kgph(double aValue)
            {
                return aValue * 0.4536 * 60;
            }
            public static double kgph_to_lbpm(double aValue)
            {
                return aValue / 0.4536 / 60;
            }

        }
        public static class InversePressure
        {
            public static double PSI_to_kPascal(double aValue)
            {
                // 0.1450377377 is the reciprocal of 6.894757, so a quantity per psi becomes the
                // same quantity per kPa.
                return aValue * 0.1450377377;
            }
        }
        public static class InverseTemperature
        {
            public static double FahrenheitToCelcius(double aValue)
            {
                // aValue is taken as 1/°F. Putting F = 1/aValue into F_to_C and inverting gives
                // 9·aValue / (5 − 160·aValue), so 1/212 gives 9/900 = 1/100. The denominator is
                // zero at aValue = 1/32, which is 0 °C.
                return (0 + 9 * aValue) / (5 - 160 * aValue);
            }
        }
        public static class SpecificHeatCapacity
        {
            public static double BtuPoundMassDegF_to_JuonesKilogramDegKelvin(double aValue)
            {
                return (aValue * 4186.8);
            }
            public static double JuonesKilogramDegKelvin_to_BtuPoundMassDegF(double aValue)
            {
                return (aValue / 4186.8);
            }
        }
        public static class ThermalConductivity
        {
            public static double WattMeterCelcius_to_BtuHourFootFarenhite(double aValue)
            {
                // 1.73074 W/(m·K) per Btu/(h·ft·°F). The Celsius and Kelvin forms share this
                // factor because the degree sizes match, which is also why
                // WattMeterKelvin_to_WattMeterCelcius returns its input.
                return aValue / 1.73074;
            }
            public static double BtuHourFootFarenhite_to_WattMeterCelcius(double aValue)
            {
                return aValue * 1.73074;
            }
            public static double WattMeterKelvin_to_BtuHourFootFarenhite(double aValue)
            {
                return aValue / 1.73074;
            }
            public static double BtuHourFootFarenhite_to_WattMeterKelvin(double aValue)
            {
                return (aValue * 1.73074);
            }
            public static double WattMeterKelvin_to_WattMeterCelcius(double aValue)
            {
                return aValue;
            }
        }
        public static class Angle
        {
            public static double Degree_To_Radian(double aValue)
            {
                return aValue * Math.PI / 180;
            }
            public static double Radian_To_Degree(double aValue)
            {
                return aValue * 180 / Math.PI;
            }

        }
    }
}
