/*
 * Mud-pump helpers: displacement per stroke from liner, stroke and rod sizes, the number of
 * strokes needed for a volume, output per minute, and volume from a stroke count. Cylinder volumes
 * come from Volume.Cilinder.
 */
using System;
using CalcLibrary.Properties;

namespace CalcLibrary
{
    public static class Pump
    {
        public static int StrocksOnVolume(double aVolumePerStrock, double aVolume)
        {
            if (aVolumePerStrock <= 0)
                throw new ArgumentException(Resources.VolumePerStrokeGThZero);
            // Rounds up so the strokes deliver at least the requested volume: 1.05 at 0.02 per
            // stroke gives 52.5, reported as 53.
            return (int)Math.Ceiling(aVolume / aVolumePerStrock);
        }

        public static double VolumePerStroke(double aLinerSize, double aStrockLength, double aRodDm, PumpType aType, PumpAction aAction)
        {
            // The numeric value of aType multiplies the single-cylinder volume. Double action adds
            // the rod-side annulus between liner and rod, scaled by the same multiplier.
            double volumePerStroke = Volume.Cilinder(aLinerSize, aStrockLength) * (byte)aType;
            if (aAction == PumpAction.Double)
                volumePerStroke += Volume.Cilinder(aLinerSize, aRodDm, aStrockLength) * (byte)aType;
            return volumePerStroke;
        }

        public static double VolumePerStroke(double aLinerSize, double aStrockLength, double aRodDm, PumpType aType, PumpAction aAction, double aEffeciency)
        {
            // aEffeciency is a percentage, so 90 scales the result by 0.9.
            return VolumePerStroke(aLinerSize, aStrockLength, aRodDm, aType, aAction) * aEffeciency / 100;
        }

        /// <param name="aVPS">Объем жидкости за ход насоса, м<sup>3</sup>/ход</param>
        /// <param name="aSPM">Число ход-минуту, 1/мин</param>
        public static double PumpOutPut(double aVPS, double aSPM)
        {
            return aVPS * aSPM;
        }

        /// <param name="aVolume">Объем жидкости за ход насоса, м<sup>3</sup>/ход</param>
        /// <param name="aStrokesCount">Число ходов</param>
        public static double GetVolume(double aVolume, double aStrokesCount)
        {
            return aVolume * aStrokesCount;
        }
    }
}
