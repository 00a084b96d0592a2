/*
 * Main view model. It loads the chosen LabSat API assembly by name once the required DLLs are
 * found in the working directory. It builds a LabSatCommand for every non-abstract type
 * implementing ILabSatCommand, sorted by Identifier, and keeps an overall IsBusy flag in step with
 * the commands. Target text is split into static lists of IP addresses and serial numbers.
 * ExecuteLabSatCommand walks those lists, builds a command instance for each target, fills a
 * parameter object from the LabSatProperty values, invokes the reflected method and copies
 * CommandText and OutputText back for display. The static lists are shared by every instance and
 * read from background tasks.
 */
namespace LabSatApi_Reflection
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows;
    using Melmevo.Core;

    using System.Net;
    using Melmevo.WPF.Utilities;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Messaging;
    using System.IO;

    public class ViewModel : BasePropertyChanged
    {
        private bool isBusy;
        private ReadOnlyCollection<LabSatCommand> labSatCommands;
        private LabSatCommand selectedLabSatCommand;
        private string[] serialNumbersOrIpAddresses;
        public string selectedApiVersion;

        /// <summary>
        /// Keys are assembly names passed to Assembly.Load and checked on disk as
        /// "&lt;key&gt;.dll"; values are display labels.
        /// </summary>
        public Dictionary<string, string> APIVersions { get; set; } = new Dictionary<string, string>() { { "LabSatAPI", "LabSat 3" }, { "LabSat3WBAPI", "LabSat 3 Wideband" } };
        /// <summary>
        /// Returns true when the running Application is not this App, for example inside the XAML
        /// designer; used only to suppress error message boxes.
        /// </summary>
        private Func<bool> InDesignMode = () =>
        {
            return !(Application.Current is App);
        };

        public ViewModel()
        {
            // Setting SelectedAPIVersion runs LoadAPILibrary through its setter; the first key the
            // dictionary enumerates is used.
            this.SelectedAPIVersion = this.APIVersions.FirstOrDefault().Key;
            LoadAPILibrary(this.SelectedAPIVersion);
        }

        private void LoadAPILibrary(string apiVersion)
        {
            // When a file is missing, nothing is loaded and any previously built commands stay as
            // they were.
            if (!CheckForRequiredLibraries(apiVersion))
            {
                return;
            }
            var labSatAPI = Assembly.Load(apiVersion);

            var types = labSatAPI.GetTypes();
                 
            // The interface is matched by the name "ILabSatCommand"; abstract types are skipped
            // because they cannot be constructed.
            var commandTypes = (from t in types
                                where !t.IsAbstract && t.GetInterface("ILabSatCommand") != null
                                select t).ToList();

            var commands = (from x in commandTypes
                            select new LabSatCommand(this, x)).ToList();

            // Every command's IsBusy change recomputes the overall flag, so the view can disable
            // input while any command runs.
            commands.ForEach(c => c.PropertyChanged += (s, e) =>
            {
                if (string.Equals("IsBusy", e.PropertyName))
                {
                    this.IsBusy = this.SetIsBusy();
                }
            });

            this.RaisePropertyChangedOnUi(() => SelectedAPIVersion);
            // Sorted by Identifier for display; at least one command type is required, because the
            // first entry is selected straight away.
            this.labSatCommands = new ReadOnlyCollection<LabSatCommand>(commands.OrderBy(i => i.Identifier).ToList());   

            this.RaisePropertyChangedOnUi(() => this.LabSatCommands);
            this.SelectedLabSatCommand = this.labSatCommands[0];
        }

        public bool IsBusy
        {
            get { return this.isBusy; }
            private set
            {
                this.isBusy = value;
                this.RaisePropertyChangedOnUi(() => this.IsBusy);
            }
        }

        /// <summary>
        /// Gets the list of available LabSat commands.
        /// </summary>
        public ReadOnlyCollection<LabSatCommand> LabSatCommands
        {
            get
            {
                // Each read returns a new wrapper over the same list.
                return this.labSatCommands != null ?
                    (new ReadOnlyCollection<LabSatCommand>(this.labSatCommands)) :
                    null;
            }
        }

        public string SerialNumberOrIpAddress
        {
            get
            {
                return string.Join(Environment.NewLine, this.serialNumbersOrIpAddresses);
            }

            set
            {
                // Splitting on the CR and LF characters separately with RemoveEmptyEntries means
                // Windows line endings and blank lines yield no empty entries.
                this.serialNumbersOrIpAddresses = value.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                // The static lists are rebuilt from scratch on every edit, so they always match
                // the current text.
                ViewModel.IpAddresses.Clear();
                ViewModel.SerialNumbers.Clear();

                foreach(string s in serialNumbersOrIpAddresses)
                {
                    // The pattern accepts dotted quads with each octet 0–255; a line containing
                    // one anywhere is parsed from its first match.
                    MatchCollection m = ViewModel.IpAddressRegEx.Matches(s);
                    if (m.Count > 0)
                    {
                        ViewModel.IpAddresses.Add(IPAddress.Parse(m[0].Value));
                    }
                    else
                    {
                        int serialNumber = 0;
                        // Lines that are neither an address nor an integer are stored as 0;
                        // ExecuteLabSatCommand skips zeros. Example: "abc" becomes 0.
                        ViewModel.SerialNumbers.Add(int.TryParse(s, out serialNumber) ? serialNumber : 0);
                    }
                }

                this.RaisePropertyChangedOnUi(() => this.SerialNumberOrIpAddress);
                this.RaisePropertyChanged(() => ViewModel.SerialNumbers);
                this.RaisePropertyChanged(() => ViewModel.IpAddresses);
            }
        }

        public string SelectedAPIVersion
        {
            get
            {
                return this.selectedApiVersion;
            }

            set
            {
                this.selectedApiVersion = value;
                this.RaisePropertyChanged(() => SelectedAPIVersion);
                this.LoadAPILibrary(SelectedAPIVersion);
            }
        }

        /// <summary>
        /// Gets or sets the currently selected LabSat command.
        /// </summary>
        public LabSatCommand SelectedLabSatCommand
        {
            get
            {
                return this.selectedLabSatCommand;
            }

            set
            {
                this.selectedLabSatCommand = value;
                this.RaisePropertyChangedOnUi(() => this.SelectedLabSatCommand);
            }
        }

        /// <summary>
        /// Static so the static execution methods can read them from a background task without a
        /// ViewModel instance.
        /// </summary>
        internal static List<IPAddress> IpAddresses { get; private set; } = new List<IPAddress>();
        internal static List<int> SerialNumbers { get; private set; } = new List<int>();
        private static Regex IpAddressRegEx = new Regex(@"\b(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b");

        #region Methods

        internal static void ExecuteLabSatCommand(LabSatMethod method, LabSatProperty labSatProperty)
        {
            if (method == null)
            {
                throw new Exception("method could not be found");
            }

            // At least one non-zero serial number or one address is required; otherwise a message
            // is sent through the MvvmLight Messenger under the "SlidingInformationMessage" token
            // and nothing runs.
            if (ViewModel.SerialNumbers.Count(s => s != 0) + ViewModel.IpAddresses.Count == 0)
            {
                Messenger.Default.Send<InformationMessage>(new InformationMessage("Please enter a valid serial number or IP address for the LabSat", "Information"), "SlidingInformationMessage");
                return;
            }
            // Serial numbers run before addresses, one at a time with a one-second pause, because
            // each run writes its target into the shared LabSatCommand just before executing.
            foreach(int serialNumber in ViewModel.SerialNumbers)
            {
                if (serialNumber != 0)
                {
                    method.Command.SerialNumber = serialNumber;
                    // A null address makes GetCommand pick the serial-number constructor.
                    method.Command.IpAddress = null;
                    ViewModel.ExecuteCommandForSerialNumberOrIPAddress(method, labSatProperty);
                    Thread.Sleep(1000);
                }
            }

            foreach (IPAddress ipAddress in ViewModel.IpAddresses)
            {
                // With an address set, GetCommand uses the string constructor and the serial
                // number is ignored.
                method.Command.SerialNumber = 0;
                method.Command.IpAddress = ipAddress;
                ViewModel.ExecuteCommandForSerialNumberOrIPAddress(method, labSatProperty);
                Thread.Sleep(1000);
            }
        }

        internal static void ExecuteCommandForSerialNumberOrIPAddress(LabSatMethod method, LabSatProperty labSatProperty)
        {
            // Output is cleared and IsBusy raised before building anything; IsBusy is cleared
            // again at the end, including after a caught exception.
            method.Command.OutputText = string.Empty;
            method.Command.CurrentCommand = string.Empty;
            method.Command.IsBusy = true;

            object theCommand = GetCommand(method);

            if (theCommand != null)
            {
                try
                {
                    bool validToInvoke = true;
                    object invokeValue = null;
                    if (method.HasProperties)
                    {
                        // The parameter type needs a public parameterless constructor; without one
                        // nothing is invoked and no output is produced.
                        var parameterConstructor = method.ParameterInformation.ParameterType.GetConstructor(new Type[0]);
                        if (parameterConstructor != null)
                        {
                            invokeValue = parameterConstructor.Invoke(new object[] { });
                            // No specific property means all edited values are copied; a specific
                            // property means only that boolean is set, to true.
                            if (labSatProperty == null)
                            {
                                foreach (LabSatProperty prop in method.Properties)
                                {
                                    // Null values are skipped, so the parameter object keeps its
                                    // own defaults for them.
                                    if (prop.Value != null)
                                    {
                                        if (prop.IsString)
                                        {
                                            // Empty strings are treated as not entered and
                                            // skipped.
                                            if (!string.IsNullOrEmpty((string)prop.Value))
                                            {
                                                method.ParameterInformation.ParameterType.GetProperty(prop.Name).SetValue(invokeValue, prop.Value, null);
                                            }
                                        }
                                        else if (prop.IsInt32)
                                        {
                                            int intValue = 0;
                                            // Value is expected to hold the text typed by the
                                            // user; "12" sets 12, while "abc" is skipped. IsInt32
                                            // also matches Nullable of Int32, which accepts the
                                            // boxed int.
                                            if (int.TryParse((string)prop.Value, out intValue))
                                            {
                                                method.ParameterInformation.ParameterType.GetProperty(prop.Name).SetValue(invokeValue, intValue, null);
                                            }
                                        }
                                        else if (prop.IsDouble)
                                        {
                                            double doubleValue = 0.00;
                                            // Parsed with the current culture, so the decimal
                                            // separator follows the machine's settings; text that
                                            // does not parse is skipped.
                                            if (double.TryParse((string)prop.Value, out doubleValue))
                                            {
                                                method.ParameterInformation.ParameterType.GetProperty(prop.Name).SetValue(invokeValue, doubleValue, null);
                                            }
                                        }
                                        else if (prop.IsSingle)
                                        {
                                            float floatValue = 0.00f;
                                            if (float.TryParse((string)prop.Value, out floatValue))
                                            {
                                                method.ParameterInformation.ParameterType.GetProperty(prop.Name).SetValue(invokeValue, floatValue, null);
                                            }
                                        }
                                        else if (prop.IsEnum)
                                        {
                                            // Enum and DateTime values already have the target
                                            // type, so they are assigned as they are.
                                            method.ParameterInformation.ParameterType.GetProperty(prop.Name).SetValue(invokeValue, prop.Value, null);
                                        }
                                        else if (prop.IsDateTime)
                                        {
                                            method.ParameterInformation.ParameterType.GetProperty(prop.Name).SetValue(invokeValue, prop.Value, null);
                                        }
                                        else
                                        {
                                            method.ParameterInformation.ParameterType.GetProperty(prop.Name).SetValue(invokeValue, prop.Value, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A property belonging to another method is ignored, and the
                                // method is then invoked with a default parameter object.
                                if (method.Properties.Contains(labSatProperty))
                                {
                                    if (labSatProperty.IsBoolean)
                                    {
                                        method.ParameterInformation.ParameterType.GetProperty(labSatProperty.Name).SetValue(invokeValue, true, null);
                                    }
                                    else
                                    {
                                        MessageBox.Show("Unhandled parameter type for custom attrib NoParamValue");
                                    }
                                }
                            }
                        }
                        else
                        {
                            validToInvoke = false;
                        }
                    }

                    if (validToInvoke)
                    {
                        // An argument is passed only when the method takes a parameter object or a
                        // single property was given; otherwise the method is called with none.
                        method.Method.Invoke(theCommand, (method.HasProperties || labSatProperty != null)? new object[] { invokeValue } : new object[] { });

                        // The command's CommandText and OutputText are read by property name after
                        // the call, so every command type must expose both as strings.
                        method.Command.CurrentCommand = (string)method.Command.CommandType.GetProperty("CommandText").GetValue(theCommand, null);
                        method.Command.OutputText = (string)method.Command.CommandType.GetProperty("OutputText").GetValue(theCommand, null);
                    }
                 }
                catch (Exception e)
                {
                    // Reflection wraps exceptions thrown by the invoked method, so every inner
                    // message is appended to show the real cause.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(e.Message);

                    e = e.InnerException;
                    while (e != null)
                    {
                        sb.AppendLine(e.Message);
                        e = e.InnerException;
                    }
                    method.Command.OutputText = sb.ToString();
                }
            }
            else
            {
                MessageBox.Show(string.Format("Unable to find constructor for {0}", method.Command.CommandType.Name));
            }

            method.Command.IsBusy = false;
        }

        /// <summary>
        /// This is a Helper function used by the Label Controls XAML to get a nicer name for the properties -
        /// i.e. they are split by capital letters.
        /// </summary>
        /// <param name="value">Value to be modified</param>
        /// <returns>Human Readable version of the property.</returns>
        internal static string GetHumanName(string value)
        {
            // Inserts a space at three kinds of boundary: before the last capital of an acronym
            // followed by lowercase, before a capital that follows a non-capital, and between a
            // letter and a non-letter. Example: "GPSTimeSync2" becomes "GPS Time Sync 2".
            Regex r = new Regex(@"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])", RegexOptions.IgnorePatternWhitespace);
            return r.Replace(value, " ");
        }

        private bool CheckForRequiredLibraries(string apiVersion)
        {
            // Paths are relative to the current working directory; all three files are checked so
            // the message lists every one that is missing.
            string labSatAPI = apiVersion + ".dll";
            bool valid = true;
            StringBuilder sb = new StringBuilder();
            if (!File.Exists(labSatAPI))
            {
                valid = false;
                sb.AppendLine(string.Format("Unable to locate {0}", labSatAPI));
            }

            if (!File.Exists("Melmevo.Telnet.dll"))
            {
                valid = false;
                sb.AppendLine("Unable to locate Melmevo.Telnet.dll");
            }

            if (!File.Exists("NLog.dll"))
            {
                valid = false;
                sb.AppendLine("Unable to locate NLog.dll");
            }

            // In design mode the result is still false but no message box is shown.
            if (!valid && !InDesignMode())
            {
                MessageBox.Show(sb.ToString());
            }

            return valid;
        }
        

        private static object GetCommand(LabSatMethod method)
        {
            object theCommand = null;

            // Serial targets use a (int, string) constructor and address targets a (string)
            // constructor; a null result means the command type lacks the needed one.
            var commandConstructor = method.Command.IpAddress == null ? method.Command.CommandType.GetConstructor(new Type[] { typeof(int), typeof(string) }) :
                                                                        method.Command.CommandType.GetConstructor(new Type[] { typeof(string) });
            if (commandConstructor != null)
            {
                // The serial number is padded to six digits, so 1234 becomes "001234"; the first
                // argument is always 3.
                theCommand = method.Command.IpAddress == null ? commandConstructor.Invoke(new object[] { 3, method.Command.SerialNumber.ToString("000000")}) :
                                                                commandConstructor.Invoke(new object[] { method.Command.IpAddress.ToString() });
            }

            return theCommand;
        }

        private bool SetIsBusy()
        {
            bool busy = false;
            // True as soon as any command reports busy; false only when none do.
            foreach (LabSatCommand c in this.labSatCommands)
            {
                if (c.IsBusy)
                {
                    busy = true;
                    break;
                }
            }

            return busy;
        }

        #endregion
    }
}
