/*
 * Drives the system configuration control and dialog against two FPI module servers reached over
 * loopback TCP. It checks the port tree, the chassis tree and the racks built on Apply. A new test
 * instance starts both servers in its constructor. Dispose closes any leftover windows, empties
 * the bus manager and clears the USB device mapping, because these are shared static state and
 * later tests count ports. OpenPorts adds and enumerates both servers' ports so the trees list
 * their modules when ShowControl hosts the control with empty racks. Click, Tree and Select act on
 * the owner's thread through Invoke or UI.Get.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using FpiModule;
using Lansavik.Communication;
using Lansavik.Communication.Ports;
using Lansavik.Communication.Protocols;
using Lansavik.Controls.Error;
using Lansavik.Controls.SystemConfiguration;
using Lansavik.Hardware;
using Lansavik.Hardware.BusManager;
using Lansavik.Hardware.SystemConfiguration;
using Xunit;

namespace Lansavik.Tests
{
    public class SystemConfigurationUiTests : IDisposable
    {
        /// <summary>
        /// The two servers answer as FS000001 and FS000002. Only the first is expected to show up
        /// in XPort discovery.
        /// </summary>
        private readonly FpiModuleServer first = new FpiModuleServer("FS000001", "FPI-HS", 0);
        private readonly FpiModuleServer second = new FpiModuleServer("FS000002", "FPI-HS", 0) { UdpPort = 0 };
        /// <summary>
        /// Module text as it appears in both trees: serial, " - ", model.
        /// </summary>
        private const string Fs1 = "FS000001 - FPI-HS", Fs2 = "FS000002 - FPI-HS";
        /// <summary>
        /// Kept so Dispose can close the window that ShowControl opened.
        /// </summary>
        private Form host;

        static SystemConfigurationUiTests()
        {
            // Discovery goes to this machine only.
            Lansavik.Communication.Ports.Socket.Properties.Settings.Default["XPortBroadcastAddress"] = "127.0.0.1";
        }

        public SystemConfigurationUiTests()
        {
            first.Start();
            second.Start();
        }

        public void Dispose()
        {
            // A dialog left open by a failed step would block the next test's windows.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f is frmConfiguration || f is frmError).ToArray()) UI.Close(form);
            if (host != null) UI.Close(host);
            // The bus manager is shared between tests; ports left in it would change the port
            // counts and trees asserted later.
            BusManager.GetServer().RemoveAllPorts();
            // Empties the USB mapping that one test sets, so later tests see no USB device.
            FTD2XX_NET.Properties.Settings.Default["Devices"] = "";
            first.Dispose();
            second.Dispose();
        }

        /// <summary>
        /// Hosts the control in a window, as the main window does, and gives it empty racks; it
        /// lists the ports the bus manager holds.
        /// </summary>
        private ucSystemConfiguration ShowControl()
        {
            UI.Start(() =>
            {
                // Application.Run keeps a message loop going for this host window until it is
                // closed.
                Form form = new Form { Text = "ucSystemConfiguration", ClientSize = new Size(600, 240) };
                form.Controls.Add(new ucSystemConfiguration { Dock = DockStyle.Fill });
                Application.Run(form);
            });
            host = UI.WaitFor<Form>(f => f.Text == "ucSystemConfiguration");
            ucSystemConfiguration control = UI.Get(host, () => host.Controls.OfType<ucSystemConfiguration>().Single());
            // Set_Configuration runs on the host's thread; with empty racks, every known module
            // stays in the port tree.
            host.Invoke(new Action(() => control.Set_Configuration(new Racks())));
            return control;
        }

        private static void Click(Control owner, string name)
        {
            object item = UI.Field<object>(owner, name);
            // Handles only Button and ToolStripItem; any other field type fails the cast.
            // PerformClick runs inside Invoke, so its handlers have finished on the control's
            // thread when Click returns.
            owner.Invoke(new Action(() => { if (item is Button) ((Button)item).PerformClick(); else ((ToolStripItem)item).PerformClick(); }));
        }

        /// <summary>
        /// Each top node as "text [child, child]".
        /// </summary>
        private static string[] Tree(Control owner, string name)
        {
            TreeView tree = UI.Field<TreeView>(owner, name);
            return UI.Get(owner, () => tree.Nodes.Cast<TreeNode>().Select(n => n.Text + " [" + string.Join(", ", n.Nodes.Cast<TreeNode>().Select(c => c.Text)) + "]").ToArray());
        }

        /// <summary>
        /// Selects the node found by its text, then by its child's text.
        /// </summary>
        private static void Select(Control owner, string name, params string[] path)
        {
            TreeView tree = UI.Field<TreeView>(owner, name);
            owner.Invoke(new Action(() =>
            {
                TreeNodeCollection nodes = tree.Nodes;
                TreeNode node = null;
                foreach (string text in path)
                {
                    // Single throws if no node, or more than one, at that level has the text, so
                    // an ambiguous path fails the test. An empty path leaves node null and clears
                    // the selection.
                    node = nodes.Cast<TreeNode>().Single(n => n.Text == text);
                    nodes = node.Nodes;
                }
                tree.SelectedNode = node;
            }));
        }

        private static void EnterTcpAddress(ucSystemConfiguration control, int port)
        {
            ToolStripIpAddressEditor address = UI.Field<ToolStripIpAddressEditor>(control, "toolStripIpAddressEditor1");
            ToolStripNumber number = UI.Field<ToolStripNumber>(control, "toolStripNumber1");
            // Fills in the address and port boxes only; adding the port is left to a click on
            // tsBtnAddTCP.
            control.Invoke(new Action(() => { address.Text = "127.0.0.1"; number.Value = port; }));
        }

        /// <summary>
        /// Opens both stand-ins' TCP ports in the bus manager, as the program does at start.
        /// </summary>
        private void OpenPorts()
        {
            IBusManager server = BusManager.GetServer();
            foreach (FpiModuleServer module in new[] { first, second })
            {
                // Each port is TCP to loopback at its server's port and uses the binary protocol.
                PortConfiguration port = new PortConfiguration(new SocketTCPConfiguration(IPAddress.Loopback, module.Port), new LansavikBinaryConfiguration());
                server.AddPort(port);
                // Enumerate runs after AddPort and finds the module behind the port, so the
                // control's port tree shows it once ShowControl runs.
                server.Enumerate(port);
            }
        }

        [Fact]
        public void ListsXPortAndUsbPortsAndAutoDetectFindsTheirModules()
        {
            // Maps USB device FT000001 to the second server's TCP endpoint, so a USB port leads to
            // that server.
            FTD2XX_NET.Properties.Settings.Default["Devices"] = "FT000001=127.0.0.1:" + second.Port;
            ucSystemConfiguration control = ShowControl();
            // Refresh fills the port list with one XPortDevice at the first server's endpoint and
            // with the USB device under its serial string.
            Click(control, "tsBtnRefresh");
            ToolStripComboBox list = UI.Field<ToolStripComboBox>(control, "tsCboPortList");
            object[] items = UI.Get(control, () => list.Items.Cast<object>().ToArray());
            XPortDevice xport = Assert.Single(items.OfType<XPortDevice>());
            Assert.Equal(new IPEndPoint(IPAddress.Loopback, first.Port), new IPEndPoint(xport.IPAddress, xport.Port));
            Assert.Contains("FT000001", items);

            // Detect opens every listed port and lists each one with its module: the XPort by
            // address and port, the USB device by serial. Both ports end up in the bus manager.
            Click(control, "btnDetect");
            Assert.Equal(new[] { "127.0.0.1:" + first.Port + " [" + Fs1 + "]", "FT000001 [" + Fs2 + "]" }, Tree(control, "trvPort"));
            Assert.Equal(2, BusManager.GetServer().Ports.Length);
        }

        [Fact]
        public void AddsATcpPortByAddressAndPortAndListsItsModule()
        {
            ucSystemConfiguration control = ShowControl();
            EnterTcpAddress(control, second.Port);
            Click(control, "tsBtnAddTCP");
            Assert.Equal(new[] { "127.0.0.1:" + second.Port + " [" + Fs2 + "]" }, Tree(control, "trvPort"));
            Assert.Equal("127.0.0.1:" + second.Port, Assert.Single(BusManager.GetServer().Ports).PhysicalPort.Name);
        }

        [Fact]
        public void ArrangesChassisAndApplyRebuildsRacksWithWorkingControllers()
        {
            OpenPorts();
            ucSystemConfiguration control = ShowControl();
            int changes = 0;
            // Counts SettingsChanged; the editing steps raise it zero times and Apply raises it
            // once.
            control.SettingsChanged += (sender, e) => changes++;
            string firstPort = "127.0.0.1:" + first.Port, secondPort = "127.0.0.1:" + second.Port;
            // Both sides are sorted, because the order of the port tree is not what is being
            // checked.
            Assert.Equal(new[] { firstPort + " [" + Fs1 + "]", secondPort + " [" + Fs2 + "]" }.OrderBy(t => t), Tree(control, "trvPort").OrderBy(t => t));

            // A named chassis takes both ports' modules; the second module moves up.
            TextBox name = UI.Field<TextBox>(control, "txtRackName");
            control.Invoke(new Action(() => name.Text = "Left"));
            // The chassis takes its name from txtRackName, and the modules added next go into it.
            Click(control, "btnAddRack");
            Select(control, "trvPort", firstPort);
            Click(control, "btnAddModule");
            Select(control, "trvPort", secondPort);
            Click(control, "btnAddModule");
            Assert.Equal(new[] { firstPort + " []", secondPort + " []" }.OrderBy(t => t), Tree(control, "trvPort").OrderBy(t => t));
            Select(control, "trvSystem", "Left", Fs2);
            // FS000002 was added second and sat below FS000001; moving it up puts it first.
            Click(control, "btnMoveUpModule");
            Assert.Equal(new[] { "Left [" + Fs2 + ", " + Fs1 + "]" }, Tree(control, "trvSystem"));

            // A chassis under the default name is numbered after its place; the first cannot go
            // up nor the last down.
            Click(control, "btnAddRack");
            // The chassis added under the default name at place 2 reads "Chassis 2".
            Assert.Equal("Chassis 2 []", Tree(control, "trvSystem")[1]);
            // The new chassis is still selected. The first move up puts it on top, renamed
            // "Chassis 1" after its new place; the second move does nothing.
            Click(control, "btnMoveUpModule");
            Click(control, "btnMoveUpModule");
            Assert.Equal(new[] { "Chassis 1 []", "Left [" + Fs2 + ", " + Fs1 + "]" }, Tree(control, "trvSystem"));
            // Two moves down likewise take it only as far as the end, where it is named "Chassis
            // 2" again.
            Click(control, "btnMoveDownModule");
            Click(control, "btnMoveDownModule");
            Assert.Equal(new[] { "Left [" + Fs2 + ", " + Fs1 + "]", "Chassis 2 []" }, Tree(control, "trvSystem"));

            // A module goes back to its port and into the other chassis.
            Select(control, "trvSystem", "Left", Fs1);
            // Removing FS000001 from Left puts it back under the first port.
            Click(control, "btnRemoveModule");
            Assert.Equal(new[] { firstPort + " [" + Fs1 + "]", secondPort + " []" }.OrderBy(t => t), Tree(control, "trvPort").OrderBy(t => t));
            // Chassis 2 is selected before the port, and selecting in the port tree leaves the
            // system tree's selection as it is, so Add puts the module into Chassis 2.
            Select(control, "trvSystem", "Chassis 2");
            Select(control, "trvPort", firstPort);
            Click(control, "btnAddModule");
            Assert.Equal(new[] { "Left [" + Fs2 + "]", "Chassis 2 [" + Fs1 + "]" }, Tree(control, "trvSystem"));

            // A chassis is removed with its modules, which go back to their port.
            Click(control, "btnRemoveItem");
            Assert.Equal(new[] { "Left [" + Fs2 + "]" }, Tree(control, "trvSystem"));
            Assert.Equal(new[] { firstPort + " [" + Fs1 + "]", secondPort + " []" }.OrderBy(t => t), Tree(control, "trvPort").OrderBy(t => t));
            control.Invoke(new Action(() => name.Text = "Right"));
            Click(control, "btnAddRack");
            Select(control, "trvPort", firstPort);
            Click(control, "btnAddModule");

            // A chassis is renamed in place; a module is not.
            TreeView system = UI.Field<TreeView>(control, "trvSystem");
            bool moduleEdited = true;
            control.Invoke(new Action(() =>
            {
                // Renames through the tree's own edit box: BeginEdit opens a TextBox inside the
                // TreeView, and EndEdit(false) commits its text.
                system.Nodes[0].BeginEdit();
                system.Controls.OfType<TextBox>().Single().Text = "Front";
                system.Nodes[0].EndEdit(false);
                // A module node refuses BeginEdit, so IsEditing stays false.
                system.Nodes[1].Nodes[0].BeginEdit();
                moduleEdited = system.Nodes[1].Nodes[0].IsEditing;
            }));
            Assert.False(moduleEdited);

            // btnApply is public on the control. Apply rebuilds the racks from the trees and
            // raises SettingsChanged.
            control.Invoke(new Action(control.btnApply.PerformClick));
            Assert.Equal(1, changes);
            Racks racks = null;
            control.Invoke(new Action(() => control.Get_Configuration(out racks)));
            Assert.Equal(new[] { "Front", "Right" }, racks.Select(r => r.Name));
            // Numbers follow the chassis order, 1 and 2, whatever the names are.
            Assert.Equal(new[] { 1, 2 }, racks.Select(r => r.Number));
            // Each module holds a controller that reports the serial of the server behind it, and
            // neither module carries an error.
            Assert.Equal(new[] { "FS000002", "FS000001" }, racks.Select(r => Assert.Single(r.Modules)).Select(m => ((IController)m.Controller).Information.SerialNumber));
            Assert.All(racks, r => Assert.Null(r.Modules[0].Error));
        }

        [Fact]
        public void PortsAddedOrRemovedKeepUnappliedChassisAndAFailedPortReportsItsError()
        {
            OpenPorts();
            ucSystemConfiguration control = ShowControl();
            string firstPort = "127.0.0.1:" + first.Port, secondPort = "127.0.0.1:" + second.Port;

            // An address that is not whole adds no port.
            control.Invoke(new Action(() => UI.Field<ToolStripIpAddressEditor>(control, "toolStripIpAddressEditor1").Text = ""));
            Click(control, "tsBtnAddTCP");
            Assert.Equal(2, Tree(control, "trvPort").Length);

            // A module moved into a chassis, not yet applied, stays out of the port tree when
            // another port is removed.
            Click(control, "btnAddRack");
            Select(control, "trvPort", firstPort);
            Click(control, "btnAddModule");
            Select(control, "trvPort", secondPort);
            // Removing the second port rebuilds the port tree. FS000001 stays out of it because
            // the unapplied chassis still holds it.
            Click(control, "tsBtnRemovePort");
            Assert.Equal(new[] { firstPort + " []" }, Tree(control, "trvPort"));

            // A USB port without modules, with no high-speed attempt, gives its error.
            Exception[] errors = UI.Get(control, () =>
            {
                // RefreshPortTree is private, so it is looked up by name, binding flags and its
                // List, Racks and bool parameter types. It runs on the control's thread with a USB
                // serial that no device answers to.
                typeof(ucSystemConfiguration).GetMethod("RefreshPortTree", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(System.Collections.Generic.List<object>), typeof(Racks), typeof(bool) }, null)
                    .Invoke(control, new object[] { new System.Collections.Generic.List<object> { "FT999999" }, new Racks(), false });
                return UI.Field<ListException>(control, "pSerialPortExceptions").List.ToArray();
            });
            // The single error message starts with that serial followed by " : ".
            Assert.StartsWith("FT999999 : ", Assert.Single(errors).Message);
        }

        [Fact]
        public void ConfigurationDialogEditsTheRacksItIsGiven()
        {
            OpenPorts();
            Rack main = new Rack { Name = "Main", Number = 1 };
            main.Modules.Add(new Module("FS000001", "FPI-HS"));
            Racks racks = new Racks { main };

            DialogResult result = DialogResult.None;
            // The dialog is given the caller's Racks instance, and both Apply and OK write into
            // it.
            Thread thread = UI.Start(() => { result = new frmConfiguration(racks).ShowDialog(); });
            frmConfiguration form = UI.WaitFor<frmConfiguration>();
            string firstPort = "127.0.0.1:" + first.Port, secondPort = "127.0.0.1:" + second.Port;
            // FS000001 is already in chassis Main, so the first port node is empty and only
            // FS000002 is free.
            Assert.Equal(new[] { firstPort + " []", secondPort + " [" + Fs2 + "]" }, Tree(form, "trvPort"));
            Assert.Equal(new[] { "Main [" + Fs1 + "]" }, Tree(form, "trvSystem"));

            // A new chassis takes the second port's module; the first chassis cannot go up nor
            // the last down.
            TextBox name = UI.Field<TextBox>(form, "txtRackName");
            form.Invoke(new Action(() => name.Text = "Second"));
            Click(form, "btnAddRack");
            Select(form, "trvPort", secondPort);
            Click(form, "btnAddModule");
            // Moving down the last chassis and moving up the first one both leave the order
            // unchanged.
            Click(form, "btnMoveDownModule");
            Select(form, "trvSystem", "Main");
            Click(form, "btnMoveUpModule");
            Assert.Equal(new[] { "Main [" + Fs1 + "]", "Second [" + Fs2 + "]" }, Tree(form, "trvSystem"));

            Click(form, "btnApply");
            // Apply updates the given racks while the dialog is still open: Second now holds a
            // controller for FS000002.
            Assert.Equal(new[] { "Main", "Second" }, racks.Select(r => r.Name));
            Assert.Equal("FS000002", ((IController)racks[1].Modules[0].Controller).Information.SerialNumber);

            Select(form, "trvSystem", "Main", Fs1);
            Click(form, "btnRemoveModule");
            Assert.Equal(new[] { firstPort + " [" + Fs1 + "]", secondPort + " []" }, Tree(form, "trvPort"));
            // OK also applies: removing FS000001 after Apply reaches racks[0], and Configuration
            // is the very instance that was passed in.
            Click(form, "btnOk");
            Assert.True(thread.Join(10000));
            Assert.Equal(DialogResult.OK, result);
            Assert.Same(racks, form.Configuration);
            Assert.Empty(racks[0].Modules);
            Assert.Equal(new[] { 1, 2 }, racks.Select(r => r.Number));
            // The module's controller still answers a ping after the dialog has closed.
            Assert.True(((IController)Assert.Single(racks[1].Modules).Controller).Ping());
        }

        [Fact]
        public void ConfigurationDialogGrowsItsControlsOnceAndTheSerialBoxKeepsItsColor()
        {
            UI.Start(() => new frmConfiguration(new Racks()).ShowDialog());
            frmConfiguration form = UI.WaitFor<frmConfiguration>();
            TreeView ports = UI.Field<TreeView>(form, "trvPort");
            ComboBox serial = UI.Field<ComboBox>(form, "cboSerialPort");
            int width = UI.Get(form, () => ports.Width);

            // A drag 100 px wider lays the form out several times; the port tree grows by half, once.
            form.Invoke(new Action(() =>
            {
                // Calls the private ResizeBegin handler directly, as the start of a drag would,
                // before the size changes.
                typeof(frmConfiguration).GetMethod("frmConfiguration_ResizeBegin", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
                form.ClientSize = new Size(form.ClientSize.Width + 100, form.ClientSize.Height);
                form.PerformLayout();
                // Two layout passes follow one size change; the assert shows the extra width is
                // shared out only once.
                form.PerformLayout();
            }));
            // For example, 100 px more client width gives the port tree 50 px more, not 100.
            Assert.Equal(width + 50, UI.Get(form, () => ports.Width));

            // A color set on the box showing its hint is the one focus gives back.
            Color back = UI.Get(form, () =>
            {
                // ResetText empties the box so it shows its hint, and the color is set while the
                // hint is showing.
                serial.ResetText();
                serial.BackColor = Color.LightYellow;
                // OnGotFocus is protected on Control, so it is reached by reflection. Focus must
                // give back the color set while the hint showed.
                typeof(Control).GetMethod("OnGotFocus", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(serial, new object[] { EventArgs.Empty });
                return serial.BackColor;
            });
            Assert.Equal(Color.LightYellow, back);
            UI.Close(form);
        }

        [Fact]
        public void APortThatFailsToOpenShowsItsErrorAndIsNotAdded()
        {
            // Port 0 lets the system pick a free port; stopping the listener leaves a port that
            // nothing listens on.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closed = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            ucSystemConfiguration control = ShowControl();
            EnterTcpAddress(control, closed);
            ToolStripItem add = UI.Field<ToolStripItem>(control, "tsBtnAddTCP");
            // BeginInvoke, because the failed open shows frmError modally and Invoke would not
            // return until that window closed.
            control.BeginInvoke(new Action(add.PerformClick));
            frmError error = UI.WaitFor<frmError>();
            // The error text starts with the address followed by " : ".
            Assert.StartsWith("127.0.0.1 : ", UI.Get(error, () => UI.Field<TextBox>(error, "txtError").Text));
            UI.Close(error);

            // The failed port appears in neither the tree nor the bus manager, and the
            // communication-error button becomes enabled.
            Assert.Empty(Tree(control, "trvPort"));
            Assert.Empty(BusManager.GetServer().Ports);
            Assert.True(UI.Get(control, () => UI.Field<Button>(control, "btnComError").Enabled));
        }
    }
}
