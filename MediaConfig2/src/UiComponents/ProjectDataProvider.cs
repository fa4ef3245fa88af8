namespace MediaConfig2.UiComponents
{
    /// <summary>
    /// The session's data: what it changed in the user settings (recent files, last file) is kept
    /// in memory until Save.
    /// </summary>
    public class ProjectDataProvider
    {
        public static ProjectDataProvider Instance { get; } = new ProjectDataProvider();

        private ProjectDataProvider()
        {
        }

        public void Save()
        {
            SettingsProvider.Save();
        }
    }
}
