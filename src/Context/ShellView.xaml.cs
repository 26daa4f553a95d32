using System.Windows.Controls;

namespace PokeCrafter.Context
{
    /// <summary>
    /// Its button binds by x:Name to ShellViewModel.OpenSave.
    /// </summary>
    public partial class ShellView : UserControl
    {
        public ShellView()
        {
            InitializeComponent();
        }
    }
}
