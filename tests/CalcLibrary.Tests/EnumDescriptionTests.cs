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
            Assert.Null(converter.ToDescription((object)"not a value"));
            Assert.Equal(WCDetailType.Riser, converter.FromDescription("Riser"));
            Assert.Equal("Riser", EnumDescriptionConverter.GetName(WCDetailType.Riser));
        }
    }
}
