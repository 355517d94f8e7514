/*
 * Holds the inputs of a Clark hole-cleaning calculation (mud with its viscometer dial readings,
 * hole geometry, operating mode) and a record for its results. Mud fits its own readings to
 * Herschel-Bulkley once, at construction.
 */
using CalcLibrary.Hydraulic;
using LocalizationExt;
using System;

namespace CalcLibrary.HoleCleaning.Clark
{
	public class Mud : IRPMData
	{
		public Mud(double aWeight, double aR600, double aR300, double aR200, double aR100, double aR6, double aR3)
		{
			// The readings are assigned before the fit because GetRHFactors reads them from this
			// object, and the fitted values are not recomputed if a reading changes later.
			Weight = aWeight;
			R600 = aR600;
			R300 = aR300;
			R200 = aR200;
			R100 = aR100;
			R6 = aR6;
			R3 = aR3;

			//Рассчитать реологию из Herschel-Bulkley
			HershelBulkley hb = new HershelBulkley();
			// The fit must return INKt0Factors, or the as-cast yields null and the next line
			// throws.
			var factors = hb.GetRHFactors(this) as INKt0Factors;
			yp = factors.t0 * 1000;
			k = Converter.Pressure.lbp100ft2_to_kPa(factors.k) * 1000;
			n = factors.n;
		}

		public double Weight { get; set; }
		public double R600 { get; set; }
		public double R300 { get; set; }
		public double R200 { get; set; }
		public double R100 { get; set; }
		public double R6 { get; set; }
		public double R3 { get; set; }
		public double ShearStress(double aDialReaidings) =>
			aDialReaidings * 1.066 * 0.4788025898;  //Вычисление напряжения сдвига Па

		public double yp { get; private set; }
		/// <summary>
		/// Unlike yp, n and k, this is recomputed from the current R600 and R300 on every read.
		/// </summary>
		public double pv => ShearStress(R600) - ShearStress(R300);
		public double n { get; private set; }
		public double k { get; private set; }
	}

	public struct Hole
	{
		/// <summary>
		/// Угол наклона ствола скважины (от вертикали)
		/// </summary>
		public double Angle { get; set; }
		public double OD { get; set; }
		public double ID { get; set; }
		public double Eccentricity { get; set; }
		public double BedHeight { get; set; }
	}

	public class OperationMode
	{
		public double FlowRate { get; set; }
		public double ROP { get; set; }
		public double RPM { get; set; }
		public double BitSize { get; set; }
		/// <summary>
		/// Recomputed from ROP and BitSize on each read.
		/// </summary>
		public double CuttingsRate => ROP * Clark.Disk(BitSize);
	}

	public struct Output
	{
		/// <summary>
		/// Относительная высота шламовой подушки
		/// </summary>
		public double BedHeight { get; set; }
		public double Concentration { get; set; }
		public double SettlingVelocity { get; set; }
		public double MudVelocity { get; set; }
		public double TransportRatio { get; set; }
		public double FeedingConcentration { get; set; }
		public double MinFlowRate { get; set; }
	}
}
