/*
 * Code-behind for a WPF user control; its constructor only loads the layout defined in the
 * matching XAML.
 */
namespace LabSatApi_Reflection
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LabSatCommandControl.xaml
    /// </summary>
    public partial class LabSatCommandControl : UserControl
    {
        public LabSatCommandControl()
        {
            this.InitializeComponent();
        }
    }
}
