namespace LabSatApi_Reflection {
    using System.Windows;
    using System.Windows.Threading;


    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
