/*
 * Tests the cuttings-transport calculator on a single section and on lists of sections, and the
 * averaging and refresh of cuttings concentration along the well. It also covers the HCPTProject
 * workflow: input checks, progress reporting with cancellation, copying into a Result, and derived
 * fluid values. Interval implements ISection with a fixed 216 by 127 mm annulus and eccentricity
 * 40, so only angle and length vary between sections.
 */
using System;
using System.Collections.Generic;
using CalcLibrary.HCTS;
using Xunit;

namespace CalcLibrary.Tests
{
    public class HCTSTests
    {
        /// <summary>
        /// Mud of 1200 kg/m³ with six rheometer readings, R600 down to R3, shared by the calculator
        /// tests here.
        /// </summary>
        private static MudData Mud()
        {
            return new MudData() { MudDensity = 1200, R600 = 60, R300 = 40, R200 = 32, R100 = 22, R6 = 8, R3 = 6 };
        }

        /// <summary>
        /// The calculator writes its results into the settable properties, so the tests read bed
        /// heights, velocities and concentrations back from the same objects.
        /// </summary>
        private class Interval : ISection
        {
            public Interval(double aAngle, double aLength)
            {
                Angle = aAngle;
                Length = aLength;
            }
            public double OD { get { return 216; } }
            public double ID { get { return 127; } }
            public double Angle { get; private set; }
            public double Eccentricity { get { return 40; } }
            public double StaticBH { get; set; }
            public double MovingBH { get; set; }
            public double CuttConcentration { get; set; }
            public double AnnularVelocity { get; set; }
            public double SlipVelocity { get; set; }
            public double CCI { get; set; }
            public double Length { get; private set; }
        }

        [Fact]
        public void VerticalSectionHasNoBedAndCarriesCuttings()
        {
            Section section = new Section() { OD = 216, ID = 127, Angle = 10 };
            // The third number is the flow rate, 2 m³/min, as the velocity check below shows; at
            // 10° no bed is expected.
            Calculator.Execute(Mud(), section, 10, 60, 2, 2500, 5);
            // 2 m3/min through the annulus area π/4·(0.216² − 0.127²) = 0.02397 m2
            Assert.Equal(2 / 0.02397, section.AnnularVelocity, 0.5);
            Assert.Equal(0, section.StaticBH);
            Assert.Equal(0, section.MovingBH);
            // Slip velocity must be positive and stay below the annular velocity, so cuttings
            // still rise.
            Assert.InRange(section.SlipVelocity, 0.001, section.AnnularVelocity);
            Assert.InRange(section.CuttConcentration, 0.001, 100);
            Assert.True(section.CCI > 0);
        }

        [Fact]
        public void SectionsAlongTheWellGetBedsWhereInclined()
        {
            List<Interval> sections = new List<Interval>() { new Interval(0, 1000), new Interval(60, 500), new Interval(88, 500) };
            Calculator.Execute(Mud(), sections, 10, 60, 1, 2500, 5);
            Assert.Equal(1 / 0.02397, sections[0].AnnularVelocity, 0.5);
            Assert.Equal(0, sections[0].StaticBH + sections[0].MovingBH);
            foreach (Interval section in sections)
            {
                Assert.InRange(section.SlipVelocity, 0.001, section.AnnularVelocity);
                Assert.InRange(section.CuttConcentration, 0.001, 100);
            }
            Assert.True(sections[1].StaticBH > 0 && sections[1].MovingBH > 0);
            Assert.True(sections[2].StaticBH > 0 && sections[2].MovingBH > 0);
            // more flow leaves a lower bed in the inclined section
            double slowBed = sections[1].StaticBH;
            // Execute overwrites results on the same objects, so the earlier bed height is kept in
            // a local before the flow is tripled.
            Calculator.Execute(Mud(), sections, 10, 60, 3, 2500, 5);
            Assert.True(slowBed > sections[1].StaticBH);

            // a list of one section gives the beds of that section alone, and the velocity over them
            List<Interval> one = new List<Interval>() { new Interval(60, 500) };
            Calculator.Execute(Mud(), one, 10, 60, 1, 2500, 5);
            Section alone = new Section() { OD = 216, ID = 127, Angle = 60, Eccentricity = 40 };
            Calculator.Execute(Mud(), alone, 10, 60, 1, 2500, 5);
            Assert.Equal(alone.StaticBH, one[0].StaticBH, 9);
            Assert.Equal(alone.MovingBH, one[0].MovingBH, 9);
            // Square returns the open flow area in mm², hence the division by 10⁶. The velocity
            // over the beds is the flow over that area, not over the full annulus.
            Assert.Equal(1 / (Calculator.Square(one[0]) / 1000000), one[0].AnnularVelocity, 9);
            // a bed up to the centre of hole and pipe: half of each circle, and the bed between them
            Section half = new Section() { OD = 216, ID = 127, StaticBH = 108 };
            // With StaticBH at the hole radius 108, the perimeter is half of each circumference,
            // (216 + 127)·π/2. The bed surface adds 216 − 127, the part of the hole's diameter not
            // covered by the pipe.
            Assert.Equal((216 + 127) * Math.PI / 2 + 216 - 127, Calculator.Perimeter(half), 9);
        }

        [Fact]
        public void CuttingsConcentrationAlongTheSections()
        {
            List<Interval> sections = new List<Interval>() { new Interval(0, 100), new Interval(0, 200) };
            sections[0].CuttConcentration = 1;
            sections[1].CuttConcentration = 4;
            // same annulus, so the average weighs by length
            Assert.Equal(3, Section.GetAvgCuttingsConcentration(sections, 0, 300), 12);
            Assert.Equal(2, Section.GetAvgCuttingsConcentration(sections, 0, 150), 12);
            Assert.Equal((1 * 50 + 4 * 200) / 250.0, Section.GetAvgCuttingsConcentration(sections, 50, 300), 12);
            // below the last section the annulus goes on with no cuttings
            Assert.Equal((1 * 100 + 4 * 200) / 400.0, Section.GetAvgCuttingsConcentration(sections, 0, 400), 12);
            foreach (Interval section in sections)
            {
                section.AnnularVelocity = 60;
                section.SlipVelocity = 6;
            }
            // clean mud washes the cuttings out
            Calculator.RefreshCuttingsConcentration(sections, 100, 0);
            Assert.InRange(sections[0].CuttConcentration, 0, 0.001);
            Assert.InRange(sections[1].CuttConcentration, 0, 0.001);
            // a steady feed of 2 % settles at 2 % over the 90 % transport efficiency
            Calculator.RefreshCuttingsConcentration(sections, 100, 2);
            Assert.Equal(2 / 0.9, sections[0].CuttConcentration, 6);
            Assert.Equal(2 / 0.9, sections[1].CuttConcentration, 6);
        }

        private static HCPTProject Project()
        {
            // The first section sets depth, angle and sizes in metres, unlike the millimetres of
            // Section. The second keeps its defaults, and the third sets only an angle of 70°, yet
            // Project().CheckData reports no errors for them.
            HCPTProject project = new HCPTProject() { UnitSystem = UnitSystem.Metric, FluidDensity = 10, FlowRate = 500, ROPInMU = 10, PipeRotation = 60,
                R600 = 60, R300 = 40, R200 = 32, R100 = 22, R6 = 8, R3 = 6, CuttingDensity = 2500, CuttingSize = 5 };
            project.Sections.Add(new HoleSection(project.Sections) { Depth = 100, Angle = 10, HoleSize = 0.216, PipeSize = 0.127 });
            project.Sections.Add(new HoleSection(project.Sections));
            project.Sections.Add(new HoleSection(project.Sections) { Angle = 70 });
            return project;
        }

        [Fact]
        public void ProjectReportsProgressAndCanBeCancelled()
        {
            HCPTProject project = Project();
            List<int> progress = new List<int>();
            // The callback gets the percent done once per section: 100·1/3 and 100·2/3 truncate to
            // 33 and 66. Calculate returns true when it runs to the end.
            Assert.True(project.Calculate((int aProgress, ref bool aContinue) => progress.Add(aProgress)));
            Assert.Equal(new[] { 33, 66, 100 }, progress);
            Assert.Equal("No cuttings beds", project.Sections[0].SummaryText);
            Assert.True(project.Sections[2].TotalBedHeight > 0);
            Assert.True(project.Sections[0].ReturnVelocity > 0);

            Result result = new Result();
            // CopyData copies values into new section objects, so the Result does not share
            // sections with the project.
            result.CopyData(project);
            Assert.Equal(500, result.FlowRate);
            Assert.Equal(project.Sections[2].TotalBedHeight, result.Sections[2].TotalBedHeight);
            Assert.NotSame(project.Sections[2], result.Sections[2]);

            // aContinue turns false at 66, which stops the run. Calculate returns false, and every
            // section's velocity and bed height read 0 afterwards.
            Assert.False(project.Calculate((int aProgress, ref bool aContinue) => aContinue = aProgress < 50));
            foreach (HoleSection section in project.Sections)
                Assert.Equal(0, section.ReturnVelocity + section.TotalBedHeight);

            // the default 2 mm cuttings stay out of suspension, and their concentration is still a number
            project.CuttingSize = 2;
            // A null callback is allowed.
            Assert.True(project.Calculate(null));
            Assert.All(project.Sections, aSection => Assert.True(double.IsFinite(aSection.AC)));
        }

        [Fact]
        public void ProjectFluidAndRotation()
        {
            HCPTProject project = Project();
            // n and K follow the yield stress of the readings as they are now
            double n = project.n, K = project.K;
            // RecalcValues recomputes n and K from the current readings and must give the values
            // already held.
            project.RecalcValues();
            Assert.Equal(n, project.n, 12);
            Assert.Equal(K, project.K, 12);
            // 60 rpm is one turn per second, 2·lPI rad/s, and zero rotation gives exactly 0.
            Assert.Equal(2 * HCPTProject.lPI, project.RotationRadPerSec, 9);
            project.PipeRotation = 0;
            Assert.Equal(0, project.RotationRadPerSec);

            // the moment integrates the laminar volume over the eccentric annulus, radius by radius
            double r1 = 0.0635, r2 = 0.108, e = 0.02, step = 0.078539815;
            Func<double, double> faa = aAngle =>
            {
                // r is the distance, along angle aAngle, from a point offset e from the hole's
                // centre to the hole wall of radius r2.
                double r = e * Math.Cos(aAngle) + Math.Sqrt(r2 * r2 - Math.Pow(e * Math.Sin(aAngle), 2));
                return HCPTProject.FAA(r, r1 / r);
            };
            // Starting from f(0) − f(π) while k = 40 gets weight 2 leaves f(π) counted once.
            // vaz·step/3 is then the composite Simpson sum over 0 to π.
            double vaz = faa(0) - faa(HCPTProject.lPI);
            for (int k = 1; k <= 40; k++)
                vaz += (k % 2 == 1 ? 4 : 2) * faa(k * step);
            double p = -100, alm = 1, bai = 1;
            // p is passed by reference, and the check uses its value after the call:
            // −2·0.01·ratio/p must equal the Simpson integral to 12 digits.
            double ratio = project.MUA(5, 0.02, r1, r2, e, ref p, 0, 0.01, ref alm, ref bai);
            Assert.Equal(vaz * step / 3, -2 * 0.01 * ratio / p, 12);
        }

        [Fact]
        public void CheckDataListsWhatIsMissing()
        {
            HCPTProject project = new HCPTProject();
            project.Sections.Add(new HoleSection(project.Sections) { HoleSize = 0.1, PipeSize = 0.2 });
            project.Sections.Add(new HoleSection(project.Sections) { HoleSize = 0, PipeSize = 0 });
            List<string> errors = new List<string>();
            // CheckData appends one message per problem, and sections are numbered from 1. A zero
            // hole size gives only the "more than 0" message, not also the pipe comparison.
            project.CheckData(errors);
            Assert.Equal(new[] { "Flow Rate Value Should Be More Than 0", "Fluid Density Value Should Be More Than 0", "ROP Value Should Be More Than 0",
                "Section 1: Hole Size Should More Than Pipe Size", "Section 2: Hole Size Should More Than 0" }, errors);
            errors.Clear();
            Project().CheckData(errors);
            Assert.Empty(errors);
            // Setters reject bad values at once with a plain Exception, before CheckData runs.
            Assert.Equal("Cutting Size Value Should Be More Than 0!", Assert.Throws<Exception>(() => project.CuttingSize = 0).Message);
            // a project with missing data is not calculated
            Assert.Equal("Missing Input Data!", Assert.Throws<Exception>(() => project.Calculate(null)).Message);
            Assert.Equal(5, project.Errors.Count);
        }

        [Fact]
        public void SectionDepthMustBePositiveAndUnique()
        {
            HCPTProject project = new HCPTProject();
            HoleSection section = new HoleSection(project.Sections);
            project.Sections.Add(section);
            // Depth must be positive and must differ from every other section's depth in
            // project.Sections, so 100 is refused once other holds it.
            Assert.Equal("Depth Value Should Be More Than 0!", Assert.Throws<Exception>(() => section.Depth = -1).Message);
            HoleSection other = new HoleSection(project.Sections) { Depth = 100 };
            project.Sections.Add(other);
            Assert.Equal("Section With Depth 100 Already Exists!", Assert.Throws<Exception>(() => section.Depth = 100).Message);
        }
    }
}
