/*
 * A survey station: Depth is read-only through this interface, while Angle and Azimuth are
 * settable.
 */
namespace CalcLibrary.WellSurvey
{
    public interface ISurvey
    {
        double Depth { get; }
        double Angle { get; set; }
        double Azimuth { get; set; }
    }
}
