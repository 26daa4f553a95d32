/*
 * Caliburn.Micro bootstrapper rooted at ShellViewModel that stores the session from Session.Get in
 * AppData.
 */
using System.Windows;
using Caliburn.Micro;
using PokeCrafter.Context;
using PokeCrafter.Domain;

namespace PokeCrafter.Config
{
    public class Startup : Bootstrapper<ShellViewModel>
    {
        public Startup()
        {
            AppData.Session = Session.Get();
        }
    }
}
