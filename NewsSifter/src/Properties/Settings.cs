using System.Configuration;

namespace NewsSifter.Properties
{
    /// <summary>
    /// What the main window keeps in the user's settings between runs.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings _default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return _default; }
        }

        /// <summary>
        /// Widths of the feed lists' Read, Name and Date columns, in that order, comma separated.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("61,627,60")]
        public string ColumnWidths
        {
            get { return (string)this["ColumnWidths"]; }
            set { this["ColumnWidths"] = value; }
        }
    }
}
