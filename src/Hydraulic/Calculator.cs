/*
 * Gathers the hydraulics calculations as static methods that convert their inputs through
 * Converter and return plain numbers: hydrostatic pressure and density, flow and tripping
 * velocities, the hole-cleaning index, rheology readings and bit nozzle work. Pressure losses come
 * from CustomMethod subclasses, which are held in a lazily built shared array and looked up by
 * index or by Name. A loss result in PLData carries the flow index, Reynolds number and gradient,
 * and AddEccentricityEffect and AddRPMEffect then adjust its PLGradient through a ref parameter.
 * The CustomMethod base validates mud weight and rheology through Rheology.Check before any loss
 * is computed, and throws HydraulicMethodException with the failed rule's text.
 */
using System;
using CalcLibrary.Properties;
using LocalizationExt;


namespace CalcLibrary.Hydraulic
{
    /// <summary>
    /// Гидравлический калькулятор
    /// </summary>
    public static class Calculator
    {
        /// <summary>
        /// Учет гидростатического давления, кПа
        /// </summary>
        /// <param name="aPressure">Гидростатическое давление</param>
        /// <param name="aTVD">Толщина слоя бурового раствора</param>
        public static double PressureToDensity(double aPressure, double aTVD)
        {
            // Depth is the divisor, so a zero or negative TVD is rejected. Pressure itself is not
            // checked, and a negative value yields a negative density.
            if (aTVD <= 0)
            {
                throw new ArgumentException(CalcLibrary.Properties.Resources.TVDGThZero);
            }
            // This inverts DensityToPressure with the same 9.8 factor. DensityToPressure(1200,
            // 1000) gives 11,760,000, and dividing that by 9.8 and by 1000 returns 1200.
            return aPressure / 9.8 / aTVD;
        }
        /// <summary>
        /// Учет гидростатического давления
        /// </summary>
        /// <param name="aDensity">Плотность бурового раствора, кг/м3</param>
        /// <param name="aTVD">Толщина слоя бурового раствора, м</param>
        /// <returns>Гидростатическое давление, кПа</returns>
        public static double DensityToPressure(double aDensity, double aTVD)
        {
            return aDensity * aTVD * 9.8;
        }
        /// <summary>
        /// Shared registry of the pressure-loss methods, built once on first use. GetMethod(int)
        /// indexes into it, so the order set below is part of the contract: 0 BinghamMethod, 1
        /// PowerLaw, 2 HershelBulkley, 3 API, 4 HBWeightedAvg.
        /// </summary>
        static CustomMethod[] methods;
        private static void InitialiseMethods()
        {
            // The array is created only while it is still null, so every caller after the first
            // shares the same method instances.
            if (methods == null)
            {
                methods = new CustomMethod[] { new BinghamMethod(), new PowerLaw(), new HershelBulkley(), new API(), new HBWeightedAvg() };
            }
        }

        /// <summary>
        /// Набор методов
        /// </summary>
        public static CustomMethod[] Methods 
        {
            get
            {
                // Returns the shared array itself, so a caller that writes into it changes what
                // GetMethod returns afterwards.
                InitialiseMethods();
                return Calculator.methods;
            }
        }

        /// <summary>
        /// Получает метод по его индексу
        /// </summary>
        /// <param name="aIndex"></param>
        public static CustomMethod GetMethod(int aIndex)
        {
            InitialiseMethods();
            // There is no bounds check, so an index outside 0..4 throws IndexOutOfRangeException.
            return Calculator.methods[aIndex];
        }

        /// <summary>
        /// Получает метод по его имени
        /// </summary>
        /// <param name="aName"></param>
        public static CustomMethod GetMethod(string aName)
        {
            InitialiseMethods();
            for (int i = 0; i < Calculator.methods.Length; i++)
            {
                // Ordinal, case-sensitive match against each method's Name. The first match wins,
                // and no match returns null.
                if(Calculator.methods[i].Name.Equals(aName))
                {
                    return Calculator.methods[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Рассчитывает обычные потери на давление, используя определенный метод, preffered method CustomMethod.PressureLoss
        /// </summary>
        /// <param name="aMethodName">Наименование метода</param>
        /// <param name="aOD">Наружный диаметр трубы</param>
        /// <param name="aID">Внутренний диаметр</param>
        /// <param name="aMudWeight">Плотность бурового раствора</param>
        /// <param name="aRheology">Реология бурового раствора</param>
        /// <param name="aVelocity">Скорость потока</param>
        /// <returns></returns>
        public static PLData PressureLoss(string aMethodName, double aOD, double aID, double aMudWeight, IRPMData aRheology, double aVelocity)
        {
            CustomMethod method = GetMethod(aMethodName);
            // An unknown name leaves method null, so this call then throws NullReferenceException.
            // The optional aFull argument keeps its default of true here.
            return method.PressureLoss(aOD, aID, aMudWeight, aRheology, aVelocity);
        }

        /// <summary>
        /// Рассчитывает потери на давление при спускоподъемных операциях, используя определенный метод, preffered method CustomMethod.PressureLossWhileTripping
        /// </summary>
        /// <param name="aMethodName">Наименование метода</param>
        /// <param name="aOD">Наружный диаметр трубы</param>
        /// <param name="aID">Внутренний диаметр</param>
        /// <param name="aMudWeight">Плотность бурового раствора</param>
        /// <param name="aRheology">Реология бурового раствора</param>
        /// <param name="aRunningSpeed">Скорость СПО</param>
        /// <returns></returns>
        public static PLData PressureLossWhileTripping(string aMethodName, double aOD, double aID, double aMudWeight, IRPMData aRheology, double aRunningSpeed)
        {
            // Routes to PressureLossWhileTripping_Lap rather than PressureLossWhileTripping. An
            // unknown name fails the same way as in PressureLoss.
            return GetMethod(aMethodName).PressureLossWhileTripping_Lap(aOD, aID, aMudWeight, aRheology, aRunningSpeed);
        }

        /// <summary>
        /// Учет влияния эксцентриситета
        /// </summary>
        /// <param name="aOD">Наружный диаметр трубы</param>
        /// <param name="aID">Внутренний диаметр трубы</param>
        /// <param name="aPressureLoss">Потери давления</param>
        /// <param name="aEccentricity">Эксцентриситет</param>
        /// <param name="aWOB">Нагрузка</param>
        /// <param name="aAngle">Угол отклонения</param>
        /// <param name="aCased">Обсажена ли скважина</param>
        public static void AddEccentricityEffect(double aOD, double aID, ref PLData aPressureLoss, double aEccentricity, double aWOB, double aAngle, bool aCased)
        {
            // Zero eccentricity leaves the loss untouched. Any other value is read as a
            // percentage, and its sign is ignored.
            if (aEccentricity == 0)
            {
                return;
            }

            // Example: 40 becomes 0.4, and -40 yields the same e through Math.Abs below.
            aEccentricity /= 100;

            double e = Math.Abs(aEccentricity);
            HoleType holeType = HoleType.Skewed;

            // The uniform-eccentric constants apply only with zero weight on bit together with
            // either an angle above 15 or a cased hole. Every other combination uses the skewed
            // constants.
            if (aWOB == 0 && (aAngle > 15 || aCased == true))
            {
                holeType = HoleType.UniformEccentric;
            }

            // критерии Рейнольдса ламинарный, смешанный
            double NRelam = 0;
            double NRemix = 0;
            // квадратичные зависимости для ламинарного режима
            double masterfactorfirstEquatn_1 = 0;
            double masterfactorfirstEquatn_2 = 0;
            // зависимости при двусторонних режимах
            double F1 = 0;
            double F2 = 0;

            // The flow index picks one of three bands. A FlowIndex computed as in
            // CustomMethod.PressureLoss, after Check has passed, has R300 < R600 < 2·R300. It
            // therefore lies above 0 and below 3.32·log10(2) ≈ 0.9994 and always lands in a band.
            // Outside 0..1 every threshold stays 0. A flow index of exactly 0 makes the e/alpha
            // terms infinite.
            double alpha = aPressureLoss.FlowIndex;

            // Все формулы адаптированы под научные работы
            // www.petroleumengineer.ru/training/toolcoprocessingcalc/index
            // «Техника и технология бурения нефтяных и газовых скважин»
            if (0.00 <= alpha && alpha <= 0.55)
            {
                // In each band, NRelam and NRemix bound the transition range.
                // masterfactorfirstEquatn_1 is the Reynolds number where blending away from F1
                // starts, and masterfactorfirstEquatn_2 is the factor reached at NRelam.
                NRelam = 2700;
                NRemix = 4000;

                if (holeType == HoleType.Skewed)
                {
                    masterfactorfirstEquatn_1 = 1000;
                    masterfactorfirstEquatn_2 = 1.05;
                }
                else
                {
                    masterfactorfirstEquatn_1 = 1000;
                    masterfactorfirstEquatn_2 = 0.728;
                }

            }
            else if (0.55 < alpha && alpha <= 0.75)
            {
                NRelam = 2400;
                NRemix = 3500;

                if (holeType == HoleType.Skewed)
                {
                    masterfactorfirstEquatn_1 = 900;
                    masterfactorfirstEquatn_2 = 1.19;
                }
                else
                {
                    masterfactorfirstEquatn_1 = 800;
                    masterfactorfirstEquatn_2 = 0.852;
                }
            }
            else if (0.75 < alpha && alpha <= 1)
            {
                NRelam = 2100;
                NRemix = 3100;

                if (holeType == HoleType.Skewed)
                {
                    masterfactorfirstEquatn_1 = 820;
                    masterfactorfirstEquatn_2 = 1.22;
                }
                else
                {
                    masterfactorfirstEquatn_1 = 750;
                    masterfactorfirstEquatn_2 = 0.93;
                }
            }

            // Ratio of the two diameters as passed; it has no unit, so both inputs only need the
            // same unit. F1 and F2 below are cubics in e whose coefficients depend on alpha and on
            // this ratio. Both equal 1 at e = 0.
            double kDiameter = aID / aOD;

            // Расчет Fi1 
            F1 = 1 - 0.072 * (e) * Math.Pow(kDiameter, 0.8454) / alpha -
                     1.500 * Math.Pow(e, 2) * Math.Pow(alpha, 0.5) * Math.Pow(kDiameter, 0.1852) +
                     0.960 * Math.Pow(e, 3) * Math.Pow(alpha, 0.5) * Math.Pow(kDiameter, 0.2527);

            // Расчет Fi2
            F2 = 1 - 0.0480 * (e) * Math.Pow(kDiameter, 0.8454) / (alpha) -
                     2.0 / 3 * Math.Pow((e), 2) * Math.Pow(alpha, 0.5) * Math.Pow(kDiameter, 0.1852) +
                     0.285 * Math.Pow(e, 3) * Math.Pow(alpha, 0.5) * Math.Pow(kDiameter, 0.2527);

            // The factor is chosen by Reynolds number: F1 below masterfactorfirstEquatn_1 and F2
            // otherwise. The two ifs below then overwrite that choice inside the transition range.
            double kFactor = 1;
            double Re = aPressureLoss.ReinoldsNumber;

            if (Re < masterfactorfirstEquatn_1)
            {
                kFactor = F1;
            }
            else
            {
                kFactor = F2;
            }

            if (masterfactorfirstEquatn_1 <= Re && Re <= NRelam)
            {
                // Linear blend from F1 at masterfactorfirstEquatn_1 to masterfactorfirstEquatn_2
                // at NRelam. Example, alpha 0.6 with a skewed hole: at Re 1650 the factor is
                // halfway between F1 and 1.19.
                kFactor = F1 + (Re - masterfactorfirstEquatn_1) * (masterfactorfirstEquatn_2 - F1) / (NRelam - masterfactorfirstEquatn_1);
            }
            if (NRelam <= Re && Re <= NRemix)
            {
                // Second blend, from masterfactorfirstEquatn_2 at NRelam to F2 at NRemix. At Re
                // equal to NRelam both ifs run and both give masterfactorfirstEquatn_2, so the
                // factor is continuous there.
                kFactor = masterfactorfirstEquatn_2 + (Re - NRelam) * (F2 - masterfactorfirstEquatn_2) / (NRemix - NRelam);
            }

            // The correction multiplies the gradient. If AddRPMEffect has already added its term,
            // that term is scaled too, so the calling order changes the result.
            aPressureLoss.PLGradient *= kFactor;
        }


        /// <summary>
        /// Учитывает вращение колонны при расчете потерь давления, добавляет эту величину к текущим потерям давления
        /// </summary>
        /// <param name="aOD">Наружный диаметр трубы</param>
        /// <param name="aID">Внутренний диаметр трубы</param>
        /// <param name="aPressureLoss">Текущие потери давления</param>
        /// <param name="aRPM">Вращения ротора</param>
        public static void AddRPMEffect(double aOD, double aID, ref PLData aPressureLoss, double aRPM)
        {
            // Zero RPM adds nothing, and a negative RPM makes the added term negative.
            if (aRPM == 0)
            {
                return;
            }

            // Only the ratio ID/OD enters the extra loss: a quadratic in that ratio, scaled by
            // 0.00001·RPM. Example: a ratio of 0.5 and 100 RPM give (−0.5396 + 4.4955)·0.001 ≈
            // 0.00396 before conversion.
            double OD = Converter.Length.mm_To_in(aOD);
            double ID = Converter.Length.mm_To_in(aID);

            // http://www.petroleumengineer.ru/knowledge/calculations/calculations-88
            double extraLoss = (-1.0792 * (ID / OD) + 17.982 * Math.Pow(ID / OD, 2)) * 0.00001 * aRPM;

           // Converted by psiPft_To_kPaPm and then added, whereas the eccentricity factor
           // multiplies PLGradient.
           aPressureLoss.PLGradient += Converter.PressureGradient.psiPft_To_kPaPm(extraLoss);
        }

        /// <summary>
        /// Расчет гидравлической мощности
        /// </summary>
        /// <param name="aFlowRate">Расход, м3/мин</param>
        /// <param name="aPressureLoss">Давление, кПа</param>
        public static double GetHydraulicPower(double aFlowRate, double aPressureLoss)
        {
            // Flow times pressure, divided by 1714 after converting both, then turned into watts.
            // Zero flow or zero pressure gives zero power.
            return Converter.Power.HP_To_Watt(Converter.FlowRate.M3PM_To_GPM(aFlowRate) * Converter.Pressure.kPa_to_psi(aPressureLoss) / 1714);
        }
        /// <summary>
        /// Расчет скорости потока
        /// </summary>
        /// <param name="aArea">Поперечное сечение</param>
        /// <param name="aFlowRate">Расход</param>
        public static double GetVelocity(double aArea, double aFlowRate)
        {
            // Only an exact zero is rejected. A negative area passes and flips the sign of the
            // velocity.
            if (aArea == 0)
            {
                throw new ArgumentException(Resources.AreaGThZero);
            }
            return aFlowRate / aArea;
        }

        /// <summary>
        /// Расчет скорости подъема, спуска
        /// </summary>
        /// <param name="aOD">Наружный диаметр</param>
        /// <param name="aID">Внутренний диаметр</param>
        /// <param name="aRunningSpeed">Скорость СПО</param>
        public static double GetTrippingVelocity(double aOD, double aID, double aRunningSpeed)
        {
            // Running speed is scaled by the ratio of Pipe.GetArea of aID to AnnularSection.Area
            // of aOD and aID, with both diameters divided by 1000 first. The sign follows
            // aRunningSpeed, which is why the tripping methods compare the absolute value with the
            // critical velocity.
            return Pipe.GetArea(aID / 1000) * aRunningSpeed / AnnularSection.Area(aOD / 1000, aID / 1000);
        }


        /// <summary>
        /// Расчет эффективной скорости бурового раствора
        /// </summary>
        /// <param name="aFlowArea">Поперечное сечение</param>
        /// <param name="aPipeOD">Наружный диаметр бурильной трубы</param>
        /// <param name="aRunningSpeed">Скорость СПО</param>
        public static double GetEffectiveMudVelocity(double aFlowArea, double aPipeOD, double aRunningSpeed)
        {
            // Unlike in GetTrippingVelocity, aPipeOD reaches Pipe.GetArea unscaled, so it must
            // already be in a unit that matches aFlowArea. The 0.45 term adds that share of the
            // running speed on top of the displaced-area term.
            return 0.45 * aRunningSpeed + (Pipe.GetArea(aPipeOD) / aFlowArea * aRunningSpeed);
        }

        /// <summary>
        /// Расчет комбинированного параметра очистки скважины (Combined Cleaning Index)
        /// </summary>
        /// <param name="aMudWeight">Плотность бурового раствора в кг/м3</param>
        /// <param name="aVelocity">Скорость потока в м/мин</param>
        /// <param name="aPV">Пластическая вязкость</param>
        /// <param name="aYP">Динамическое напряжение сдвига в кПа</param>
        public static double GetCCI(double aMudWeight, double aVelocity, double aPV, double aYP)
        {
            // Inputs are converted first, while aPV is used as given. Velocity is converted to a
            // per-second figure and then multiplied by 60.
            aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
            aVelocity = Converter.Speed.mpm_to_ftps(aVelocity) * 60;
            aYP = Converter.Pressure.kPa_tp_lbf100ft2(aYP);
            // Упрощенная модель n,K реологии бурового раствора
            double n = 3.322 * Math.Log10((2 * aPV + aYP) / (aPV + aYP));
            // n and K are derived as if 2·PV + YP and PV + YP were the 600 and 300 RPM readings.
            // Example: PV 20 and converted YP 10 give n ≈ 0.737 and K ≈ 154.7. With a converted
            // mud weight of 10 and velocity of 100, the index is 10·100·154.7/400000 ≈ 0.387. PV +
            // YP of zero gives NaN.
            double K = Math.Pow(511, 1 - n) * (aPV + aYP);
            // The result is rounded to three decimals, so very small indices come back as 0.
            return Math.Round((aMudWeight * aVelocity * K) / 400000, 3);
        }

        /// <summary>
        /// Вычисления, связанные с реологией бурового раствора
        /// </summary>
        public static class Rheology
        {
            /// <summary>
            /// Расчет пластической вязкости
            /// </summary>
            /// <param name="aData">Реология в формате OFITE</param>
            /// <returns>Пластическая вязкость в сантипуазах</returns>
            public static double GetPV(IRPMData aData)
            {
                // Dial difference between the 600 and 300 RPM readings, returned without
                // conversion, unlike GetYP. Example: 50 and 30 give 20.
                return aData.R600 - aData.R300;
            }

            /// <summary>
            /// Расчет пластической вязкости
            /// </summary>
            /// <param name="aR600">Реология при 600 об/мин</param>
            /// <param name="aR300">Реология при 300 об/мин</param>
            /// <returns>Пластическая вязкость в сантипуазах</returns>
            public static double GetPV(double aR600, double aR300)
            {
                return aR600 - aR300;
            }

            /// <summary>
            /// Расчет динамического напряжения сдвига
            /// </summary>
            /// <param name="aData">Реология в формате OFITE</param>
            /// <returns>Динамическое напряжение сдвига в кПа</returns>
            public static double GetYP(IRPMData aData)
            {
                // 2·R300 − R600 converted by lbp100ft2_to_kPa; readings of 50 and 30 give 10
                // before conversion. Check rejects readings for which this value is zero or less.
                return Converter.Pressure.lbp100ft2_to_kPa(aData.R300 * 2.0 - aData.R600);
            }

            /// <summary>
            /// Расчет динамического напряжения сдвига
            /// </summary>
            /// <param name="aR600">Реология при 600 об/мин</param>
            /// <param name="aR300">Реология при 300 об/мин</param>
            /// <returns>Динамическое напряжение сдвига в кПа</returns>
            public static double GetYP(double aR600, double aR300)
            {
                return Converter.Pressure.lbp100ft2_to_kPa(aR300 * 2.0 - aR600);
            }

            /// <summary>
            /// Расчет статического напряжения сдвига, результат выражен в кПа
            /// </summary>
            /// <param name="aData">Реология</param>
            /// <returns>Статическое напряжение сдвига в кПа</returns>
            public static double GetLSYP(IRPMData aData)
            {
                // Same formula applied to the 6 and 3 RPM readings. Check allows this value to be
                // zero but not negative.
                return Converter.Pressure.lbp100ft2_to_kPa(aData.R3 * 2.0 - aData.R6);
            }

            /// <summary>
            /// Расчет отношения статического напряжения сдвига к динамическому напряжению сдвига
            /// </summary>
            /// <param name="aData">Реология</param>
            /// <returns>Отношение</returns>
            public static double GetLSYPdivYP(IRPMData aData)
            {
                double YP = GetYP(aData);
                // Only an exact zero is rejected here, since Check is not called. A negative YP
                // yields a negative ratio.
                if (YP == 0)
                {
                    throw new DivideByZeroException(CalcLibrary.Properties.Resources.YPNotEqualZero);
                }
                return Math.Round(GetLSYP(aData) / YP, 3);
            }

            /// <summary>
            /// Проверяет реологию согласно стандарту API Recommended practice 13d "Rheology and hydraulics of oil-well drilling fluids". 
            /// Section 1, Table 1, item 19
            /// </summary>
            public static string Check(IRPMData aData)
            {
                // Returns the message of the first broken rule, or string.Empty when all rules
                // pass. Callers test only for string.Empty and throw the message on failure. Rule
                // one requires the six readings to fall strictly from R600 down to R3, so equal
                // neighbours fail.
                if (!(aData.R600 > aData.R300 && aData.R300 > aData.R200 && aData.R200 > aData.R100 && aData.R100 > aData.R6 && aData.R6 > aData.R3))
                {
                    return CalcLibrary.Properties.Resources.RheologyRule1;
                }

                // Fails when 2·R300 ≤ R600, that is, when the yield point would be zero or
                // negative. Together with rule one, this keeps R600/R300 strictly between 1 and 2.
                if (aData.R300 * 2 <= aData.R600)
                {
                    return CalcLibrary.Properties.Resources.RheologyRule2;
                }

                // The comparison is strict, so 2·R3 equal to R6 passes and a zero low-shear yield
                // is allowed.
                if (aData.R3 * 2 < aData.R6)
                {
                    return CalcLibrary.Properties.Resources.RheologyRule3;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Расчеты гидравлических задач, связанных с применением долота
        /// </summary>
        public static class Bit
        {
            /// <summary>
            /// Потери давления на долоте
            /// </summary>
            /// <param name="aTFA">Поперечное сечение насадок на долоте</param>
            /// <param name="aFlowRate">Расход</param>
            /// <param name="aMudWeight">Плотность бурового раствора</param>
            /// <returns>Потери давления на долоте в кПа</returns>
            public static double PressureLoss(double aTFA, double aFlowRate, double aMudWeight)
            {
                // Only an exact zero TFA is rejected, because TFA is squared in the divisor.
                if (aTFA == 0)
                {
                    throw new ArgumentException(Resources.TFA_GThZero);
                }
                double Kc = 0.95; // FLC (Flow Loss Coefficent)
                // Loss = gpm² · ppg / (0.95² · 12032 · TFA²) in psi, then converted. Example: 400
                // gpm, 10 ppg and 0.5 in² give 1,600,000 / 10,858.9 / 0.25 ≈ 589 psi.
                double pb = Math.Pow(Converter.FlowRate.M3PM_To_GPM(aFlowRate), 2) * Converter.Density.kgm3_to_ppg(aMudWeight) / Math.Pow(Kc, 2) / 12032 / Math.Pow(Converter.Area.mm2_to_in2(aTFA), 2);
                return Converter.Pressure.psi_to_kPa(pb);
             }

            /// <summary>
            /// Производит расчет оптимального сечения TFA
            /// </summary>
            /// <param name="aFlowRate">Расход при бурении м3/мин</param>
            /// <param name="aMudWeight">Плотность бурового раствора кг/м3</param>
            /// <param name="aPressureLoss">Потери давления на долоте кПа</param>
            public static double GetOptimalTFA(double aFlowRate, double aMudWeight, double aPressureLoss)
            {
                // Mud weight and loss must both be positive because they sit under the square
                // root.
                if (aMudWeight <= 0)
                {
                    throw new ArgumentException(string.Format(Resources.ValueGreaterThan_F2, Resources.MudWeight, 0));
                }

                if (aPressureLoss <= 0)
                {
                    throw new ArgumentException(string.Format(Resources.ValueGreaterThan_F2, Resources.PressureLossOnBit, 0));
                }

                aFlowRate = Converter.FlowRate.M3PM_To_GPM(aFlowRate);
                aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
                aPressureLoss = Converter.Pressure.kPa_to_psi(aPressureLoss);
                // Solves the PressureLoss formula for TFA: 2.96·√1238.5 ≈ 104.2 matches
                // 0.95·√12032 ≈ 104.2. So 400 gpm, 10 ppg and 589 psi come back as about 0.5 in².
                // Zero flow gives zero area.
                double res = aFlowRate / 2.96 / Math.Pow(1238.5 * aPressureLoss / aMudWeight, 0.5);

                return Converter.Area.in2_to_mm2(res);
            }

            /// <summary>
            /// Производит расчет силы струи бурового раствора
            /// </summary>
            /// <param name="aTFA">Оптимальная площадь поперечного сечения насадок на долоте</param>
            /// <param name="aFlowRate">Расход при бурении м3/мин</param>
            /// <param name="aMudWeight">Плотность бурового раствора кг/м3</param>
            /// <returns>Сила струи в Ньютонах</returns>
            public static double JetImpactForce(double aTFA, double aFlowRate, double aMudWeight)
            {
                // A non-positive TFA is rejected because it divides the flow.
                if (aTFA <= 0)
                {
                    throw new ArgumentException(Resources.TFA_GThZero);
                }

                // TFA is divided by 10⁶ before it divides the flow, and the resulting nozzle
                // velocity is converted to a per-second figure. The velocity uses the unconverted
                // flow, so this line must stay before aFlowRate is reassigned.
                double velocity = Converter.Speed.mpm_to_ftps(aFlowRate / (aTFA/ Math.Pow(10, 6)));
                aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
                aFlowRate = Converter.FlowRate.M3PM_To_GPM(aFlowRate);
                // Force in lbf is velocity · ppg · gpm / 1930, then converted to newtons. Flow
                // enters twice, once through velocity, so doubling the flow quadruples the force.
                return Converter.Force.lbf_to_newton(velocity * aMudWeight * aFlowRate / 1930);
            }

            /// <summary>
            /// Подбирает размеры насадок
            /// </summary>
            /// <param name="aNFA">The N FA.</param>
            /// <param name="aNozzlesCount">Количество насадок</param>
            /// <returns>Размеры в дюймах*32</returns>
            public static double[] NozzlesSizes(double aNFA, int aNozzlesCount)
            {
                // Greedy sizing in whole 32nds. ND holds the sizes chosen so far, seeded with
                // ND[0] = 0, and SND holds the running sum of their squares. Both arrays are
                // therefore one longer than the result, and a zero count returns an empty array.
                double[] ND = new double[aNozzlesCount + 1];
                ND[0] = 0;
                double[] SND = new double[aNozzlesCount + 1];
                SND[0] = 0;
                double[] result = new double[aNozzlesCount];

                aNFA = Converter.Area.mm2_to_in2(aNFA);

                for (int i = 1; i <= aNozzlesCount; i++)
                {
                    SND[i] = Math.Round(SND[i - 1] + Math.Pow(ND[i - 1], 2));
                    // Each step spreads the area still unassigned, on the 1303.797 scale, over the
                    // nozzles not yet sized, then takes the root and rounds. Later nozzles absorb
                    // the rounding of earlier ones. Example: 0.5 in² and 3 nozzles: 651.9/3 → 15,
                    // then (651.9 − 225)/2 → 15, then (651.9 − 450)/1 → 14. Math.Round sends
                    // halves to the even neighbour, and a negative remainder gives NaN.
                    ND[i] = Math.Round(Math.Sqrt(1303.797 * (aNFA - SND[i] / 1303.797) / (aNozzlesCount - i + 1)));
                    // ND is in 32nds, so it is divided by 32 before in_To_mm, and the returned
                    // sizes are in millimetres.
                    result[i - 1] = Converter.Length.in_To_mm(ND[i] / 32);
                }
      
                return result;
            }

            /// <summary>
            /// Производит расчет расхода для заданной кинетической энергии приходящейся на квадратный дюйм площади долота
            /// </summary>
            /// <param name="aDesiredHPPA">Требуемая кинетическая мощность, приходящаяся на единицу площади долота, Вт/см2</param>
            /// <param name="aBitDiameter">Диаметр долота, м</param>
            /// <param name="aTFA">Суммарное сечения насадок на долоте, м2</param>
            /// <param name="aMudWeight">Плотность бурового раствора, кг/м3</param>
            /// <returns>Расход, м3/мин</returns>
            public static double FlowRate(double aDesiredHPPA, double aBitDiameter, double aTFA, double aMudWeight)
            {
                // All inputs are converted first, so the mud weight check below runs on the
                // converted value.
                aDesiredHPPA = Converter.HPPerArea.wpm_to_hppin2(aDesiredHPPA);
                aBitDiameter = Converter.Length.mm_To_in(aBitDiameter);
                aTFA = Converter.Area.mm2_to_in2(aTFA);
                aMudWeight = Converter.Density.kgm3_to_ppg(aMudWeight);
                if (aMudWeight <= 0)
                {
                    throw new ArgumentException(Resources.MudWeightGThZero);
                }
                // Combines hydraulic power = Q·P/1714 with the PressureLoss relation P =
                // Q²·ppg/(0.95²·12032·TFA²) and solves for Q³ =
                // HPPA·Area.Disk(bit)·1714·0.95²·12032·TFA²/ppg. Flow therefore grows with the
                // cube root of the requested power per area.
                return Converter.FlowRate.gpm_to_m3pm(Math.Pow(aDesiredHPPA * 1714 * Area.Disk(aBitDiameter) * Math.Pow(0.95, 2) * 12032* Math.Pow(aTFA, 2) / aMudWeight , 1.0 / 3));
            }

            /// <summary>
            /// Производит расчет оптимизации насадок для заданной кинетической энергии приходящейся на квадратный дюйм площади долота
            /// </summary>
            /// <param name="aVFA">Суммарное сечения насадок на долоте, м2</param>
            /// <param name="aNozzlesCount">Количество насадок</param>
            /// <returns>Размеры насадок, мм</returns>
            public static double[] JetsSizeOptimization(double aVFA, int aNozzlesCount)
            {
                // Same greedy rounding as NozzlesSizes, so both methods return identical sizes for
                // the same inputs.
                double[] ND = new double[aNozzlesCount + 1];
                ND[0] = 0;
                double[] SND = new double[aNozzlesCount + 1];
                SND[0] = 0;
                double[] result = new double[aNozzlesCount];

                aVFA = Converter.Area.mm2_to_in2(aVFA);

                for (int i = 1; i <= aNozzlesCount; i++)
                {
                    SND[i] = Math.Round(SND[i - 1] + Math.Pow(ND[i - 1], 2));
                    ND[i] = Math.Round(Math.Sqrt(1303.797 * (aVFA - SND[i] / 1303.797) / (aNozzlesCount - i + 1)));
                    result[i - 1] = Converter.Length.in_To_mm(ND[i] / 32);
                }

                return result;
            }

        }
    }

    /// <summary>
    /// Исключения гидравлического калькулятора
    /// </summary>
    public class HydraulicMethodException : ApplicationException
    {
        /// <summary>
        /// Создает экземпляр класса 
        /// </summary>
        /// <param name="message"></param>
        public HydraulicMethodException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Базовый класс для всех классов методов расчета потерь давления. 
    /// </summary>
    public abstract partial class CustomMethod
    {
        /// <summary>
        /// Множитель пересчета напряжение сдвига из (дин*100см2)->(кПа)
        /// </summary>
        public const double ShearStressFactor = 1.067;
        /// <summary>
        /// Множитель пересчета скорости сдвига из (об/мин)->(1/c)
        /// </summary>
        public const double ShearRateFactor = 1.703;

        /// <summary>
        /// Вычисляет вязкость бурового раствора используя данные об оборотах из по вискозиметру Fann Model 35
        /// </summary>
        /// <param name="aRHFactors">Коэффициенты, объект с ними передается из аргумента function coefficients объекта Object GetRHFactors(RPMData aFannData)</param>
        /// <param name="aRPM">Обороты на вискозиметре</param>
        /// <returns>Вязкость, КСП</returns>
        public abstract double GetCalcRheology(object aRHFactors, double aRPM);

        /// <summary>
        /// Вязкость раствора при заданных оборотах вискозиметра
        /// </summary>
        /// <param name="aRHFactors">Коэффициенты, объект с ними передается из аргумента function coefficients объекта Object GetRHFactors(RPMData aFannData)</param>
        /// <param name="aRPM">RPM</param>
        /// <returns></returns>
        public abstract double GetViscosity(object aRHFactors, double aRPM);

        /// <summary>
        /// Рассчитывает коэффициенты реологии на основе данных, получееных с Fann 35M
        /// </summary>
        /// <param name="aFannData">Данные реологии, получееные с помощью Fann Model 35</param>
        /// <returns>Я все равно не знаю какая реологическая модель кроется за этим методом, кладу результаты в свои объекты, возвращаю ссылку на объект</returns>
        public abstract object GetRHFactors(IRPMData aFannData);


        /// <summary>
        /// Название метода
        /// </summary>
        public abstract string Name { get;}

        /// <summary>
        /// Вычисляет скорости сдвига для переданных оборотов с учетом фактора сдвига
        /// </summary>
        /// <returns></returns>
        public static RPMData GetShearRate()
        {
            // Fills a fresh RPMData through RPMData.FillWithRPM, then scales every entry by
            // ShearRateFactor.
            RPMData result = new RPMData();
            RPMData.FillWithRPM(result);
            RPMData.Mul(result, ShearRateFactor);
            return result;
        }

        /// <summary>
        /// Вычисляет скорость сдвига основываясь на переданном значении вращения вискозиметра
        /// </summary>
        /// <param name="aRPM"></param>
        /// <returns></returns>
        public static double GetShearRate(double aRPM)
        {
                // Example: 600 gives 1021.8, and 3 gives 5.109.
                return aRPM * ShearRateFactor;
        }
        /// <summary>
        /// Вычисляет CР основываясь на переданных значениях оборотов вискозиметра
        /// </summary>
        /// <param name="aData"></param>
        /// <returns></returns>
        public static RPMData GetShearStress(IRPMData aData)
        {
            // Builds a new RPMData from aData through RPMData.Write and scales each reading by
            // ShearStressFactor; a reading of 30 becomes 32.01.
            RPMData result = new RPMData();
            RPMData.Write(aData, result);
            RPMData.Mul(result, ShearStressFactor);
            return result;
        }
        /// <summary>
        /// Вычисляет вязкость жидкости используя данные об оборотах из по вискозиметру Fann Model 35
        /// </summary>
        /// <param name="aFannData">Данные об оборотах на вискозиметре</param>
        /// <param name="aCalcData">Рассчитанные вязкости бурового раствора при заданных оборотах вискозиметра(Rheology)</param>
        /// <param name="aViscosity">Вязкость бурового раствора при заданных оборотах вискозиметра(Viscosity)</param>
        public void CalcRheology(IRPMData aFannData, IRPMData aCalcData, IRPMData aViscosity)
        {
            // The coefficients come from this method's own GetRHFactors. The object's type belongs
            // to each subclass, so factors from one method must not be passed to another method's
            // CalcRheology.
            CalcRheology(GetRHFactors(aFannData), aCalcData, aViscosity);
        }

        /// <summary>
        /// Вычисляет вязкость жидкости используя данные об оборотах из по вискозиметру Fann Model 35
        /// </summary>
        /// <param name="aRHFactors">Коэффициенты, объект с ними передается из аргумента function coefficients объекта Object GetRHFactors(RPMData aFannData)</param>
        /// <param name="aCalcData">Рассчитанные вязкости бурового раствора при заданных оборотах вискозиметра(Rheology)</param>
        /// <param name="aViscosity">Вязкость бурового раствора при заданных оборотах вискозиметра(Viscosity)</param>
        public void CalcRheology(object aRHFactors, IRPMData aCalcData, IRPMData aViscosity)
        {
            // Either output may be null and is then skipped. Each output that is filled gets
            // values at the six standard speeds: 600, 300, 200, 100, 6 and 3.
            if (aViscosity != null)
            {
                aViscosity.R600 = GetViscosity(aRHFactors, 600);
                aViscosity.R300 = GetViscosity(aRHFactors, 300);
                aViscosity.R200 = GetViscosity(aRHFactors, 200);
                aViscosity.R100 = GetViscosity(aRHFactors, 100);
                aViscosity.R6 = GetViscosity(aRHFactors, 6);
                aViscosity.R3 = GetViscosity(aRHFactors, 3);
            }
            if (aCalcData != null)
            {
                aCalcData.R600 = GetCalcRheology(aRHFactors, 600);
                aCalcData.R300 = GetCalcRheology(aRHFactors, 300);
                aCalcData.R200 = GetCalcRheology(aRHFactors, 200);
                aCalcData.R100 = GetCalcRheology(aRHFactors, 100);
                aCalcData.R6 = GetCalcRheology(aRHFactors, 6);
                aCalcData.R3 = GetCalcRheology(aRHFactors, 3);
            }
        }

        /// <summary>
        /// Рассчитывает потери давления на участке Колонна бурильных труб – Кольцевое пространство
        /// НЕ УЧИТЫВАЕТ ВРАЩЕНИЕ КОЛОННЫ И ЭКСЦЕНТРИСИТЕТ
        /// </summary>
        /// <param name="aOD">Наружный диаметр трубы</param>
        /// <param name="aID">Внутренний диаметр</param>
        /// <param name="aMudWeight">Плотность бурового раствора</param>
        /// <param name="aRheology">Реология бурового раствора</param>
        /// <param name="aVelocity">Скорость потока</param>
        /// <returns></returns>
        public virtual PLData PressureLoss(double aOD, double aID, double aMudWeight, IRPMData aRheology, double aVelocity, bool aFull = true)
        {
            // Mud weight is checked first, so when both inputs are bad its message wins. Check
            // then runs a second time only to supply the exception text.
            if (aMudWeight <= 0)
            {
                throw new HydraulicMethodException(CalcLibrary.Properties.Resources.MudWeightGThZero);
            }

            // Check runs before the flow index, so R300 is nonzero and R600/R300 lies in (1, 2).
            // The returned PLData carries only FlowIndex; 50 and 30 give 3.32·log10(1.667) ≈
            // 0.736.
            if (Hydraulic.Calculator.Rheology.Check(aRheology) != string.Empty)
            {
                throw new HydraulicMethodException(Hydraulic.Calculator.Rheology.Check(aRheology));
            }
            //Расчитываем индекс потока
            return new PLData()
            {
                FlowIndex = 3.32 * Math.Log10(aRheology.R600 / aRheology.R300)
            };
        }

        /// <summary>
        /// Рассчитывает потери давления на участке: кольцевое пространство обсадного или открытого ствола – кольцевое пространство бурильных труб
        /// Формула из статьи: Повышение эффективности строительства и сопровождения скважин // Нефтегазовое дело.
        /// </summary>
        /// <param name="aOD">Наружный диаметр трубы</param>
        /// <param name="aID">Внутренний диаметр</param>
        /// <param name="aMudWeight">Плотность бурового раствора</param>
        /// <param name="aRheology">Реология бурового раствора</param>
        /// <param name="aRunningSpeed">Скорость СПО</param>
        /// <returns></returns>
        public PLData PressureLossWhileTripping(double aOD, double aID, double aMudWeight, IRPMData aRheology, double aRunningSpeed)
        {
            // OD must exceed ID so that the gap and the logarithm of the ratio below stay defined.
            if (aOD <= aID)
            {
                throw new HydraulicMethodException(CalcLibrary.Properties.Resources.SectionODGThID);
            }
            if (aMudWeight <= 0)
            {
                throw new HydraulicMethodException(CalcLibrary.Properties.Resources.MudWeightGThZero);
            }
            if (Hydraulic.Calculator.Rheology.Check(aRheology) != string.Empty)
            {
                throw new HydraulicMethodException(Hydraulic.Calculator.Rheology.Check(aRheology));
            }

            PLData result = new PLData();
            // Both the displacement velocity and the critical velocity are computed from the
            // inputs as passed.
            double velocity = Calculator.GetTrippingVelocity(aOD, aID, aRunningSpeed);
            result.CriticalVelocity = GetCriticalVelocity(aOD, aID, aMudWeight, aRheology);
            double beta = aID / aOD;
            // The regime depends only on the size of the velocity, so running in and pulling out
            // at the same speed behave alike. A velocity exactly at critical counts as laminar.
            if (Math.Abs(velocity) <= result.CriticalVelocity)
            {
                result.FlowType = FlowType.Laminar;
                // beta is replaced by a regime-specific function of the diameter ratio. It weights
                // how much running speed is subtracted from the annular velocity.
                beta = 1 / (2 * Math.Log(1 / beta)) - Math.Pow(beta, 2) / (1 - Math.Pow(beta, 2));
            }
            else
            {
                // Example: a ratio of 0.5 gives (√0.375 − 0.25)/0.75 ≈ 0.483.
                beta = (Math.Sqrt((Math.Pow(beta, 4) + beta) / (1 + beta)) - Math.Pow(beta, 2)) / (1 - Math.Pow(beta, 2));
                result.FlowType = FlowType.Turbulent;
            }

            double paramA = Converter.Speed.mpm_to_ftps(velocity) - beta * Converter.Speed.mpm_to_ftps(aRunningSpeed);
            // The plastic term R600 − R300 scales with that velocity over the squared gap, and the
            // yield term 2·R300 − R600 over the gap alone, giving psi per foot.
            // Calculator.PressureLossWhileTripping calls the _Lap variant instead of this method.
            double plgrad = (aRheology.R600 - aRheology.R300) * paramA / (1000 * Converter.Area.mm2_to_in2(Math.Pow((aOD - aID), 2))) + (2 * aRheology.R300 - aRheology.R600) / (200 * Converter.Length.mm_To_in(aOD - aID));
            result.PLGradient = Converter.PressureGradient.psiPft_To_kPaPm(plgrad);
            return result;
        }

        /// <summary>
        /// Рассчитывает потери давления на участке: кольцевое пространство обсадного или открытого ствола – кольцевое пространство бурильных труб
        /// Формула из статьи: Необходимость внесения изменений в Российский стандарт по моделированию гидродинамических процессов при бурении нефтяных и газовых скважин на примере стандарта СТО Газпром 2-3.2-352-2009 // журнал "Oilfield Engineering" - журнал инженеров нефтегазового дела. – Июнь 2010, № 06 (546).
        /// </summary>
        /// <param name="aOD">Наружный диаметр трубы</param>
        /// <param name="aID">Внутренний диаметр</param>
        /// <param name="aMudWeight">Плотность бурового раствора</param>
        /// <param name="aRheology">Реология бурового раствора</param>
        /// <param name="aRunningSpeed">Скорость СПО</param>
        /// <returns></returns>
        public PLData PressureLossWhileTripping_Lap(double aOD, double aID, double aMudWeight, IRPMData aRheology, double aRunningSpeed)
        {
            if (aOD <= aID)
            {
                throw new HydraulicMethodException(CalcLibrary.Properties.Resources.SectionODGThID);
            }

            if (aMudWeight <= 0)
            {
                throw new HydraulicMethodException(CalcLibrary.Properties.Resources.MudWeightGThZero);
            }
            if (Hydraulic.Calculator.Rheology.Check(aRheology) != string.Empty)
            {
                throw new HydraulicMethodException(Hydraulic.Calculator.Rheology.Check(aRheology));
            }

            PLData result = new PLData();
            // These two values need the unconverted inputs, so they must be computed before aOD,
            // aID and aRunningSpeed are reassigned to converted units below.
            double velocity = Calculator.GetTrippingVelocity(aOD, aID, aRunningSpeed);
            result.CriticalVelocity = GetCriticalVelocity(aOD, aID, aMudWeight, aRheology);
            aOD = Converter.Length.mm_To_in(aOD);
            aID = Converter.Length.mm_To_in(aID);
            aRunningSpeed = Converter.Speed.mpm_to_ftps(aRunningSpeed) * 60;
            // Effective velocity = (0.45 + ID²/(OD² − ID²)) · speed · 1.5. Example: 5 and 8.5 inch
            // with a converted speed of 100 give (0.45 + 25/47.25)·150 ≈ 146.9.
            double effectiveVel = (0.45 + Math.Pow(aID, 2) / (Math.Pow(aOD, 2) - Math.Pow(aID, 2))) * aRunningSpeed * 1.5;

            // The regime test uses the displacement velocity, not effectiveVel.
            if (Math.Abs(velocity) <= result.CriticalVelocity)
            {
                result.FlowType = FlowType.Laminar;
                // Power-law n and k come from the 600 and 300 readings; k = R300/511ⁿ makes k·511ⁿ
                // reproduce R300.
                double n = 3.32 * Math.Log10(aRheology.R600 / aRheology.R300);
                double k = aRheology.R300 / Math.Pow(511, n);
                // lambda scales effective velocity by 2.4 over the gap, and tau = k·lambdaⁿ. The
                // gradient is then 3.33·tau/gap/1000.
                double lambda = 2.4 * effectiveVel / (aOD - aID);
                double tau = k * Math.Pow(lambda, n);
                result.PLGradient = 3.33 * tau / (aOD - aID) / 1000;
            }
            else
            {
                result.FlowType = FlowType.Turbulent;
                // effectiveShDotRate turns the effective velocity into a flow through the annulus
                // area using the 24.5 divisor. The turbulent gradient then rises with flow to the
                // 1.8 power and with PV to the 0.2 power.
                double effectiveShDotRate = effectiveVel * (Math.Pow(aOD, 2) - Math.Pow(aID, 2)) / (24.5);
                double plasticVisc = aRheology.R600 - aRheology.R300;
                result.PLGradient = 0.000077 * (Math.Pow(Converter.Density.kgm3_to_ppg(aMudWeight), 0.8) * Math.Pow(effectiveShDotRate, 1.8) * Math.Pow(plasticVisc, 0.2)) / (Math.Pow(aOD - aID, 3) * Math.Pow(aOD + aID, 1.8));
            }
            // Both branches produce psi per foot, which is converted here once.
            result.PLGradient = Converter.PressureGradient.psiPft_To_kPaPm(result.PLGradient);
            return result;
        }

    }
}
