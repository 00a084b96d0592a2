/*
 * Wraps one reflected method of a LabSat command type so the UI can show it, edit its inputs and
 * run it. The constructor looks for the first parameter whose type implements the
 * ILabSatCommandParameters interface, which is matched by full name string. It takes that type's
 * name and its ParentSubSection attribute value, and builds a LabSatProperty for each settable
 * property of the type. TheCommand hands the method and an optional single property to
 * ViewModel.ExecuteLabSatCommand on a background task. ClearAllProperties resets every property
 * and is enabled only while the owning LabSatCommand is not busy.
 */
namespace LabSatApi_Reflection
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using System.Threading.Tasks;
    using System;
    using Melmevo.Core;

    public class LabSatMethod
    {
        #region Constructor

        private List<LabSatProperty> properties;
        internal LabSatMethod(LabSatCommand command, MethodInfo method)
        {
            this.Command = command;
            this.Method = method;
            // Starts as the reflected method name and is replaced by the parameter type's name
            // once a matching parameter is found.
            this.Name = method == null ? string.Empty : method.Name;

            this.properties = new List<LabSatProperty>();
            this.ClearAllProperties = new MelmevoCommand(this.ExecuteClearAllProperties, this.CanClearAllProperties);

            // Only the first parameter implementing the interface is used; any later match shows a
            // message box and adds no properties.
            foreach (ParameterInfo parameter in method.GetParameters())
            {
                if (parameter.ParameterType.GetInterface("Melmevo.LabSatAPI.ILabSatCommandParameters") != null)
                {
                    if (this.ParameterInformation == null)
                    {
                        this.ParameterInformation = parameter;
                        this.Name = parameter.ParameterType.Name;

                        // find the attributes (SubSection/ Command name)
                        foreach (var attribute in parameter.ParameterType.GetCustomAttributes(true))
                        {
                            // The attribute is recognised by having a property named
                            // ParentSubSection, not by its type; if several attributes carry it,
                            // the last one enumerated wins.
                            var psProperty = attribute.GetType().GetProperty("ParentSubSection");
                            if (psProperty != null)
                            {
                                ParentSubSection = (string)psProperty.GetValue(attribute, null);
                            }
                        }

                        foreach (PropertyInfo parameterProperty in parameter.ParameterType.GetProperties())
                        {
                            // Only properties with a public setter are wrapped, because ViewModel
                            // later assigns them on a freshly constructed parameter object.
                            if (parameterProperty.GetSetMethod() != null)
                            {
                                properties.Add(new LabSatProperty(parameterProperty, command.CommandName, this.ParentSubSection, command.CommandType.Assembly.GetName().Name));
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("!!!");
                    }
                }
            }

            // This read-only view shares the list that ExecuteClearAllProperties walks, so both
            // always see the same properties.
            this.Properties = new ReadOnlyCollection<LabSatProperty>(properties);
            this.TheCommand = new MelmevoCommand(this.ExecuteTheCommand, this.CanExecuteTheCommand);
        }
        #endregion
        #region Properties

        public ICommand ClearAllProperties { get; private set; }
        /// <summary>
        /// False when no matching parameter was found; ViewModel then invokes the method with no
        /// arguments.
        /// </summary>
        public bool HasProperties { get { return this.properties != null && this.properties.Count > 0; } }
        public string HumanName
        {
            get
            {
                // Example: Name "SetModeCommand" becomes "Set Mode Command", and Remove cuts from
                // "Command" to the end, leaving "Set Mode " with a trailing space.
                var name = ViewModel.GetHumanName(this.Name);
                if (name.ToLower().Contains("command"))
                {
                    name = name.Remove(name.IndexOf("Command", StringComparison.OrdinalIgnoreCase));
                }

                return name;
            }
        }

        public string Name { get; private set; }
        public ParameterInfo ParameterInformation { get; private set; }
        public string ParentSubSection { get; private set; }
        public ReadOnlyCollection<LabSatProperty> Properties { get; private set; }
        public ICommand TheCommand { get; private set; }
        internal MethodInfo Method { get; private set; }
        public LabSatCommand Command { get; private set; }

        #endregion
        #region Methods

        /// <summary>
        /// Determine whether or not TheCommand can be executed.
        /// </summary>
        /// <param name="param">Paramater of TheCommand.</param>
        /// <returns>True if it can be executed.</returns>
        private bool CanExecuteTheCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Execute TheCommand.
        /// </summary>
        /// <param name="param">Paramater of TheCommand.</param>
        private void ExecuteTheCommand(object param)
        {
            // Runs on a pool thread because ExecuteLabSatCommand sleeps one second per target; a
            // non-LabSatProperty parameter becomes null, which means all properties are sent.
            Task.Factory.StartNew(() =>
            {
                ViewModel.ExecuteLabSatCommand(this, param as LabSatProperty);
            });
        }

        private bool CanClearAllProperties(object param)
        {
            return !this.Command.IsBusy;
        }

        private void ExecuteClearAllProperties(object param)
        {
            // Each property resets itself according to its kind; see LabSatProperty.ClearValue.
            foreach (LabSatProperty p in this.properties)
            {
                p.ClearValue();
            }
        }

        #endregion
    }
}
