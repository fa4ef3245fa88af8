/*
 * Starts the application and runs MainForm as its main window. Exceptions raised on the UI thread
 * go to a handler that logs and shows them. Exceptions thrown while building the form, or that
 * escape the message loop, are logged and shown by the catch block.
 */
namespace MediaConfig2;

using MediaConfigComponents;
using System;
using System.Windows.Forms;
using WinControls.Forms;

internal static class Program
{
    private static MainForm s_form;
    
    [STAThread]
    static void Main()
    {
        try
        {
            // Registered before the form exists, so exceptions from UI event handlers reach the
            // handler below rather than ending Application.Run.
            Application.ThreadException += ApplicationOnThreadException;

            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            ApplicationConfiguration.Initialize();

            s_form = new MainForm();
            Application.Run(s_form);

        }
        catch (Exception ex)
        {
            Logger.Log(Logger.EventTypes.Error, ex.ToString());
            // If the constructor threw, s_form is still null here and is passed as the owner.
            MessageBoxForm.Show(s_form, "Unhandled exception", ex.Message, MessageBoxIcons.Error, MessageBoxButtons.OK);
        }
    }
    
    private static void ApplicationOnThreadException(object sender, System.Threading.ThreadExceptionEventArgs ex)
    {
        Logger.Log(Logger.EventTypes.Error,$"Unhandled exception: {ex.Exception}");
        MessageBoxForm.Show(null, "Unhandled exception", ex.Exception.Message, MessageBoxIcons.Error, MessageBoxButtons.OK);
    }
}
