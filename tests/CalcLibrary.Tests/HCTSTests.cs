using System;
using CalcLibrary.HCTS;
using Xunit;

namespace CalcLibrary.Tests
{
    public class HCTSTests
    {
        private static MudData Mud()
        {
            return new MudData() { MudDensity = 1200, R600 = 60, R300 = 40, R200 = 32, R100 = 22, R6 = 8, R3 = 6 };
        }

        [Fact]
        public void VerticalSectionHasNoBedAndCarriesCuttings()
        {
            Section section = new Section() { OD = 216, ID = 127, Angle = 10 };
            Calculator.Execute(Mud(), section, 10, 60, 2, 2500, 5);
            // 2 m3/min through the annulus area π/4·(0.216² − 0.127²) = 0.02397 m2
            Assert.Equal(2 / 0.02397, section.AnnularVelocity, 0.5);
            Assert.Equal(0, section.StaticBH);
            Assert.Equal(0, section.MovingBH);
            Assert.InRange(section.SlipVelocity, 0.001, section.AnnularVelocity);
            Assert.InRange(section.CuttConcentration, 0.001, 100);
            Assert.True(section.CCI > 0);
        }

        [Fact]
        public void SectionDepthMustBePositiveAndUnique()
        {
            HCPTProject project = new HCPTProject();
            HoleSection section = new HoleSection(project.Sections);
            project.Sections.Add(section);
            Assert.Equal("Depth Value Should Be More Than 0!", Assert.Throws<Exception>(() => section.Depth = -1).Message);
            HoleSection other = new HoleSection(project.Sections) { Depth = 100 };
            project.Sections.Add(other);
            Assert.Equal("Section With Depth 100 Already Exists!", Assert.Throws<Exception>(() => section.Depth = 100).Message);
        }
    }
}
