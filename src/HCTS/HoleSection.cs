/*
 * Holds one well section: measured depth, inclination, hole and pipe diameters in metres,
 * eccentricity, and the result values the calculation sets through internal setters. Each section
 * refers to its owning HoleSections list and through it to the HCPTProject. The depth, angle and
 * size setters validate input and set the project's Modified flag, so they need an owner whose
 * Owner is non-null. Changing Depth re-sorts the owning list with CompareTo, which keeps sections
 * ordered by depth with no duplicates. TransportRatio, FlowSpeed and CCI are computed on read from
 * the stored results and the project's mud readings.
 */
using System;

namespace CalcLibrary.HCTS
{
    [Serializable]
    public class HoleSection : IComparable
    {

        private HoleSections FOwner;

        private double FDepth;

        private double FAngle;

        private double FHoleSize;

        private double FPipeSize;

        public override String ToString()
        {
            // Example: angle 45 and depth 1000 in metric give "45.0°, 1000.0 m".
            return String.Format("{0:F1}°, {1:F1} {2}", Angle, DepthInMU, CurrMUName);
        }

        /// <summary>
        /// Defaults to OilField. DepthInMU, CurrMUName and the InMU velocities switch on it.
        /// </summary>
        private UnitSystem fUnitSystem = UnitSystem.OilField;

        /// <summary>
        /// Copies fields directly, bypassing the validating setters and the Modified flag. The copy
        /// shares the source's owner reference but is not added to that list.
        /// </summary>
        public HoleSection(HoleSection aSource)
        {
            FOwner = aSource.Owner;
            FDepth = aSource.FDepth;
            FAngle = aSource.FAngle;
            FHoleSize = aSource.FHoleSize;
            FPipeSize = aSource.FPipeSize;
            Q = aSource.Q;
            AC = aSource.AC;
            VMB = aSource.VMB;
            VF = aSource.VF;
            TotalBedAngle = aSource.TotalBedAngle;
            MotionlessBedAngle = aSource.MotionlessBedAngle;
            SWA3 = aSource.SWA3;
            SWA4 = aSource.SWA4;
            TotalBedHeight = aSource.TotalBedHeight;
            MovingBedHeight = aSource.MovingBedHeight;
            MotionlessBedHeight = aSource.MotionlessBedHeight;
            ReturnVelocity = aSource.ReturnVelocity;
            UnitSystem = aSource.UnitSystem;
            SettlingVelocity = aSource.SettlingVelocity;
            fEccentricity = aSource.fEccentricity;
            fPipeEccentricity = aSource.fPipeEccentricity;
        }

        /// <summary>
        /// Seeds a new section from the last one in aOwner: 100 ft deeper, angle 5 degrees higher
        /// capped at 90, and the same diameters and unit system. Example: a last section at 1000 ft
        /// and 88° gives 1100 ft and 90°. The caller adds the section to aOwner. Any exception,
        /// such as a duplicate depth or a missing project, is swallowed and the remaining seed
        /// steps are skipped. An empty owner leaves every field zero.
        /// </summary>
        public HoleSection(HoleSections aOwner)
        {
            FOwner = aOwner;
            if (aOwner.Count != 0)
            {
                try
                {
                    ftDepth = aOwner[aOwner.Count - 1].ftDepth + 100;
                    Angle = Math.Min(aOwner[aOwner.Count - 1].Angle + 5, 90);
                    FHoleSize = aOwner[aOwner.Count - 1].HoleSize;
                    FPipeSize = aOwner[aOwner.Count - 1].PipeSize;
                    UnitSystem = aOwner.UnitSystem;
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Ссылка на владельца коллекции
        /// </summary>
        public HoleSections Owner
        {
            get { return FOwner; }
        }
        /// <summary>
        /// Измеренная глубина
        /// </summary>
        public double Depth
        {
            get
            {
                return FDepth;
            }
            set
            {
                // Depth must be non-negative and unique among the owner's other sections. The
                // owner is then re-sorted so index order follows depth. A null Owner makes the
                // loop throw.
                if (value < 0)
                    throw new Exception("Depth Value Should Be More Than 0!");
                foreach (HoleSection lHoleSection in Owner)
                    if (!object.ReferenceEquals(lHoleSection, this) && lHoleSection.Depth == value)
                        throw new Exception(String.Format("Section With Depth {0} Already Exists!", value));
                FDepth = value;
                Owner.Sort();
                Owner.Owner.Modified = true;
            }
        }
        /// <summary>
        /// Угол
        /// </summary>
        public double Angle
        {
            get
            {
                return FAngle;
            }
            set
            {
                // The accepted range is 0 to 90 inclusive. Values outside it throw and leave the
                // angle unchanged.
                if (value > 90 || value < 0)
                    throw new Exception("Angle Value Should Be More or Equal 0 and Less or Equal 90!");
                FAngle = value;
                Owner.Owner.Modified = true;
            }
        }
        /// <summary>
        /// Диаметр ствола
        /// </summary>
        public double HoleSize
        {
            get
            {
                return FHoleSize;
            }
            set
            {
                FHoleSize = value;
                Owner.Owner.Modified = true;
            }
        }
        /// <summary>
        /// Диаметр ствола в дюймах
        /// </summary>
        public double ftHoleSize
        {
            get
            {
                // Converts metres to inches: 0.2159 gives 8.5.
                return FHoleSize / 0.0254;
            }
            set
            {
                HoleSize = value * 0.0254;
            }
        }
        /// <summary>
        /// Диаметр трубы
        /// </summary>
        public double PipeSize
        {
            get
            {
                return FPipeSize;
            }
            set
            {
                FPipeSize = value;
                Owner.Owner.Modified = true;
            }
        }
        /// <summary>
        /// Диаметр трубы в дюймах
        /// </summary>
        public double ftPipeSize
        {
            get
            {
                return FPipeSize / 0.0254;
            }
            set
            {
                PipeSize = value * 0.0254;
            }
        }
        /// <summary>
        /// Измеренная глубина в футах
        /// </summary>
        public double ftDepth
        {
            get
            {
                return FDepth / Consts.MetersInFeet;
            }
            set
            {
                Depth = value * Consts.MetersInFeet;
            }
        }
        /// <summary>
        /// Единицы измерения
        /// </summary>
        public UnitSystem UnitSystem
        {
            get
            {
                return fUnitSystem;
            }
            set
            {
                // Changes only this section. The owning list's UnitSystem setter is what pushes
                // its value into every section.
                if (fUnitSystem != value)
                {
                    fUnitSystem = value;
                }
            }

        }

        public String CurrMUName
        {
            get
            {
                return UnitSystem == UnitSystem.Metric ? "m" : "ft";
            }
        }

        public double DepthInMU
        {
            get
            {
                // Reads and writes depth in the active unit system. Writes go through the
                // validating Depth setter either way.
                return UnitSystem == UnitSystem.Metric ? Depth : ftDepth;
            }
            set
            {
                if (UnitSystem == UnitSystem.Metric)
                    Depth = value;
                else
                    ftDepth = value;
            }
        }
        /// <summary>
        /// Ширина затрубного пространства
        /// </summary>
        public double ASRWidth
        {
            get
            {
                return HoleSize - PipeSize;
            }
        }
        /// <summary>
        /// Радиус ствола
        /// </summary>
        public double HoleRadius
        {
            get
            {
                return HoleSize / 2;
            }
        }
        /// <summary>
        /// Радиус трубы
        /// </summary>
        public double PipeRadius
        {
            get
            {
                return PipeSize / 2;
            }
        }

        private double fEccentricity = 0;
        private double fPipeEccentricity = 0;

        /// <summary>
        /// Эксцентриситет относительно ствола (м)
        /// </summary>
        public double AbsEccentricity
        {
            get
            {
                return fEccentricity;
            }
            set
            {
                fEccentricity = value;
            }
        }

        /// <summary>
        /// Эксцентриситет относительно ствола (%)
        /// </summary>
        public double PipeEccentricity
        {
            get
            {
                return fPipeEccentricity * 2;
            }
            set
            {
                // Accepts 0 to 100 inclusive and stores half, so setting 60 stores 30 and reads
                // back 60.
                if (value >= 0 & value <= 100)
                {
                    fPipeEccentricity = value * 0.5;
                }
                else
                {
                    throw new Exception("Value should be more or equal 0 and less or equal 100!");
                }
            }
        }

        /// <summary>
        /// Scales the project flow rate by a fixed factor and divides it by the annulus area π(R² −
        /// r²), using HCPTProject.lPI as π. A pipe as large as the hole divides by zero.
        /// </summary>
        public double FlowSpeed { get { return Owner.Owner.FlowRate * 7.576817e-05 / (HCPTProject.lPI * (HoleRadius * HoleRadius - PipeRadius * PipeRadius)); } }

        public double Q { get; internal set; }
        /// <summary>
        /// Концентрация шлама
        /// </summary>
        public double AC { get; internal set; }
        /// <summary>
        /// Reduces AC by the transport ratio percentage: AC 4 at a ratio of 75 gives 3.
        /// </summary>
        public double ACmultTR
        {
            get
            {
                return AC * TransportRatio / 100;
            }
        }
        public double VMB { get; internal set; }
        public double VF { get; internal set; }
        public string SummaryText { get; internal set; }
        /// <summary>
        /// Угол общего слоя от дна скважины
        /// </summary>
        public double TotalBedAngle { get; internal set; }
        /// <summary>
        /// Угол стационарного слоя ото дна скважины
        /// </summary>
        public double MotionlessBedAngle { get; internal set; }
        public double SWA3 { get; internal set; }
        public double SWA4 { get; internal set; }
        /// <summary>
        /// Общая высота слоя
        /// </summary>
        public double TotalBedHeight { get; internal set; }
        /// <summary>
        /// Высота сдвигового слоя
        /// </summary>
        public double MovingBedHeight { get; internal set; }
        /// <summary>
        /// Высота стационарного слоя
        /// </summary>
        public double MotionlessBedHeight { get; internal set; }
        /// <summary>
        /// Скорость возврата
        /// </summary>
        public double ReturnVelocity { get; internal set; }
        /// <summary>
        /// Скорость возврата в MU
        /// </summary>
        public double ReturnVelocityInMU
        {
            get
            {
                return UnitSystem == UnitSystem.Metric ? ReturnVelocity : ReturnVelocity / Consts.MetersInFeet;
            }
        }
        /// <summary>
        /// Общая высота слоя в дюймах
        /// </summary>
        public double ftTotalBedHeight
        {
            get
            {
                return TotalBedHeight / 0.0254;
            }
        }
        /// <summary>
        /// Высота сдвигового слоя в дюймах
        /// </summary>
        public double ftMovingBedHeight
        {
            get
            {
                return MovingBedHeight / 0.0254;
            }
        }
        /// <summary>
        /// Высота стационарного слоя в дюймах
        /// </summary>
        public double ftMotionlessBedHeight
        {
            get
            {
                return MotionlessBedHeight / 0.0254;
            }
        }
        /// <summary>
        /// Обнуление расчитываемых свойств
        /// </summary>
        public void ClearResults()
        {
            // Resets every value the calculation writes except SettlingVelocity, which keeps its
            // last value.
            Q = 0;
            AC = 0;
            VMB = 0;
            VF = 0;
            SummaryText = String.Empty;
            TotalBedAngle = 0;
            MotionlessBedAngle = 0;
            SWA3 = 0;
            SWA4 = 0;
            TotalBedHeight = 0;
            MovingBedHeight = 0;
            MotionlessBedHeight = 0;
            ReturnVelocity = 0;
        }
        /// <summary>
        /// Эффективность переноса
        /// </summary>
        public double TransportRatio
        {
            get
            {
                // A ReturnVelocity of 0 yields infinity or NaN under double division, unlike
                // Calculator.TransportEffeciency, which returns 0.
                return (1 - (SettlingVelocity / ReturnVelocity)) * 100;
            }
        }
        /// <summary>
        /// Скорость осаждения
        /// </summary>
        public double SettlingVelocity { get; internal set; }
        /// <summary>
        /// Скорость осаждения в MU
        /// </summary>
        public double SettlingVelocityInMU
        {
            get
            {
                return UnitSystem == UnitSystem.Metric ? SettlingVelocity : SettlingVelocity / Consts.MetersInFeet;
            }
        }
        
        /// <summary>
        /// Интегральный индекс переноса
        /// </summary>
        public double CCI 
        {
            get 
            {
                // Returns 0 without an owner; with an owner, the project must also be set. It uses
                // the power-law index n = 3.322·log10(R600/R300) and consistency K = 511·R300 /
                // 511^n. K is then multiplied by the per-minute return velocity divided by
                // Consts.MetersInFeet and by fluid density, over 400000. Example: R600 60 and R300
                // 40 give n ≈ 0.585 and K ≈ 532.
                if (Owner == null) return 0;

                double R300 = Owner.Owner.R300;
                double R600 = Owner.Owner.R600;
                double FlowBehaviorIndex = 3.322 * Math.Log10(R600 / R300);
                double ConsistFactor = 511 * R300 / Math.Pow(511, FlowBehaviorIndex);
                double VA = ReturnVelocity * 60 / Consts.MetersInFeet;

                return (ConsistFactor)*VA * Owner.Owner.FluidDensity / 400000;
            } 
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // Orders by Depth for Owner.Sort. obj must be a HoleSection; anything else casts to
            // null and the call throws.
            return Depth.CompareTo((obj as HoleSection).Depth);
        }

        #endregion
    }
}
