using System.Windows;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for Toolbox.xaml
    /// </summary>
    public partial class Toolbox : Window
    {
        /// <summary>
        /// Only loads the XAML layout; this class adds no behaviour.
        /// </summary>
        public Toolbox()
        {
            InitializeComponent();
        }
    }
}
