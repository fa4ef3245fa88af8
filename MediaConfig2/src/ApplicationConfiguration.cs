namespace MediaConfig2;

/// <summary>
/// What .NET 6+ generates for Windows Forms projects; .NET Framework 4.8 has none.
/// </summary>
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
