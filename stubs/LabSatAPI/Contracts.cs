// Stand-in for the maker's LabSat API, which cannot be had: the interfaces and attributes that the tester finds by name.
namespace Melmevo.LabSatAPI
{
    using System;

    /// <summary>
    /// A command that can be sent to a LabSat unit.
    /// </summary>
    public interface ILabSatCommand
    {
        string CommandText { get; }
        string OutputText { get; }
    }

    /// <summary>
    /// The parameters object of a command's method.
    /// </summary>
    public interface ILabSatCommandParameters
    {
    }

    /// <summary>
    /// The sub-section that a parameters class adds after the command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ParameterSectionAttribute : Attribute
    {
        public string ParentSubSection { get; set; }
    }

    /// <summary>
    /// Where a parameter stands in the command text; NoParamValue marks a flag that sends its path and no value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParameterAttribute : Attribute
    {
        public bool NoParamValue { get; set; }
        public string ParentParam { get; set; }
        public string SubSectionName { get; set; }
    }
}
