/*
 * Keeps a single Caliburn.Micro window manager for the whole app, created on the first read of
 * WindowManager.
 */
using Caliburn.Micro;

namespace PokeCrafter.Helpers
{
    public static class Utility
    {
        private static IWindowManager _windowManager;
        public static IWindowManager WindowManager
        {
            get
            {
                // Later reads return this same instance.
                if (_windowManager == null)
                {
                    _windowManager = new WindowManager();
                }

                return _windowManager;
            }
        }
    }
}
