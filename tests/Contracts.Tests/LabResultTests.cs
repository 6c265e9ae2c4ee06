namespace Contracts.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.Orders;
    using Xunit;
    using Convert = GalraNo.Contract.Orders.Convert;

    public class LabResultTests
    {
        [Theory]
        [InlineData("N", "Black")]
        [InlineData("", "Black")]
        [InlineData("h", "Orange")]
        [InlineData("<", "Orange")]
        [InlineData("HH", "Red")]
        [InlineData("AA", "Red")]
        public void FlagColourFollowsSeverity(string flag, string colour)
        {
            Assert.Equal(colour, Convert.ToColor(flag).Name);
        }

        [Fact]
        public void HighestPanelIndexGivesTheOrderColour()
        {
            Assert.Equal(Color.Black, Convert.ToColor(Convert.ToAbnormalFlag(-1)));
            Assert.Equal(Color.Red, Convert.ToColor(Convert.ToAbnormalFlag(Convert.ToAbnormalFlagIndex("LL") + 5)));
        }

        [Fact]
        public void StoredCodesBecomeContractValues()
        {
            Assert.Equal(ResultStatus.Corrected, Convert.ToResultStatus("c"));
            Assert.Equal(ResultStatus.Unknown, Convert.ToResultStatus("Q"));
            Assert.Equal(OrderType.Lab, Convert.ToOrderType('l'));
            Assert.Equal(OrderType.None, Convert.ToOrderType('Z'));
            Assert.Equal(Application.Unknown, Convert.ToApplication("nobody"));
        }

        [Fact]
        public void CloneLeavesTheOriginalResultsAlone()
        {
            var panel = new ReportedPanel();
            panel.Results.Add(new ReportedResult { ClinicalName = "Glucose" });
            ReportedPanel clone = panel.Clone(true);
            clone.Results.RemoveAt(0);
            Assert.Single(panel.Results);
        }

        [Fact]
        public void PanelOutsideTheDateRangeIsFilteredOut()
        {
            var filter = new ResultsFilter { FromDate = new DateTime(2020, 1, 1) };
            var early = new ReportedPanel { OrderCreateDateTime = new DateTime(2019, 6, 1) };
            var collected = new ReportedPanel { OrderCreateDateTime = new DateTime(2019, 6, 1), CollectionDateTime = new DateTime(2020, 2, 1) };
            Assert.True(early.IsFiltered(filter, ResultsMatchingMode.All));
            Assert.False(collected.IsFiltered(filter, ResultsMatchingMode.All));
        }

        [Fact]
        public void MatchingModeDecidesWhichResultsStay()
        {
            var filter = new ResultsFilter { Description = "gluc", AbnormalOnly = true };
            var normalGlucose = new ReportedResult { ClinicalName = "Glucose", Flag = "N" };
            Assert.True(normalGlucose.IsFiltered(filter, ResultsMatchingMode.All));
            Assert.False(normalGlucose.IsFiltered(filter, ResultsMatchingMode.Any));
            Assert.False(normalGlucose.IsFiltered(new ResultsFilter(), ResultsMatchingMode.All));
        }
    }
}
