/*
 * Application entry point. It gathers the numbered start-up parameters from the hosting page and
 * shows MainPage with them. Outside the debugger, unhandled errors are marked handled and passed
 * to the page's script as a thrown error.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Browser;

namespace InvadingPhaseILarge
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        // Application_Startup: collect the "param0", "param1", ... init parameters and show the main page.
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Reads param0, param1 and so on, stopping at the first missing or empty value. A gap
            // ends the list: with param0 and param2 set but no param1, only param0 is kept.
            List<string> parameters = new List<string>();
            int index = 0;
            bool done = false;

            while (!done)
            {
                try
                {
                    string value = e.InitParams["param" + index];
                    if (value != null && value.Length > 0)
                        parameters.Add(value);
                    else
                        done = true;
                }
                catch (Exception)
                {
                    // Looking up a key that is absent from the InitParams dictionary throws, and
                    // that ends the scan here.
                    done = true;
                }

                index++;
            }

            this.RootVisual = new MainPage(parameters);
        }

        private void Application_Exit(object sender, EventArgs e)
        {
        }

        // Application_UnhandledException: outside the debugger, mark the error as handled
        //   and report it to the hosting page.
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                e.Handled = true;
                // The report is queued on the dispatcher, so the script call runs after this
                // handler has returned.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes become single quotes and CRLF becomes a backslash-n sequence, so
                // the message fits inside the double-quoted script string built below.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");

                // Any failure while calling into the page is swallowed.
                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
