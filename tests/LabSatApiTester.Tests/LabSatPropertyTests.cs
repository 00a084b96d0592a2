/*
 * Checks how LabSatProperty turns PlayCommand's attribute settings into command text, and how its
 * Value relates to SelectedEnum, SetDateTime and BooleanValueAsString. Each test builds a property
 * through the Property helper, which loads PlayCommand by assembly and type name as the program
 * does, then sets members and asserts the results.
 */
namespace LabSatApi_Reflection.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Xunit;

    /// <summary>
    /// The rules of LabSatProperty, on the LabSatAPI stand-in's parameters, loaded by name as the program loads them.
    /// </summary>
    public class LabSatPropertyTests
    {
        [Fact]
        public void CommandStringJoinsOnlyThePartsThatAreSet()
        {
            Assert.Equal("Play:FILE", Property("FileName").CommandString);
            // Attenuation carries ParentParam "CH" and SubSectionName "ATTN", so both follow the
            // section; FileName has no Parameter attribute, so only "Play:FILE" remains.
            Assert.Equal("Play:FILE:CH:ATTN", Property("Attenuation").CommandString);
            // With a null parent sub-section, the empty part is expected to be dropped rather than
            // leave "Play::LOOPS".
            Assert.Equal("Play:LOOPS", Property("Loops", null).CommandString);
        }

        [Fact]
        public void EnumListsNotSetFirstAndSelectedEnumSetsValue()
        {
            var channel = Property("Channel");
            Assert.Equal(new[] { "Not set", "One", "Two", "Three" }, channel.AvailableEnumValues);

            channel.SelectedEnum = "Two";
            Assert.Equal("Two", channel.Value.ToString());

            // Choosing the "Not set" entry, which is listed first, is expected to clear Value to
            // null rather than store Channels.NotSet.
            channel.SelectedEnum = "Not set";
            Assert.Null(channel.Value);
        }

        [Fact]
        public void BooleanValueAsStringGivesNotSetYesOrNo()
        {
            var mute = Property("Mute");
            Assert.Equal("Not set", mute.BooleanValueAsString);

            mute.Value = true;
            Assert.Equal("Yes", mute.BooleanValueAsString);

            mute.Value = false;
            Assert.Equal("No", mute.BooleanValueAsString);
        }

        [Fact]
        public void SetDateTimeFalseClearsValue()
        {
            var startDate = Property("StartDate");
            startDate.SetDateTime = true;
            startDate.Value = DateTime.Today;

            startDate.SetDateTime = false;
            Assert.Null(startDate.Value);
        }

        [Fact]
        public void SettingValueRaisesItsChange()
        {
            var fileName = Property("FileName");
            var mute = Property("Mute");
            var raised = new List<string>();
            fileName.PropertyChanged += (s, e) => raised.Add("FileName." + e.PropertyName);
            mute.PropertyChanged += (s, e) => raised.Add("Mute." + e.PropertyName);

            fileName.Value = "a.ls3";
            mute.Value = true;
            // Mute, a nullable bool, is expected to raise BooleanValueAsString after Value, while
            // FileName raises only Value.
            Assert.Equal(new[] { "FileName.Value", "Mute.Value", "Mute.BooleanValueAsString" }, raised);
        }

        private static LabSatProperty Property(string name, string parentSubSection = "FILE")
        {
            var parameters = Assembly.Load("LabSatAPI").GetType("Melmevo.LabSatAPI.PlayCommand");
            return new LabSatProperty(parameters.GetProperty(name), "Play", parentSubSection, "LabSatAPI");
        }
    }
}
