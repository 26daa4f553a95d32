using System.Windows.Controls;
using System.Windows;

namespace PokeCrafter.Context.Gen3
{
    /// <summary>
    /// Editor for one team member. The Save button opens a menu of save, import and export.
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
            // Anchors the save menu to the clicked button so it opens beside it.
            saveMenu.PlacementTarget = sender as Button;
            saveMenu.IsOpen = true;
        }
        #endregion
    }
}
