using System.Windows.Controls;

namespace PokeCrafter.Context.Gen3
{
    /// <summary>
    /// Buttons bind by x:Name to same-named SaveEditorViewModel methods.
    /// </summary>
    public partial class SaveEditorView : UserControl
    {
        public SaveEditorView()
        {
            InitializeComponent();
        }
    }
}
