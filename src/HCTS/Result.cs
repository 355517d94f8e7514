/*
 * Holds a snapshot of a hole-cleaning project's inputs and a copy of its hole sections. CopyData
 * pulls the scalar inputs from an HCPTProject, applies its unit system, which the setter also
 * passes to Sections, and then rebuilds Sections. Most getters return stored values as they are,
 * while ROP, ftYieldPoint and CuttingSG are derived when read.
 */
using System;
using LocalizationExt;
using CalcLibrary;

namespace CalcLibrary.HCTS
{
	/// <summary>
	/// Результат расчета
	/// </summary>
	[Serializable()]
	public class Result
	{
		// Входные параметры
		// Расход (input)
		protected double FFlowRate;
		// Скорость вращения бурильной колонны (rpm)
		protected double FPipeRotation;
		// Скорость проходки (input)
		protected double FROP;
		protected double FPipeEccentricity;
		protected double FYieldPoint;
		// Плотность бурового раствора  (input)
		protected double FFluidDensity;
		// Пластическая вязкость (input)
		protected double FPlasticViscosity;
		// Размер частиц шлама  (input)
		protected double FCuttingSize;
		// Плотность шлама  (input)
		protected double FCuttingDensity;
		protected HoleSections FHoleSections;
		private UnitSystem fUnitSystem = UnitSystem.OilField;

		public Result()
		{
			// Starts with an empty sections collection, so Sections can be used before CopyData
			// runs.
			FHoleSections = new HoleSections(null);
		}

		public string CurrMUName
		{
			// Every unit system other than Metric is labelled in feet.
			get { return fUnitSystem == UnitSystem.Metric ? "m" : "ft"; }
		}

		public void CopyData(HCPTProject aProject)
		{
			FFlowRate = aProject.FlowRate;
			FPipeRotation = aProject.PipeRotation;
			FROP = aProject.ROP;
			FYieldPoint = aProject.ftYieldPoint;
			FFluidDensity = aProject.FluidDensity;
			FPlasticViscosity = aProject.Viscosity;
			FCuttingSize = aProject.CuttingSize;
			FCuttingDensity = aProject.CuttingDensity;
			UnitSystem = aProject.UnitSystem;
			// Clearing first makes repeated calls replace the sections instead of appending to
			// them. Each project section is wrapped in a new HoleSection, so this result does not
			// hold the project's section objects.
			Sections.Clear();
			foreach (HoleSection h in aProject.Sections)
			{
				Sections.Add(new HoleSection(h));
			}
		}

		public UnitSystem UnitSystem//Установка единицы измерения
		{
			set
			{
				fUnitSystem = value;
				Sections.UnitSystem = value;
			}
		}

		public double FlowRate
		{
			get
			{
				return FFlowRate;
			}
		}

		public double PipeRotation
		{
			get
			{
				return FPipeRotation;
			}
		}

		public double ROP
		{
			get
			{
				double v = FROP;
				switch (fUnitSystem)
				{
					// The stored ROP is scaled by Consts.MetersInFeet for metric output; any other
					// unit system gets the stored value.
					case UnitSystem.Metric: v = FROP * Consts.MetersInFeet; break;
					case UnitSystem.OilField: v = FROP; break;
				}
				return v;
			}
		}

		public double YieldPoint
		{
			get
			{
				return FYieldPoint;
			}
		}

		public double ftYieldPoint
		{
			get
			{
				return FYieldPoint / 0.4788026;
			}
		}

		public double FluidDensity
		{
			get
			{
				return FFluidDensity;
			}
		}

		public double Viscosity
		{
			get
			{
				return FPlasticViscosity;
			}
		}

		public double CuttingSize
		{
			get
			{
				return FCuttingSize;
			}
		}

		public double CuttingDensity
		{
			get
			{
				return FCuttingDensity;
			}
		}

		public double CuttingSG
		{
			get
			{
				// Density divided by 1000, for example 2500 gives 2.5.
				return CuttingDensity / 1000d;
			}
		}

		public HoleSections Sections
		{
			get
			{
				return FHoleSections;
			}
		}
	}
}
