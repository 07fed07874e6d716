/*
 * Starts the Windows Forms application with frmMain as its main form and routes exceptions raised
 * on the UI thread to UnexpectedError. That handler wraps the exception in a restart notice and
 * shows it through frmError. If the dialog itself fails, it falls back to a plain message box,
 * sets the public FatalErrorArrivedApplicationExit flag and asks the application to exit.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Lansavik.Controls.Error;
using Lansavik.Applications.Evolution.Properties;

namespace Lansavik.Applications.Evolution
{
    static class Program
    {
        public static bool FatalErrorArrivedApplicationExit = false;
        
		/// <summary>
		/// Main entry-point for this application.
		/// </summary>
		[STAThread]
        static void Main()
        {
            // The handler is subscribed before Application.Run, so exceptions from the first form
            // onward reach UnexpectedError instead of the default exception dialog.
            Application.ThreadException += UnexpectedError; 
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }

		private static void UnexpectedError(object sender, ThreadExceptionEventArgs e)
		{
            bool FatalError = false;

			try
			{
				// The error dialog will create the logfile
			    Exception unexpectedException = new Exception("An unexpected error occurred, the system might be unstable. Please restart the application.", e.Exception);
			    try
			    {
					frmError frmError = new frmError(unexpectedException);
					frmError.ShowDialog(); 
				}
			    catch (Exception)
			    {
			        try
			        {
			            MessageBox.Show(Resources.FatalErrorDialogMessage, Resources.FatalErrorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			        }
			        finally
			        {
			            // This finally runs even if the message box also throws, so the flag is
			            // set and the exit is requested in either case.
			            FatalErrorArrivedApplicationExit = true;
			            Application.Exit();
                        FatalError = true;
                    }
			    }
			}
            finally
			{
                // FatalError is true only when the fallback path was reached. This block also runs
                // when an exception escapes that path.
                if (FatalError)
                {
                    FatalErrorArrivedApplicationExit = true;
                    Application.Exit();
                }
            }
		}
	}
}
