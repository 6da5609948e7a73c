using System.Windows;
using System.Windows.Controls;
using BLL_MELRONIXClient;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for MelronixHelp.xaml
    /// </summary>
    public partial class MelronixHelp : Window
    {
        /// <summary>
        /// Only loads the XAML layout; this class adds no behaviour.
        /// </summary>
        public MelronixHelp()
        {
            InitializeComponent();
        }
    }
}
