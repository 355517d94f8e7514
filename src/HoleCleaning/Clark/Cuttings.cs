using static CalcLibrary.Converter;

namespace CalcLibrary.HoleCleaning.Clark
{
    public struct Cuttings
    {
        #region Constructor
        /// <summary>
        /// Структура бурового шлама
        /// </summary>
        /// <param name="aSize">Размер частиц, мм</param>
        /// <param name="aDensity">Плотность шлама, кгм/м3</param>
        public Cuttings(double aSize, double aDensity, double aBedPorosity, double aReposeAngle)
        {
            Size = aSize;
            Density = aDensity;
            BedPorosity = aBedPorosity;
            ReposeAngle = aReposeAngle;
        }
        #endregion

        #region Property
        /// <summary>
        /// Диаметр частиц, мм
        /// </summary>
        public double Size { get; set; }
        /// <summary>
        /// Плотность шлама, кгм/м3
        /// </summary>
        public double Density { get; set; }
        /// <summary>
        /// Porosity of bed
        /// </summary>
        public double BedPorosity { get; set; }
        /// <summary>
        /// ReposeAngle
        /// </summary>
        public double ReposeAngle { get; set; }
        #endregion
    }
}
