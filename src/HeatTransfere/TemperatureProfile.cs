/*
 * Keeps a two-dimensional temperature grid.
 */
using LocalizationExt;

namespace CalcLibrary.HeatTransfere
{
	/// <summary>
	/// Описывает профиль температуры
	/// </summary>
	public class TemperatureProfile
	{
		internal double[,] data;

		internal TemperatureProfile(double[,] aData)
		{
			// Cloning keeps later edits to aData out of this profile.
			data = (double[,])aData.Clone();
		}
	}
}
