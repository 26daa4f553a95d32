using System.Windows;
using System.Windows.Controls;

namespace PokeCrafter.Context.Gen3
{
    /// <summary>
    /// Interaction logic for ItemsView.xaml
    /// </summary>
    public partial class ItemsView : UserControl
    {
        /// <summary>
        /// Buttons bind by x:Name to same-named view-model methods through Caliburn.Micro
        /// conventions.
        /// </summary>
        public ItemsView()
        {
            InitializeComponent();
        }
    }
}
