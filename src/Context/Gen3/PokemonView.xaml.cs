using System.Windows.Controls;
using System.Windows;

namespace PokeCrafter.Context.Gen3
{
    /// <summary>
    /// User control for Pokemon navigation tree.
    /// </summary>
    public partial class PokemonView : UserControl
    {
        public PokemonView()
        {
            InitializeComponent();
        }

        #region Private methods
        private void SaveButtonClicked(object sender, RoutedEventArgs e)
        {
            saveMenu.PlacementTarget = sender as Button;
            saveMenu.IsOpen = true;
        }
        #endregion
    }
}
