/*
 * Lets the user pick a .sav file, parses it into AppData as the current save, and opens an editor
 * window for it. Any failure is reported in a message box.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Win32;
using PokeCrafter.Context.Gen3;
using PokeCrafter.Helpers;
using PokeCrafter.Lib;
using PokeCrafter.Lib.Gen_3;

namespace PokeCrafter.Context
{
    /// <summary>
    /// The main window: opens a save file into AppData and shows its editor.
    /// </summary>
    public class ShellViewModel : Screen
    {
        public ShellViewModel()
        {
            DisplayName = "PokeCrafter";
        }

        public void OpenSave()
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = "Save File|*.sav";
            dlg.DefaultExt = ".sav";

            // ShowDialog returns a nullable bool, so cancelling or closing the dialog loads
            // nothing.
            if (dlg.ShowDialog() == true)
            {
                try
                {
                    AppData.Flush();
                    AppData.CurrentSaveData = new SaveData(ByteHelper.StreamToByteArray(dlg.FileName));
                    // Set before the editor is built because its constructor reads the name for
                    // its title. If SaveData throws, neither the name nor any window is set.
                    AppData.CurrentSaveDataFileName = dlg.FileName;
                    Utility.WindowManager.ShowWindowAsync(new SaveEditorViewModel());
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
