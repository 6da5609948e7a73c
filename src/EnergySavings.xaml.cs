using System.Windows;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for EnergySavings.xaml
    /// </summary>
    public partial class EnergySavings : Window
    {
        /// <summary>
        /// Only loads the XAML layout; this class adds no behaviour.
        /// </summary>
        public EnergySavings()
        {
            InitializeComponent();
        }
    }
}
