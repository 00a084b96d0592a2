// Stand-in for the maker's LabSat API, which cannot be had: one command whose parameters hold each kind that the tester edits.
namespace Melmevo.LabSatAPI
{
    using System;

    public enum Channels
    {
        NotSet,
        One,
        Two,
        Three
    }

    /// <summary>
    /// Plays a file on the unit.
    /// </summary>
    public class Play : LabSatCommandBase
    {
        public Play(int version, string serialNumber) : base(version, serialNumber)
        {
        }

        public Play(string ipAddress) : base(ipAddress)
        {
        }

        public void Start(PlayCommand parameters)
        {
            this.Send(parameters);
        }

        /// <summary>
        /// Asks the unit what it plays.
        /// </summary>
        public void Status()
        {
            this.Send(null);
        }
    }

    [ParameterSection(ParentSubSection = "FILE")]
    public class PlayCommand : ILabSatCommandParameters
    {
        public string FileName { get; set; }

        [Parameter(SubSectionName = "LOOPS")]
        public int? Loops { get; set; }

        [Parameter(SubSectionName = "START")]
        public double? StartSeconds { get; set; }

        [Parameter(ParentParam = "CH", SubSectionName = "ATTN")]
        public float? Attenuation { get; set; }

        [Parameter(SubSectionName = "MUTE")]
        public bool? Mute { get; set; }

        [Parameter(NoParamValue = true, SubSectionName = "PAUSE")]
        public bool Pause { get; set; }

        [Parameter(SubSectionName = "CHANNEL")]
        public Channels? Channel { get; set; }

        [Parameter(SubSectionName = "AT")]
        public DateTime? StartDate { get; set; }
    }
}
