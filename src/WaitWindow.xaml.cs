/*
 * Code-behind for a window whose constructor only loads its XAML-defined content; it holds no
 * logic or state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BLL_MELRONIXClient;
using System.Net.NetworkInformation;
using MelronixComponents;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for WaitWindow.xaml
    /// </summary>
    public partial class WaitWindow : Window
    {
        public WaitWindow()
        {
            InitializeComponent();
        }
        
    }
}
