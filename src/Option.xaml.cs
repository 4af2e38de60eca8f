/*
 * Options window tied to a UserSettings instance. The checkbox is loaded from the settings when
 * the window opens, written back and saved by OK or Apply, and Cancel closes without saving.
 * UserSettings keeps two user-scoped booleans through ApplicationSettingsBase.
 */
using System.Configuration;
using System.Windows;
using System.Windows.Controls;

namespace Generateur_Plan_Classe
{
    public partial class Option : Window
    {
        public UserSettings stg;
        public Option(UserSettings _stg)
        {
            InitializeComponent();
            stg = _stg;
            UpdateComponent();
        }

        private void UpdateComponent()
        {
            Properties_Update.IsChecked = stg.CheckForUpdate;
        }

        private void SaveChange()
        {
            stg.CheckForUpdate = Properties_Update.IsChecked.Value;
            stg.Save();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            SaveChange();
            Close();
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            SaveChange();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            // Reset puts the stored values back to their defaults (CheckForUpdate false), then the
            // checkbox is refreshed to show them.
            stg.Reset();
            UpdateComponent();
        }
    }
}

public class UserSettings : ApplicationSettingsBase
{
    /// <summary>
    /// Defaults to false until a different value is saved. It is read and written through the base
    /// indexer by property name.
    /// </summary>
    [UserScopedSetting()]
    [DefaultSettingValue("false")]
    public bool CheckForUpdate
    {
        get
        {
            return ((bool)(this["CheckForUpdate"]));
        }
        set
        {
            this["CheckForUpdate"] = value;
        }
    }

    [UserScopedSetting()]
    [DefaultSettingValue("true")]
    public bool FirstOpen
    {
        get
        {
            return ((bool)(this["FirstOpen"]));
        }
        set
        {
            this["FirstOpen"] = value;
        }
    }
}
