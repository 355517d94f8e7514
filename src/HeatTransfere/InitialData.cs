/*
 * Holds one cell's material properties and cell type, with a compact text form.
 */
namespace CalcLibrary.HeatTransfere
{
	public struct InitialData
	{
		// denisty
		public double Density;
		// thermal conductivity
		public double ThermConduc;
		// typical heat capacity
		public double HeatCapacity;
		// cell type
		public eCellType Type;

		public override string ToString()
		{
			// The output order differs from the field order: type, density, heat capacity, then
			// conductivity.
			return string.Format("T:{0} D:{1} HC:{2} TC:{3}", Type.ToString(), Density.ToString(), HeatCapacity.ToString(), ThermConduc.ToString());
		}
	}
}
