using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Lansavik.Applications.Evolution;
using Lansavik.Controls.AboutBox;
using Lansavik.Controls.Error;
using Lansavik.Hardware;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lansavik.Tests
{
    /// <summary>
    /// Runs a form's code on its own STA thread, as the program does, and drives it from the test.
    /// </summary>
    internal static class UI
    {
        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);

        /// <summary>
        /// Mono opens the X display once per process, with the first form, and if that fails every
        /// later form fails too. On a loaded machine that first open was seen to fail, also right
        /// after another client had closed its connection (Xvfb resets when its last client leaves).
        /// So a connection is opened here, retried until Xvfb answers, and kept for the whole run,
        /// and Windows Forms opens its own on this thread before any form's thread starts.
        /// </summary>
        static UI()
        {
            StandInModule.WaitUntil(() => XOpenDisplay(IntPtr.Zero) != IntPtr.Zero, 10000);
            new Control().Dispose();
        }

        public static Thread Start(ThreadStart run)
        {
            Thread thread = new Thread(run);
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        /// <summary>
        /// Runs Program.Main. Mono keeps Application.ThreadException for the whole process and Main
        /// attaches the program's handler on each run, so the one an earlier run left is detached
        /// first: else each UI error would open one error dialog per earlier run.
        /// </summary>
        public static Thread StartProgram()
        {
            Application.ThreadException -= (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler), typeof(Program).GetMethod("UnexpectedError", BindingFlags.Static | BindingFlags.NonPublic));
            return Start(() => typeof(Program).Assembly.EntryPoint.Invoke(null, null));
        }

        public static T WaitFor<T>(Func<T, bool> match = null) where T : Form
        {
            for (int i = 0; i < 200; i++)
            {
                // Mono marks a form once its Load and Shown events have run.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => Field<bool>(f, "shown_raised") && (match == null || match(f)));
                if (form != null) return form;
                Thread.Sleep(50);
            }
            throw new TimeoutException("No " + typeof(T).Name + " opened.");
        }

        public static R Get<R>(Control control, Func<R> read)
        {
            return (R)control.Invoke(read);
        }

        public static T Field<T>(object owner, string name)
        {
            Type type = owner.GetType();
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null) type = type.BaseType;
            return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).GetValue(owner);
        }

        /// <summary>
        /// Types the file into the open or save dialog that Mono shows, and accepts it.
        /// </summary>
        public static void ChooseFile(string file)
        {
            Form dialog = WaitFor<Form>(f => f.GetType().Name == "DialogForm");
            dialog.Invoke(new Action(() =>
            {
                FileDialog fileDialog = Field<FileDialog>(dialog, "owner");
                Field<ComboBox>(fileDialog, "fileNameComboBox").Text = file;
                Field<Button>(fileDialog, "openSaveButton").PerformClick();
            }));
        }

        public static void Close(Form form)
        {
            form.Invoke(new Action(form.Close));
            for (int i = 0; i < 100 && Application.OpenForms.Cast<Form>().Contains(form); i++) Thread.Sleep(50);
            Thread.Sleep(200);
        }
    }

    public class FormsTests
    {
        [Fact]
        public void StartOpensMainWindowAndSendsUIErrorsToErrorDialog()
        {
            // A first start: no saved configuration and no port left by another test.
            Lansavik.Hardware.BusManager.BusManager.GetServer().RemoveAllPorts();
            File.Delete(frmMain.ConfigurationFile);
            Thread main = UI.StartProgram();
            frmMain window = UI.WaitFor<frmMain>();
            Assert.Equal("Lansavik Evolution", UI.Get(window, () => window.Text));

            // A Paint handler runs from the message loop, where the program's own handlers run.
            bool thrown = false;
            window.Invoke(new Action(() =>
            {
                window.Paint += (sender, e) => { if (!thrown) { thrown = true; throw new InvalidOperationException("boom"); } };
                window.Invalidate();
            }));
            frmError error = UI.WaitFor<frmError>();
            TreeView tree = UI.Field<TreeView>(error, "trvError");
            Assert.Equal("boom", UI.Get(error, () => tree.Nodes[0].Nodes[0].Text));
            UI.Close(error);

            UI.Close(window);
            Assert.True(main.Join(30000), "Still open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + f.Text)));
            File.Delete(frmMain.ConfigurationFile);
            Assert.False(Program.FatalErrorArrivedApplicationExit);
        }

        [Fact]
        public void ErrorDialogShowsListTogglesDetailsAndSaves()
        {
            ListException exception = new ListException("Two modules failed", new Exception[] { new Exception("first"), new Exception("second", new Exception("cause")) });
            UI.Start(() => new frmError(exception).ShowDialog());
            frmError form = UI.WaitFor<frmError>();
            TextBox text = UI.Field<TextBox>(form, "txtError");
            TreeView tree = UI.Field<TreeView>(form, "trvError");
            Button details = UI.Field<Button>(form, "btnShowDetails");
            Button save = UI.Field<Button>(form, "btnSave");

            Assert.Equal("Two modules failed", UI.Get(form, () => text.Text));
            Assert.Equal(new[] { "first", "second" }, UI.Get(form, () => tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
            Assert.Equal("cause", UI.Get(form, () => tree.Nodes[0].Nodes[1].Nodes[0].Text));

            int collapsed = UI.Get(form, () => form.Height);
            Assert.False(UI.Get(form, () => save.Visible));
            form.Invoke(new Action(details.PerformClick));
            Assert.True(UI.Get(form, () => save.Visible));
            Assert.True(UI.Get(form, () => form.Height) > collapsed);

            string file = Path.Combine(Path.GetTempPath(), "frmError-" + Guid.NewGuid() + ".dat");
            form.BeginInvoke(new Action(save.PerformClick));
            UI.ChooseFile(file);
            for (int i = 0; i < 100 && !File.Exists(file); i++) Thread.Sleep(50);
            Thread.Sleep(200);
            UI.Close(form);
            try
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    ListException saved = (ListException)new BinaryFormatter().Deserialize(stream);
                    Assert.Equal("Two modules failed", saved.Message);
                    Assert.Equal("cause", saved.List[1].InnerException.Message);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AboutBoxShowsProductNameAndVersion()
        {
            UI.Start(() => new AboutBox { ProductCode = "{00000000-0000-0000-0000-000000000000}" }.Show());
            frmAbout form = UI.WaitFor<frmAbout>();
            Label name = UI.Field<Label>(form, "lblApplicationName");
            Label version = UI.Field<Label>(form, "lblApplicationVersion");
            Assert.Equal(Application.ProductName, UI.Get(form, () => name.Text));
            Assert.Equal("Version " + Application.ProductVersion, UI.Get(form, () => version.Text));
            UI.Close(form);
        }
    }
}
