/*
 * Wraps one settable property of a command parameter type so the UI can edit it and ViewModel can
 * copy its value onto a parameter object. The property's kind is decided by substring tests on the
 * lower-cased type name (Boolean, DateTime, Double, Single, Int32, String, Nullable). Enum and
 * nullable-enum properties get a list of names headed by a "Not set" entry. Custom attributes are
 * read by property name (ParentParam, SubSectionName, NoParamValue), and the parts present are
 * joined into a colon-separated CommandString. Value holds the edited value, and its setters raise
 * change notifications through RaisePropertyChangedOnUi.
 */
namespace LabSatApi_Reflection
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows;
    using Melmevo.Core;

    public class LabSatProperty : BasePropertyChanged
    {
        #region private variables
        private PropertyInfo property;
        private string selectedEnum;
        private bool setDateTime;
        private object value;
        #endregion


        #region Constructor
        internal LabSatProperty(PropertyInfo property, string commandName, string parentSubSection, string apidllname)
        {
            this.property = property;

            // IsEnum is still false here, so this only checks that none of the name-based kinds
            // matched before testing for an enum.
            if (this.IsUnknownType)
            {
                // Accepts both a plain enum and Nullable of an enum; the underlying enum type is
                // used either way.
                if (property.PropertyType.IsEnum || (Nullable.GetUnderlyingType(property.PropertyType)?.IsEnum ?? false))
                {
                    var enumType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    if (enumType != null)
                    {
                        this.IsEnum = true;
                        this.EnumType = enumType;

                        // Names containing "NotSet" are dropped and replaced by a "Not set" entry
                        // at index 0. Example: names NotSet, On, Off give "Not set", "On", "Off".
                        var values = new List<string>(Enum.GetNames(enumType).Where(n => !n.Contains("NotSet")));
                        values.Insert(0, "Not set");
                        this.AvailableEnumValues = new ReadOnlyCollection<string>(values);
                        // Assigned to the field rather than the property, so Value stays null at
                        // start.
                        this.selectedEnum = this.AvailableEnumValues[0];
                    }
                }
            }

            foreach (object attribute in property.GetCustomAttributes(false))
            {
                PropertyInfo[] attributeProperties = attribute.GetType().GetProperties();
                if (attributeProperties != null)
                {
                    // Only these three attribute property names are read; their declaring
                    // attribute type is not checked.
                    foreach (PropertyInfo attributeProperty in attributeProperties.Where(i => string.Equals(i.Name, "NoParamValue") || 
                                                                                              string.Equals(i.Name, "SubSectionName") ||
                                                                                              string.Equals(i.Name, "ParentParam")))
                    {
                        var attributeValue = attributeProperty.GetValue(attribute, null);
                        switch (attributeProperty.Name)
                        {
                            case "ParentParam":
                                this.ParentParam = (string)attributeValue;
                                break;
                            case "SubSectionName":
                                this.SubSectionName = (string)attributeValue;
                                break;
                            default:
                                // NoParamValue counts only when it holds a bool; it marks the
                                // property as one sent on its own as true by ViewModel.
                                if (attributeValue is bool)
                                {
                                    this.IsMethod = (bool)attributeValue;
                                }
                                break;
                        }
                    }
                }
            }

            // Example: command "A", no parent subsection, ParentParam "B", SubSectionName "C"
            // gives "A:B:C".
            this.CommandString = this.BuildCommandString(new string[] { commandName, parentSubSection, ParentParam, SubSectionName });
        }

        #endregion
        #region Properties
        public ReadOnlyCollection<string> AvailableEnumValues { get; private set; }
        public string BooleanValueAsString
        {
            get
            {
                // Non-boolean properties return null; a boolean with no value returns "Not set",
                // which the converters render in gray italics.
                if (!IsBoolean)
                {
                    return null;
                }

                if (this.value != null)
                {
                    return (bool)this.value == false ? "No" : "Yes";
                }
                else
                {
                    return "Not set";
                }
            }
        }

        internal Type EnumType { get; private set; }
        public string HumanName { get { return ViewModel.GetHumanName(this.Name); } }

        /// <summary>
        /// These are substring tests on the full type name, so Nullable of Boolean
        /// ("System.Nullable`1[System.Boolean]") counts as both IsBoolean and IsNullable.
        /// </summary>
        public bool IsBoolean { get { return this.property.PropertyType.ToString().ToLower().Contains("boolean"); } }
        public bool IsDateTime { get { return this.property.PropertyType.ToString().ToLower().Contains("datetime"); } }
        public bool IsDouble { get { return this.property.PropertyType.ToString().ToLower().Contains("double"); } }
        public bool IsEnum { get; private set; }
        public bool IsFloat { get { return this.IsSingle || this.IsDouble; } }
        public bool IsInt32 { get { return this.property.PropertyType.ToString().ToLower().Contains("int32"); } }
        public bool IsMethod { get; private set; }
        public bool IsNullable { get { return this.property.PropertyType.ToString().ToLower().Contains("nullable"); } }
        public bool IsSingle { get { return this.property.PropertyType.ToString().ToLower().Contains("single"); } }
        public bool IsString { get { return this.property.PropertyType.ToString().ToLower().Contains("string"); } }
        
        /// <summary>
        /// IsNullable is not part of this test, so Nullable of Int32 is still a known type through
        /// IsInt32.
        /// </summary>
        public bool IsUnknownType
        {
            get
            {
                return !this.IsBoolean &&
                    !this.IsDateTime &&
                    !this.IsEnum &&
                    !this.IsFloat &&
                    !this.IsInt32 &&
                    !this.IsString;
            }
        }

        public string Name { get { return this.property.Name; } }
        public string ParentParam { get; private set; }
        public PropertyInfo Property { get { return this.property; } }
        public string PropertyType { get { return this.property.PropertyType.UnderlyingSystemType.ToString(); } }
        public string SelectedEnum
        {
            get
            {
                return this.selectedEnum;
            }

            set
            {
                this.selectedEnum = value;
                // "Not set" contains a space, so it is never a defined enum name and Value becomes
                // null; any listed name parses to its enum value.
                this.Value = Enum.IsDefined(this.EnumType, value) ? Enum.Parse(this.EnumType, value) : null;
                this.RaisePropertyChangedOnUi(() => this.SelectedEnum);
                this.RaisePropertyChangedOnUi(() => this.Value);
            }
        }

        public bool SetDateTime
        {
            get
            {
                return this.setDateTime;
            }

            set
            {
                this.setDateTime = value;
                // Unticking clears Value to null; ticking leaves Value unchanged.
                if (!value)
                {
                    this.Value = null;
                }

                this.RaisePropertyChangedOnUi(() => this.SetDateTime);
            }
        }

        public string SubSectionName { get; private set; }
        public string CommandString { get; private set; }
        public object Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
                this.RaisePropertyChangedOnUi(() => this.Value);
                // BooleanValueAsString is derived from Value, so bindings to it are refreshed too.
                if (this.IsBoolean)
                {
                    this.RaisePropertyChangedOnUi(() => this.BooleanValueAsString);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Branch order matters: a nullable enum takes the enum branch and resets to "Not set";
        /// boolean NoParamValue properties keep their value; any other type reaches the last
        /// branch, which shows a message box and leaves Value unchanged.
        /// </summary>
        internal void ClearValue()
        {
            if (this.IsEnum)
            {
                this.SelectedEnum = this.AvailableEnumValues[0];
            }
            else if (this.IsNullable)
            {
                this.Value = null;
            }
            else if (this.IsString)
            {
                this.Value = string.Empty;
            }
            else if (this.IsBoolean && this.IsMethod)
            {
                // no need to do anything
            }
            else
            {
                MessageBox.Show("wed");
            }
        }

        internal void SetValue(string newValue)
        {
        }

        private string BuildCommandString(string[] data)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string s in data.Where(i => !string.IsNullOrEmpty(i)))
            {
                // The colon is written only once something is already in the builder, so there is
                // never a leading or doubled separator.
                sb.Append(string.Format("{0}{1}", sb.Length > 0 ? ":" : string.Empty, s));
            }

            return sb.ToString();
        }

        private object SetBoolean(string newValue)
        {
            object returnItem = null;

            // Exact, case-sensitive match: "Y" gives true, "N" gives false, anything else gives
            // null.
            if (string.Equals("Y", newValue))
            {
                returnItem = true;
            }
            else if (string.Equals("N", newValue))
            {
                returnItem = false;
            }

            return returnItem;
        }

        private object SetDouble(string newValue)
        {
            object returnItem = null;

            double doubleValue;
            // Parsed with the current culture; text that does not parse gives null.
            if (double.TryParse(newValue, out doubleValue))
            {
                returnItem = doubleValue;
            }

            return returnItem;
        }

        #endregion
    }
}
