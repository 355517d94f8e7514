/*
 * Describes one hole section: its geometry inputs (OD, ID, angle, eccentricity, length) and the
 * values a hole-cleaning calculation writes back (bed heights, concentration, velocities, CCI).
 * The static helpers work on ISection values. Equals matches sections by geometry alone, Find uses
 * it to pick a counterpart from a list, and CopyResults transfers calculated values between two
 * sections. GetAvgCuttingsConcentration treats a list as sections stacked end to end from depth
 * zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalcLibrary.HCTS
{
	/// <summary>
	/// Участок ствола скважины
	/// </summary>
	public class Section : ISection
	{
		private double od;
		private double id;
		private double angle;
		private double eccentricity;
		private double staticBH;
		private double movingBH;
		private double cuttConcentration;
		private double transportEff;
		private double annularVelocity;
		private double slipVelocity;
		private double cci;
		private double length;

		public Section()
		{
		}

		/// <summary>
		/// Copies geometry and length only, so the calculated values stay zero until they are set.
		/// Length has no setter, so this is the only place it is assigned.
		/// </summary>
		public Section(ISection aSection)
		{
			od = aSection.OD;
			id = aSection.ID;
			angle = aSection.Angle;
			eccentricity = aSection.Eccentricity;
			length = aSection.Length;
		}

		public double OD
		{
			get
			{
				return od;
			}
			set
			{
				od = value;
			}
		}

		public double ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public double Angle
		{
			get
			{
				return angle;
			}	
			set
			{
				angle = value;
			
			}
		}

		public double Eccentricity
		{
			get
			{
				return eccentricity;
			}
			set
			{
				eccentricity = value;
			}
		}

		public double StaticBH
		{
			get
			{
				return staticBH;
			}
			set
			{
				staticBH = value;
			}
		}

		public double MovingBH
		{
			get
			{
				return movingBH;
			}
			set
			{
				movingBH = value;
			}
		}

		public double CuttConcentration
		{
			get
			{
				return cuttConcentration;
			}
			set
			{
				cuttConcentration = value;
			}
		}

		public double TransportEff
		{
			get
			{
				return transportEff;
			}
			set
			{
				transportEff = value;
			}
		}

		public double AnnularVelocity
		{
			get
			{
				return annularVelocity;
			}
			set
			{
				annularVelocity = value;
			}
		}

		/// <summary>
		/// Exact floating-point comparison of the four geometry values; Length and results are
		/// ignored, so sections of different length can match.
		/// </summary>
		public static Boolean Equals(ISection aSection1, ISection aSection2)
		{
			return ((aSection1.ID == aSection2.ID) && (aSection1.OD == aSection2.OD) && (aSection1.Angle == aSection2.Angle) && (aSection1.Eccentricity == aSection2.Eccentricity));
		}

		/// <summary>
		/// Returns the first match, or null if there is none. An item that does not implement
		/// ISection throws InvalidCastException in the foreach.
		/// </summary>
		public static ISection Find(IList aList, ISection aSection)
		{
			foreach (ISection h in aList)
			{
				if (Equals(aSection, h))
				{
					return h;
				}
			}
			return null;
		}

		public static void CopyResults(ISection aFrom, ISection aTo)
		{
			aTo.StaticBH = aFrom.StaticBH;
			aTo.MovingBH = aFrom.MovingBH;
			aTo.CuttConcentration = aFrom.CuttConcentration;
			aTo.AnnularVelocity = aFrom.AnnularVelocity;
			aTo.SlipVelocity = aFrom.SlipVelocity;
			aTo.CCI = aFrom.CCI;
		}

		/// <summary>
		/// t is the top depth of the current section. Each overlap with the interval weights that
		/// section's concentration by its Volume.Cilinder volume. Example: with lengths 100 and
		/// 100, the interval 50 to 150 takes two pieces of 50 each. For 50 to 250, the loop ends at
		/// t = 200, and another 50 of the last section's geometry is added to the volume only,
		/// which lowers the average. The method returns 0 when no volume builds up, as with an
		/// empty list.
		/// </summary>
		public static double GetAvgCuttingsConcentration(IList aList, double aTop, double aBottom)
		{
			double t = 0;
			double volume = 0;
			double vSum = 0;
			double cSum = 0;
			double cValue;
			foreach (ISection item in aList)
			{
				if (t >= aBottom) break;
				if (t + item.Length > aTop)
				{
					volume = Volume.Cilinder(item.OD / 1000.0, item.ID / 1000.0, Math.Min(aBottom, t + item.Length) - Math.Max(aTop, t));
					cValue = item.CuttConcentration * volume;
					vSum = vSum + volume;
					cSum = cSum + cValue;
				}
				t = t + item.Length;
			}
			if (t <= aBottom && aList.Count > 0)
			{
				ISection last = aList[aList.Count - 1] as ISection;
				volume = Volume.Cilinder(last.OD / 1000.0, last.ID / 1000.0, aBottom - t);
				vSum = vSum + volume;
			}
			if (vSum != 0)
			{
				return cSum / vSum;
			}
			return 0;
		}

		public double SlipVelocity
		{
			get
			{
				return slipVelocity;
			}
			set
			{
				slipVelocity = value;
			}
		}

		public double CCI
		{
			get
			{
				return cci;
			}
			set
			{
				cci = value;
			}
		}

		public double Length
		{
			get
			{
				return length;
			}
		}
	}
}
