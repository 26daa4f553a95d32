// Stand-in for Caliburn.Micro's WPF Bootstrapper<TRootModel>: that half of Caliburn.Micro is not
// served here, so this replaces only what PokeCrafter calls.
using System.Windows;

namespace Caliburn.Micro
{
    /// <summary>
    /// Shows the root model's view when the application starts.
    /// </summary>
    public class Bootstrapper<TRootModel> where TRootModel : new()
    {
        public Bootstrapper()
        {
            if (Application.Current != null)
            {
                Application.Current.Startup += (sender, e) => new WindowManager().ShowWindowAsync(new TRootModel());
            }
        }
    }
}
