// Stand-in for the maker's LabSat API, which cannot be had: builds a command's text and sends it to the unit through Melmevo.Telnet.
namespace Melmevo.LabSatAPI
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using Melmevo.Telnet;

    public abstract class LabSatCommandBase : ILabSatCommand
    {
        private readonly string host;

        #region Constructor

        /// <summary>
        /// A unit given by serial number is on USB, so it is reached on this machine.
        /// </summary>
        protected LabSatCommandBase(int version, string serialNumber)
        {
            this.host = "localhost";
        }

        protected LabSatCommandBase(string ipAddress)
        {
            this.host = ipAddress;
        }

        #endregion
        #region Properties

        public string CommandText { get; private set; }
        public string OutputText { get; private set; }

        #endregion
        #region Methods

        /// <summary>
        /// Sends the command with the parameters that are set: command, ParentSubSection, then for each parameter
        /// its ParentParam, SubSectionName and value, joined by ':'.
        /// </summary>
        protected void Send(ILabSatCommandParameters parameters)
        {
            var parts = new List<string> { this.GetType().Name };
            if (parameters != null)
            {
                var section = (ParameterSectionAttribute)Attribute.GetCustomAttribute(parameters.GetType(), typeof(ParameterSectionAttribute));
                parts.Add(section?.ParentSubSection);
                foreach (PropertyInfo property in parameters.GetType().GetProperties())
                {
                    var parameter = (ParameterAttribute)Attribute.GetCustomAttribute(property, typeof(ParameterAttribute)) ?? new ParameterAttribute();
                    object value = property.GetValue(parameters, null);
                    if (value == null || (parameter.NoParamValue && !(bool)value))
                    {
                        continue;
                    }

                    parts.Add(parameter.ParentParam);
                    parts.Add(parameter.SubSectionName);
                    if (!parameter.NoParamValue)
                    {
                        parts.Add(value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                }
            }

            this.CommandText = string.Join(":", parts.Where(p => !string.IsNullOrEmpty(p)));
            this.OutputText = new TelnetClient(this.host).Send(this.CommandText);
        }

        #endregion
    }
}
