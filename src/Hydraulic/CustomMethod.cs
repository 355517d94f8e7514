namespace CalcLibrary.Hydraulic
{
    public abstract partial class CustomMethod
    {
        /// <summary>
        /// Рассчитывает критическую скорость потока бурового раствора
        /// </summary>
        /// <param name="aOD">Наружный диаметр, мм</param>
        /// <param name="aID">Внутренний диаметр, мм</param>
        /// <param name="aMudWeight">Плотность бурового раствора, кг/м3</param>
        /// <param name="aRheology">Реология бурового раствора</param>
        /// <returns>Критическая скорость, м/мин</returns>
        protected abstract double GetCriticalVelocity(double aOD, double aID, double aMudWeight, IRPMData aRheology);
    }
}
