// Stand-in for Caliburn.Micro's WPF IWindowManager and WindowManager: that half of Caliburn.Micro
// is not served here, so this replaces only the calls PokeCrafter makes.
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        Task ShowWindowAsync(object rootModel);

        Task<bool?> ShowDialogAsync(object rootModel);
    }

    /// <summary>
    /// Finds a model's view by name (...ViewModel -> ...View), binds it and shows it in a window.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        public Task ShowWindowAsync(object rootModel)
        {
            CreateWindow(rootModel).Show();
            return Task.CompletedTask;
        }

        public Task<bool?> ShowDialogAsync(object rootModel)
        {
            var window = CreateWindow(rootModel);
            if (Application.Current != null && Application.Current.MainWindow != window)
            {
                window.Owner = Application.Current.MainWindow;
            }

            return Task.FromResult(window.ShowDialog());
        }

        private static Window CreateWindow(object rootModel)
        {
            var modelType = rootModel.GetType();
            var viewName = modelType.FullName.Substring(0, modelType.FullName.Length - "Model".Length);
            var viewType = modelType.Assembly.GetType(viewName, true);
            var view = Activator.CreateInstance(viewType);

            // Every x:Name'd button or menu item is a field of the view; its Click calls the
            // model's public parameterless method of the same name.
            foreach (var field in viewType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                var method = modelType.GetMethod(field.Name, Type.EmptyTypes);
                if (method == null)
                    continue;

                var target = field.GetValue(view);
                if (target is ButtonBase button)
                    button.Click += (sender, e) => method.Invoke(rootModel, null);
                else if (target is MenuItem menuItem)
                    menuItem.Click += (sender, e) => method.Invoke(rootModel, null);
            }

            var window = view as Window ?? new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
            window.DataContext = rootModel;
            window.SetBinding(Window.TitleProperty, new Binding("DisplayName"));

            if (rootModel is IActivate activate)
                activate.ActivateAsync(CancellationToken.None);
            if (rootModel is IDeactivate deactivate)
                window.Closed += (sender, e) => deactivate.DeactivateAsync(true, CancellationToken.None);

            return window;
        }
    }
}
