namespace LabSatApi_Reflection
{
    using System;
    using System.Windows;
    using GalaSoft.MvvmLight.Messaging;
    using Melmevo.WPF.Utilities;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the sending thread waits until the user closes the
        /// message box.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();

            // ViewModel sends from a worker thread: show the message on the window's own.
            Messenger.Default.Register<InformationMessage>(this, "SlidingInformationMessage", m => this.Dispatcher.Invoke(new Action(() => MessageBox.Show(this, m.Message, m.Title))));
        }
    }
}
