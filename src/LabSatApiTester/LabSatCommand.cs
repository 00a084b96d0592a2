namespace LabSatApi_Reflection
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using Melmevo.Core;

    /// <summary>
    /// One command type of the loaded LabSat API, with a tester for each of its methods.
    /// </summary>
    public class LabSatCommand : BasePropertyChanged
    {
        #region private variables
        private string currentCommand;
        private IPAddress ipAddress;
        private bool isBusy;
        private string outputText;
        private int serialNumber;
        #endregion

        #region Constructor
        /// <summary>
        /// Each LabSatMethod receives this before Methods is assigned, so its constructor can read
        /// CommandType but would find Methods still null.
        /// </summary>
        internal LabSatCommand(ViewModel viewModel, Type commandType)
        {
            this.CommandType = commandType;
            // Public instance methods declared on the command type itself: DeclaredOnly leaves out
            // what the base class and object declare, and !IsSpecialName drops property and event
            // accessors. For Play this gives Start and Status.
            this.Methods = new ReadOnlyCollection<LabSatMethod>((from m in commandType.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                                                                 where !m.IsSpecialName
                                                                 select new LabSatMethod(this, m)).ToList());
        }

        #endregion
        #region Properties
        public string CommandName { get { return this.CommandType.Name; } }
        public Type CommandType { get; private set; }
        /// <summary>
        /// For example, ReadGPSTimeChannel2 gives "Read GPS Time Channel 2".
        /// </summary>
        public string Identifier { get { return ViewModel.GetHumanName(this.CommandName); } }
        public ReadOnlyCollection<LabSatMethod> Methods { get; private set; }

        /// <summary>
        /// Gets or sets the command text last sent to the unit.
        /// </summary>
        public string CurrentCommand
        {
            get { return this.currentCommand; }
            set
            {
                this.currentCommand = value;
                // Like every setter here, this raises through RaisePropertyChangedOnUi rather than
                // RaisePropertyChanged; new properties should do the same.
                this.RaisePropertyChangedOnUi(() => this.CurrentCommand);
            }
        }

        /// <summary>
        /// Gets or sets the IP address of the unit to send to, or null to send by serial number.
        /// </summary>
        public IPAddress IpAddress
        {
            get { return this.ipAddress; }
            set
            {
                this.ipAddress = value;
                this.RaisePropertyChangedOnUi(() => this.IpAddress);
            }
        }

        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                this.isBusy = value;
                this.RaisePropertyChangedOnUi(() => this.IsBusy);
            }
        }

        /// <summary>
        /// Gets or sets the unit's reply, or the error that sending gave.
        /// </summary>
        public string OutputText
        {
            get { return this.outputText; }
            set
            {
                this.outputText = value;
                this.RaisePropertyChangedOnUi(() => this.OutputText);
            }
        }

        public int SerialNumber
        {
            get { return this.serialNumber; }
            set
            {
                this.serialNumber = value;
                this.RaisePropertyChangedOnUi(() => this.SerialNumber);
            }
        }

        #endregion
    }
}
