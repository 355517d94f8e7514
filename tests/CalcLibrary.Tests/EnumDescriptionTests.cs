/*
 * Checks that EnumDescriptionConverter takes enum names from their resource descriptions. It does
 * this both through static lookups and through an instance built for one enum type, and it
 * converts in both directions between values and description strings.
 */
using CalcLibrary;
using CalcLibrary.Hydraulic;
using CalcLibrary.WellDesign;
using Xunit;

namespace CalcLibrary.Tests
{
    public class EnumDescriptionTests
    {
        [Fact]
        public void NamesComeFromTheResources()
        {
            Assert.Equal(new[] { "None", "Laminar", "Turbulent", "Mixed", "Unknown" }, EnumDescriptionConverter.GetNames(typeof(FlowType)));
            Assert.Equal(new[] { "Open hole", "String casing", "Cement", "Mud", "Riser", "Stack of B.O.P", "Drillpipe", "Air", "Water" },
                EnumDescriptionConverter.GetNames(typeof(WCDetailType)));
            EnumDescriptionConverter converter = new EnumDescriptionConverter(typeof(WCDetailType));
            Assert.Equal("Stack of B.O.P", converter.ToDescription(WCDetailType.BOPStack));
            // A value that is not of the converter's enum type gives null instead of an exception.
            Assert.Null(converter.ToDescription((object)"not a value"));
            Assert.Equal(WCDetailType.Riser, converter.FromDescription("Riser"));
            Assert.Equal("Riser", EnumDescriptionConverter.GetName(WCDetailType.Riser));
            // values that do not run from 0 keep their order
            converter = new EnumDescriptionConverter(typeof(PumpType));
            Assert.Equal(new[] { "Duplex", "Triplex" }, converter.Names);
            Assert.Equal("Triplex", converter.ToDescription(PumpType.Triplex));
            // A raw integer is accepted too. Here 2 maps to Duplex, which is first in Names, so
            // lookups go by the enum's underlying values and not by position.
            Assert.Equal("Duplex", converter.ToDescription((object)2));
            Assert.Equal(PumpType.Triplex, converter.FromDescription("Triplex"));
        }
    }
}
