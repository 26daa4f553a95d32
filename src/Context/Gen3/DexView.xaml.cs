/*
 * Code-behind for the dex view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace PokeCrafter.Context.Gen3
{
    public partial class DexView : UserControl
    {
        public DexView() 
        {
            InitializeComponent();
        }
    }
}
