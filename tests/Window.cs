/*
 * Hosts the real frmNetSearch on its own STA thread with a fresh XDG settings folder, and reaches
 * its private fields and methods by reflection. Run creates the thread, builds a Window, runs the
 * test and rethrows any failure on the calling thread. A Forms timer on that thread closes each
 * modal box, recording its text in Messages and returning Answer. Home, TracePath and the exe
 * folder are shared, so test parallelization is turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using dalteNix;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace netSearch.Tests
{
    /// <summary>
    /// The real main window, shown on a UI thread of its own, with fresh settings and an empty trace/.
    /// Message boxes it shows are recorded and answered with Answer.
    /// </summary>
    internal sealed class Window : IDisposable
    {
        /// <summary>
        /// The folder holding the test assembly and netSearch.exe, with its trailing slash removed.
        /// </summary>
        public static readonly string ExePath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
        public static readonly string TracePath = Path.Combine(ExePath, "trace");
        /// <summary>
        /// Set by NewHome and read by TestData for settings, desktop and opener paths.
        /// </summary>
        public static string Home;

        public readonly frmNetSearch Form;
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// No by default, so the box after an export is declined unless a test sets Yes.
        /// </summary>
        public DialogResult Answer = DialogResult.No;
        /// <summary>
        /// A Forms timer ticks on the UI thread, which the modal loop keeps pumping, so it can
        /// close boxes the form shows.
        /// </summary>
        private readonly System.Windows.Forms.Timer objTimer = new System.Windows.Forms.Timer { Interval = 50 };

        /// <summary>Runs the test on a UI thread with a new settings folder (keepSettings: the last one).</summary>
        public static void Run(Action<Window> test, bool keepSettings = false)
        {
            if (!keepSettings)
            {
                NewHome();
            }
            // Captured across threads because xUnit sees only exceptions raised on its own thread.
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    using (Window w = new Window())
                    {
                        test(w);
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            // WinForms and its dialogs need a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Blocks the test until the window has been disposed.
            ui.Join();
            if (error != null)
            {
                // Keeps the original exception as the inner one.
                throw new Exception("in the window: " + error.Message, error);
            }
        }

        /// <summary>Fresh settings folder, a desktop named but not made yet, no trace/ and no oui.csv beside the exe.</summary>
        public static void NewHome()
        {
            // A new unique folder on each call; earlier homes are left in place.
            Home = Path.Combine(Path.GetTempPath(), "netsearch-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Home, "config"));
            // Points the desktop at Home/Desktop without creating that folder.
            File.WriteAllText(Path.Combine(Home, "config", "user-dirs.dirs"), "XDG_DESKTOP_DIR=\"" + Path.Combine(Home, "Desktop") + "\"\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, "config"));
            // trace/ is shared by all runs, so it is removed to start with no earlier searches.
            if (Directory.Exists(TracePath))
            {
                Directory.Delete(TracePath, true);
            }
            // File.Delete does nothing when the file is absent.
            File.Delete(Path.Combine(ExePath, "oui.csv"));
        }

        private Window()
        {
            // The timer starts before the form is built, so a box shown while it loads is also
            // answered.
            objTimer.Tick += (s, e) => AnswerDialogs();
            objTimer.Start();
            Form = new frmNetSearch();
            Form.Show();
            // Half a second of pumping lets the form finish loading.
            Pump(500);
        }

        public T Get<T>(string name)
        {
            return (T)typeof(frmNetSearch).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public void Set(string name, object value)
        {
            typeof(frmNetSearch).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, value);
        }

        public string[] Row(int row)
        {
            // Columns 0 to 6 of one grid row.
            return Enumerable.Range(0, 7).Select(col => Cell(col, row)).ToArray();
        }

        public object Call(string method, params object[] args)
        {
            try
            {
                // Invoke writes ref and out results back into args.
                return typeof(frmNetSearch).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);
            }
            catch (TargetInvocationException ex)
            {
                // Unwraps the exception, so tests see the method's own exception type.
                throw ex.InnerException;
            }
        }

        public void Click(string button)
        {
            Get<Button>(button).PerformClick();
            // Lets the click's follow-up messages and timer answers run.
            Pump(100);
        }

        public string Cell(int col, int row)
        {
            // Null cells read as empty strings.
            return Convert.ToString(Get<DataGridView>("objGrid")[col, row].Value);
        }

        public static void Pump(int ms)
        {
            DateTime until = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < until)
            {
                // DoEvents runs pending messages and timer ticks on the calling thread, so Pump
                // must run on the UI thread.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private void AnswerDialogs()
        {
            // ToList copies the forms first, because closing them changes OpenForms.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Modal).ToList())
            {
                // Records msgbox_text when the box type has that private field, otherwise the
                // box's title.
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Messages.Add(text == null ? f.Text : (string)text.GetValue(f));
                // Setting DialogResult on a modal form closes it with that result.
                f.DialogResult = Answer;
            }
        }

        public void Dispose()
        {
            // Stops answering before the form is disposed.
            objTimer.Stop();
            Form.Dispose();
        }
    }
}
