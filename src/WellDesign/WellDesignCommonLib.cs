/*
 * Well-construction detail contract: each detail spans Top to Bottom with inner and outer
 * diameters and a kind. WCDetailType members carry DescriptionRes attributes that link each value
 * to a resource key in Resources.
 */
using CalcLibrary.Properties;
using LocalizationExt;

namespace CalcLibrary.WellDesign
{
    public interface IWCDetail
    {
        double Top { get; }
        double Bottom { get; }
        double ID { get; }
        double OD { get; }
        WCDetailType DetailType { get; }
    }

    /// <summary>
    /// No values are assigned explicitly, so they run from 0 upward in declaration order and
    /// OpenHole is the default.
    /// </summary>
    public enum WCDetailType
    {
        [DescriptionRes(typeof(Resources), "OpenHole")]
        OpenHole,
        [DescriptionRes(typeof(Resources), "CasingString")]
        CasingString,
        [DescriptionRes(typeof(Resources), "Cement")]
        Cement,
        [DescriptionRes(typeof(Resources), "Fluid")]
        Fluid,
        [DescriptionRes(typeof(Resources), "Riser")]
        Riser,
        [DescriptionRes(typeof(Resources), "BOPStack")]
        BOPStack,
        [DescriptionRes(typeof(Resources), "Pipe")]
        Pipe,
        [DescriptionRes(typeof(Resources), "Air")]
        Air,
        [DescriptionRes(typeof(Resources), "Water")]
        Water
    }
}
