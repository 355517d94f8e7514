namespace CalcLibrary.WellSurvey
{
    /// <summary>
    /// класс описывающий отдельный замер инкремантометра
    /// </summary>
    public class Survey : ISurvey
    {
        private double depth;
        private double angle;
        private double azimuth;

        /// <summary>
        /// Глубина
        /// </summary>
        public double Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        /// <summary>
        /// Угол наклона, градусов
        /// </summary>
        public double Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        /// <summary>
        /// Азимут, градусов
        /// </summary>
        public double Azimuth
        {
            get { return azimuth; }
            set { azimuth = value; }
        }

    }
}
