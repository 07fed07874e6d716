/*
 * Lets the user arrange serial-port modules into chassis and writes that layout back into the
 * Racks instance given to the constructor. The left tree lists each port registered with the bus
 * server and its modules that no chassis holds yet. The right tree lists the chassis and their
 * modules. Tree nodes carry their PortConfiguration, Rack or Module in Tag, and the handlers move
 * nodes between the trees and match them by comparing those Tag objects. Nothing reaches the Racks
 * instance until ApplyModifications rebuilds it from the right tree, through Apply or OK (the
 * cancel button as well). Port add and remove act on the server at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lansavik.Hardware;
using Lansavik.Hardware.SystemConfiguration;
using Lansavik.Communication;
using Lansavik.Communication.Protocols;
using System.Drawing;
using Lansavik.Hardware.BusManager;
using Lansavik.Communication.Ports;

namespace Lansavik.Controls.SystemConfiguration
{
    public partial class frmConfiguration : Form
    {
        #region Membres
        /// <summary>
        /// Bus server used to register ports, enumerate their modules, look up a module's port and
        /// create controllers.
        /// </summary>
        private IBusManager server = BusManager.GetServer();
        /// <summary>
        /// The caller's collection, filled again in place by ApplyModifications, so Configuration
        /// keeps returning the same object.
        /// </summary>
        private Racks racks;
        /// <summary>
        /// Client size at the last layout pass; the change from it to the new size is what
        /// frmConfiguration_Layout applies to the controls. It stays empty until the first layout
        /// pass.
        /// </summary>
        private Size lastSize;
        /// <summary>
        /// Client size at the first layout pass, used as the smallest size the form may shrink to.
        /// </summary>
        private Size savedOriginalSize;
        private Point mouseDownLocation;
        /// <summary>
        /// Set while a mouse button is held down on the form background, so that MouseMove drags
        /// the window.
        /// </summary>
        private bool dragMode;
        /// <summary>
        /// Used for a new chassis when the name box holds no typed text, and for the chassis added
        /// on load when the collection is empty.
        /// </summary>
        private static String DefaultRackName = "Chassis";
        private static String DefaultRackMessage = "Enter name";
        private static String DefaultPortMessage = "Select port";
        #endregion Membres

        #region Constructeurs
        public frmConfiguration(Racks racks)
        {
            if (racks == null)
                throw new ArgumentNullException("configuration");

            this.racks = racks;
            // The Message values are set after InitializeComponent because the designer assigns
            // its own prompt text to both boxes.
            InitializeComponent();
            this.txtRackName.Message = frmConfiguration.DefaultRackMessage;
            this.cboSerialPort.Message = frmConfiguration.DefaultPortMessage;
        }
        #endregion Constructeurs

        #region Propriétés
        public Racks Configuration
        {
            // Reflects changes only after Apply or OK has run ApplyModifications.
            get { return racks; }
        }
        #endregion Propriétés

        #region Events
        private void frmConfiguration_Load(System.Object sender, System.EventArgs e)
        {
            // With the OK button as CancelButton, pressing Escape also applies the changes and
            // closes.
            this.CancelButton = btnOk;
            this.RefreshSerialPortList();

            TreeNode nodePort;
            TreeNode nodeRack;

            //Remplissage du TreeView des ports
            this.trvPort.Nodes.Clear();
            foreach (PortConfiguration port in this.server.Ports)
            {
                nodePort = this.trvPort.Nodes.Add(port.PhysicalPort.Name);
                nodePort.Tag = port;
                // Modules that already sit in a chassis are left out here, so each module shows in
                // only one of the two trees.
                foreach (Module module in this.server.GetModules(port))
                {
                    if (!this.racks.FindModule(module))
                        this.AddModuleNode(nodePort.Nodes, module);
                }
                this.trvPort.ExpandAll();
            }
            if (this.trvPort.Nodes.Count > 0)
                this.trvPort.SelectedNode = this.trvPort.Nodes[0];

            //Remplissage du TreeView des racks
            this.trvSystem.Nodes.Clear();
            foreach (Rack rack in this.racks)
            {
                nodeRack = this.trvSystem.Nodes.Add(rack.Name);
                nodeRack.Tag = rack;
                foreach (Module module in rack.Modules)
                {
                    // Chassis modules are listed in their stored order, which is the order
                    // ApplyModifications saved.
                    this.AddModuleNode(nodeRack.Nodes, module);
                }
            }
            this.trvSystem.ExpandAll();

            //Si aucun rack n'existe, on en créé un et on le sélectionne
            if (this.trvSystem.Nodes.Count == 0)
                this.trvSystem.Nodes.Add(DefaultRackName);
            // The first chassis is selected so that Add can move modules at once without the user
            // picking a target.
            this.trvSystem.SelectedNode = this.trvSystem.Nodes[0];
        }

        /// <summary>
        /// Appends a node labelled with the serial number and model, tagged with the module and
        /// drawn red when the module holds an error. The label doubles as the node key, which
        /// btnAddPort_Click searches with Find.
        /// </summary>
        private void AddModuleNode(TreeNodeCollection nodes, Module module)
        {
            String text;

            // The model text falls back to the controller's reported model. When both are missing,
            // MarketingModel is used as is, which gives a label such as "1234 - " for serial 1234.
            if (!String.IsNullOrEmpty(module.MarketingModel))
                text = module.MarketingModel;
            else if (module.Controller != null)
                text = ((IController)module.Controller).Information.Model;
            else
                text = module.MarketingModel;
            text = module.SerialNumber + " - " + text;

            // The text is passed as both key and label so that TreeNodeCollection.Find can locate
            // the node by its label.
            nodes.Add(text, text);
            nodes[nodes.Count - 1].Tag = module;

            if (module.Error == null)
            {
                nodes[nodes.Count - 1].ForeColor = Color.FromKnownColor(KnownColor.WindowText);
            }
            else
            {
                nodes[nodes.Count - 1].ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Refills the port list with the system's COM port names, dropping duplicates and any name
        /// whose suffix is not an integer, sorted by number rather than as text. For example COM10,
        /// COM2, COM2 and LPT1 give COM2 and COM10.
        /// </summary>
        private void RefreshSerialPortList()
        {
            List<String> portsValide;
            String[] ports = System.IO.Ports.SerialPort.GetPortNames();
            int index;

            this.cboSerialPort.Items.Clear();

            if (ports.Length > 0)
            {
                portsValide = new List<string>();
                for (int i = 0; i < ports.Length; i++)
                {
                    if (ports[i].StartsWith("COM"))
                    {
                        // Duplicates are dropped here because GetPortNames can list a name more
                        // than once.
                        if (!portsValide.Contains(ports[i]))
                        {
                            // The parsed value is thrown away; TryParse only filters out names
                            // whose suffix is not a number, so the Int32.Parse below cannot fail.
                            if (Int32.TryParse(ports[i].Replace("COM", ""), out index))
                            { portsValide.Add(ports[i]); }
                        }
                    }
                }
                ports = portsValide.ToArray();
                ports = Array.ConvertAll<String, String>(ports, obj => obj.Replace("COM", ""));
                int[] indexPort = Array.ConvertAll<String, Int32>(ports, obj => Int32.Parse(obj));
                // The sort is numeric, so COM2 comes before COM10, where a string sort would put
                // COM10 first.
                Array.Sort<int>(indexPort);
                ports = Array.ConvertAll<int, String>(indexPort, obj => "COM" + obj.ToString());
                this.cboSerialPort.Items.AddRange(ports);
                // This check still matters: the outer test counts raw names, and all of them can
                // be filtered out.
                if (ports.Length > 0)
                    this.cboSerialPort.SelectedIndex = 0;
            }
        }

        private void btnDetectModules_Click(object sender, System.EventArgs e)
        {
        }

        private void frmConfiguration_ResizeBegin(object sender, EventArgs e)
        {
            // The size before the user starts resizing is stored so that the next layout pass sees
            // the full change.
            this.lastSize = this.ClientSize;
        }

        private void frmConfiguration_Layout(object sender, LayoutEventArgs e)
        {
            // The first layout pass only records the starting size, which becomes both the
            // baseline and the minimum.
            if (this.lastSize.IsEmpty)
            {
                this.lastSize = this.ClientSize;
                this.savedOriginalSize = this.ClientSize;
            }
            else
            {
                Size newSize = this.ClientSize;

                //Checker si la taille minimum a ete atteinte.
                //Si oui, on ajuste la nouvelle taille en consequence
                if (newSize.Height < this.savedOriginalSize.Height)
                    newSize.Height = this.savedOriginalSize.Height;
                if (newSize.Width < this.savedOriginalSize.Width)
                    newSize.Width = this.savedOriginalSize.Width;
                // Setting ClientSize here clamps the form to its original size, so the deltas
                // below are never taken from a smaller size.
                this.ClientSize = newSize;

                //Ajuster la pos. des controles enfants en consequence du
                //reajustement de taille (le delta de taille recalcule et
                //reajuste la position)
                Size deltaSize = this.ClientSize - this.lastSize;
                // lastSize is updated before the controls move, so the same change is not applied
                // again on a later pass.
                this.lastSize = this.ClientSize;
                this.trvPort.Height += deltaSize.Height;
                // The width change is split between the two trees. A 100-pixel wider form makes
                // each tree 50 wider, moves the system tree and its label 50 right, and moves the
                // right-hand column of buttons the full 100.
                this.trvPort.Width += (deltaSize.Width / 2);
                this.trvSystem.Height += deltaSize.Height;
                this.trvSystem.Width += (deltaSize.Width / 2);
                this.trvSystem.Left += (deltaSize.Width / 2);
                this.lblSelectedModules.Left += (deltaSize.Width / 2);
                this.btnAddModule.Left += (deltaSize.Width / 2);
                // Buttons move down by half the height change, so a 40-pixel taller form shifts
                // them 20 down while the trees grow 40.
                this.btnAddModule.Top += (deltaSize.Height / 2);
                this.btnRemoveModule.Left += (deltaSize.Width / 2);
                this.btnRemoveModule.Top += (deltaSize.Height / 2);
                this.btnMoveUpModule.Left += (deltaSize.Width);
                this.btnMoveUpModule.Top += (deltaSize.Height / 2);
                this.btnMoveDownModule.Left += (deltaSize.Width);
                this.btnMoveDownModule.Top += (deltaSize.Height / 2);
                this.btnShowError.Left += (deltaSize.Width);
                this.btnShowError.Top += (deltaSize.Height / 2);
                this.btnAddRack.Left += (deltaSize.Width);
                this.btnAddRack.Top += (deltaSize.Height / 2);
                this.btnRemoveItem.Left += (deltaSize.Width);
                this.btnRemoveItem.Top += (deltaSize.Height / 2);
                this.txtRackName.Left += (deltaSize.Width);
                this.txtRackName.Top += (deltaSize.Height / 2);
            }
        }

        /// <summary>
        /// These three handlers let the user drag the borderless area of the dialog to move it.
        /// </summary>
        private void frmConfiguration_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.mouseDownLocation = e.Location;
            this.dragMode = true;
        }

        private void frmConfiguration_MouseUp(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.dragMode = false;
        }

        private void frmConfiguration_MouseMove(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Point offset;
            if (this.dragMode)
            {
                offset = new Point();
                offset.X = e.Location.X - this.mouseDownLocation.X;
                offset.Y = e.Location.Y - this.mouseDownLocation.Y;
                // The form moves by the pointer's offset from where it was pressed. Because the
                // form moves with the pointer, the pointer stays over the same client point.
                this.Left += offset.X;
                this.Top += offset.Y;
            }
        }

        /// <summary>
        /// Errors from ApplyModifications are shown in the error dialog and the form stays open.
        /// </summary>
        private void btnApply_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this.ApplyModifications();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                // The cursor is reset before the error dialog is shown; otherwise it would stay a
                // wait cursor while the dialog is open.
                Cursor.Current = Cursors.Default;
                Error.frmError frm = new Error.frmError(ex);
                frm.ShowDialog();
            }
        }

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                ApplyModifications();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                Error.frmError frm = new Error.frmError(ex);
                frm.ShowDialog();
            }
            // The form closes whether or not ApplyModifications threw, after any error dialog has
            // been dismissed.
            this.Close();
        }

        /// <summary>
        /// Rebuilds the Racks instance in place from the tree order. Rack numbers start at 1 in
        /// display order, and chassis names come from the node text. A module whose controller
        /// cannot be created keeps the error and is shown in red, so every chassis is kept.
        /// </summary>
        private void ApplyModifications()
        {
            // Chassis numbers follow the top-to-bottom order of the right tree, starting at 1.
            Int32 index = 1;

            //On sauvegarde la nouvelle structure du système
            this.racks.Clear();
            foreach (TreeNode nodeRack in this.trvSystem.Nodes)
            {
                Rack rack = new Rack();
                rack.Name = nodeRack.Text;
                rack.Number = index++;
                foreach (TreeNode nodeModule in nodeRack.Nodes)
                {
                    // Every child of a chassis node is expected to carry a Module in Tag, because
                    // only module nodes are moved under chassis.
                    Module module = (Module)nodeModule.Tag;
                    try
                    {
                        this.server.CreateController(module);
                    }
                    catch (Exception ex)
                    {
                        // The exception is stored on the module rather than thrown, so one failing
                        // module does not stop the other chassis from being saved.
                        module.Error = ex;
                    }
                    //Validation que le controlleur est alive
                    if (module.Error == null)
                    {
                        try
                        {
                                // Reading Information checks that the controller answers. A
                                // failure clears the controller but leaves Error null, so the node
                                // turns red while Show error stays disabled for it.
                                var information = ((IController)module.Controller).Information;
                        }
                        catch{
                            module.Controller = null;
                        }
                    }
                    if (module.Error == null && module.Controller != null)
                    { nodeModule.ForeColor = Color.FromKnownColor(KnownColor.WindowText); }
                    else
                    { nodeModule.ForeColor = Color.Red; }
                    // Modules are added whatever their state, so a red module is still saved in
                    // its chassis.
                    rack.Modules.Add(module);
                }
                this.racks.Add(rack);
            }
        }

        private void btnAddModule_Click(object sender, System.EventArgs e)
        {
            this.AddModule();
        }

        private void btnRemoveModule_Click(object sender, System.EventArgs e)
        {
            this.RemoveModule();
        }

        /// <summary>
        /// Moves from the selected port node in the left tree into the chassis selected in the
        /// right tree: a selected port moves all of its modules, and a selected module moves alone.
        /// </summary>
        private void AddModule()
        {
            TreeNode nodePort = this.trvPort.SelectedNode;
            TreeNode nodeRack = this.trvSystem.SelectedNode;
            TreeNode[] nodes;

            if (nodePort != null && nodeRack != null)
            {
                switch (nodePort.Level)
                {

                    //Sélection d'un port, on transfert tous ses modules
                    case 0:
                        // The children are copied to an array first, because moving a node out of
                        // the collection while looping over it would change the collection being
                        // walked.
                        nodes = new TreeNode[nodePort.Nodes.Count];
                        nodePort.Nodes.CopyTo(nodes, 0);
                        foreach (TreeNode module in nodes)
                        {
                            this.TransfertModuleToRack(module, nodeRack);
                        }
                        break;

                    //Sélection d'un module, on le transfert au rack
                    case 1:
                        this.TransfertModuleToRack(nodePort, nodeRack);
                        break;
                }
                nodeRack.Expand();
                this.trvSystem.SelectedNode = nodeRack;
                // Both selections are restored after the node moves so that repeated clicks keep
                // the same source and target.
                this.trvPort.SelectedNode = nodePort;
            }
        }

        private void TransfertModuleToRack(TreeNode module, TreeNode rack)
        {
            if (rack != null)
            {
                // When a module is selected on the right, this climbs to its chassis, so modules
                // are always added at chassis level.
                while (rack.Level > 0)
                    rack = rack.Parent;
                module.Remove();
                rack.Nodes.Add(module);
            }
        }

        /// <summary>
        /// Removing a chassis first returns each of its modules to its port in the left tree;
        /// removing a module returns only that module.
        /// </summary>
        private void RemoveModule()
        {
            TreeNode[] nodes;
            TreeNode node = this.trvSystem.SelectedNode;

            if (node != null)
            {
                switch (node.Level)
                {
                    //Suppression d'un rack, on transfert tous ses modules
                    case 0:
                        // The children are copied to an array before the loop, since each transfer
                        // removes a node from this collection.
                        nodes = new TreeNode[node.Nodes.Count];
                        node.Nodes.CopyTo(nodes, 0);
                        foreach (TreeNode module in nodes)
                        {
                            this.TransfertModuleToPort(module);
                        }
                        this.trvSystem.Nodes.Remove(node);
                        break;

                    //Suppression d'un module, on le transfert à son port
                    case 1:
                        this.TransfertModuleToPort(node);
                        break;
                }
            }
        }

        /// <summary>
        /// Puts a module node back under the node of the port the server reports for it. If the
        /// server knows no port for it, the node is just dropped from the tree; if no left-tree
        /// node matches the port, the node stays where it is.
        /// </summary>
        private void TransfertModuleToPort(TreeNode moduleNode)
        {
            Module module = (Module)moduleNode.Tag;
            PortConfiguration port = this.server.FindPort(module);
            if (port != null)
            {
                foreach (TreeNode node in this.trvPort.Nodes)
                {
                    // Ports are matched by the PortConfiguration object stored in Tag, not by the
                    // port name shown.
                    if (node.Tag.Equals(port))
                    {
                        moduleNode.Remove();
                        node.Nodes.Add(moduleNode);
                        break;
                    }
                }
            }
            else
            { moduleNode.Remove(); }
        }

        private void btnMoveUpModule_Click(object sender, System.EventArgs e)
        {
            TreeNode node = this.trvSystem.SelectedNode;
            if (node != null)
            {
                Int32 index = node.Index;
                TreeNodeCollection nodes;
                if (node.Parent == null)
                {
                    nodes = this.trvSystem.Nodes;
                    nodes.RemoveAt(index);
                    // At chassis level Math.Max keeps the first chassis in place; it is taken out
                    // and put back at index 0.
                    nodes.Insert(Math.Max(index - 1, 0), node);
                    // The moved node is selected again so that the next click moves the same item.
                    this.trvSystem.SelectedNode = node;
                    return;
                }
                nodes = node.Parent.Nodes;
                // A module is only moved within its own chassis; the first module of a chassis
                // does not move into the chassis above.
                if (node.PrevNode != null)
                {
                    nodes.RemoveAt(index);
                    nodes.Insert(index - 1, node);
                    this.trvSystem.SelectedNode = node;
                }
            }
        }

        private void btnMoveDownModule_Click(object sender, System.EventArgs e)
        {
            TreeNode node = this.trvSystem.SelectedNode;
            if (node != null)
            {
                Int32 index = node.Index;
                TreeNodeCollection nodes;
                if (node.Parent == null)
                {
                    nodes = this.trvSystem.Nodes;
                    nodes.RemoveAt(index);
                    // Count has already dropped by one after RemoveAt, so for the last chassis
                    // Math.Min gives its old index and it stays last. With three chassis, moving
                    // index 2 removes it, leaving Count 2, and Min(3, 2) puts it back at 2.
                    nodes.Insert(Math.Min(index + 1, nodes.Count), node);
                    this.trvSystem.SelectedNode = node;
                    return;
                }
                nodes = node.Parent.Nodes;
                if (node.NextNode != null)
                {
                    nodes.RemoveAt(index);
                    nodes.Insert(index + 1, node);
                    this.trvSystem.SelectedNode = node;
                }
            }
        }

        private void btnAddRack_Click(object sender, System.EventArgs e)
        {
            TreeNode node;
            // When IsNewText is true, the default chassis name is used instead of the text in the
            // box.
            if (this.txtRackName.IsNewText)
            {
                node = this.trvSystem.Nodes.Add(frmConfiguration.DefaultRackName);
            }
            else
            {
                node = this.trvSystem.Nodes.Add(this.txtRackName.Text);
            }
            // The name box is reset after each add, ready for the next chassis name.
            this.txtRackName.ResetText();
            this.trvSystem.SelectedNode = node;
        }

        private void btnRemoveItem_Click(object sender, System.EventArgs e)
        {
            this.RemoveModule();
        }

        private void trvSystem_BeforeLabelEdit(System.Object sender, NodeLabelEditEventArgs e)
        {
            // Only chassis nodes can be renamed. ApplyModifications reads chassis names from node
            // text, while module labels are built from the serial number and model.
            if (e.Node.Tag is Module)
            {
                e.CancelEdit = true;
            }
        }

        private void trvSystem_DoubleClick(object sender, System.EventArgs e)
        {
            // Double-clicking in the right tree acts like Remove, sending the selection back to
            // the left tree.
            this.RemoveModule();
        }

        /// <summary>
        /// Registers the selected COM port with the server, enumerates its modules and lists them
        /// under a new port node. A module already placed in a chassis is not listed again, but its
        /// chassis node has its error cleared and its colour reset.
        /// </summary>
        private void btnAddPort_Click(object sender, System.EventArgs e)
        {
            String marketingModel;
            PortConfiguration port;
            TreeNode nodePort;
            String text;
            TreeNode[] nodes;
            TreeNode node;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                //Verif de la non-existence du port dans la liste
                foreach (TreeNode existingPortNode in this.trvPort.Nodes)
                {
                    // A port already in the tree is not added twice; the click does nothing.
                    if (existingPortNode.Text == (String)this.cboSerialPort.SelectedItem)
                    {
                        return;
                    }
                }

                // Baud rate, parity and stop bits come from the application settings, and every
                // port added here uses the binary protocol configuration.
                port = new PortConfiguration(
                    new SerialPortConfiguration((String)this.cboSerialPort.SelectedItem, Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.BaudRate, Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.Parity, Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.StopBits),
                    new LansavikBinaryConfiguration());

                this.server.AddPort(port);
                // Enumerate runs before GetModules so that the module list reflects the devices
                // found on this port.
                this.server.Enumerate(port);

                nodePort = this.trvPort.Nodes.Add((String)this.cboSerialPort.SelectedItem);
                nodePort.Tag = port;
                foreach (Module module in this.server.GetModules(port))
                {
                    if (!String.IsNullOrEmpty(module.MarketingModel))
                        marketingModel = module.MarketingModel;
                    else if (module.Controller != null)
                        marketingModel = ((IController)module.Controller).Information.Model;
                    else
                        marketingModel = module.MarketingModel;
                    text = module.SerialNumber + " - " + marketingModel;
                    // The search looks through all levels of the right tree by node key. It uses
                    // the same label text as AddModuleNode, because that label is the key.
                    nodes = this.trvSystem.Nodes.Find(text, true);
                    if (nodes.Length == 0)
                    {
                        node = nodePort.Nodes.Add(text, text);
                        node.Tag = module;
                    }
                    else
                    {
                        foreach (TreeNode rackNode in this.trvSystem.Nodes)
                        {
                            foreach (TreeNode moduleNode in rackNode.Nodes)
                            {
                                // The module is found by comparing the Module object in Tag, so
                                // its error is cleared only on nodes holding that module.
                                if (moduleNode.Tag.Equals(module))
                                {
                                    ((Module)moduleNode.Tag).Error = null;
                                    moduleNode.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
                                }
                            }
                        }
                    }
                }
                // Sorting keeps port nodes in alphabetical order, so the new port may not end up
                // last.
                this.trvPort.Sort();
                this.trvPort.SelectedNode = nodePort;
                this.trvPort.SelectedNode.Expand();

                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                Error.frmError frm = new Error.frmError(ex);
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Removes the port that holds the current left-tree selection, along with its listed
        /// modules, and unregisters it from the server. Modules of that port already placed in a
        /// chassis stay there, but lose their controller and turn red.
        /// </summary>
        private void btnRemovePort_Click(object sender, System.EventArgs e)
        {
            TreeNode node;
            PortConfiguration port;

            try
            {
                node = this.trvPort.SelectedNode;

                if (node != null)
                {
                    // The loop climbs from a selected module to its port node, so the whole port
                    // is removed either way.
                    while (node.Parent != null)
                        node = node.Parent;

                    port = (PortConfiguration)node.Tag;

                    foreach (Module module in this.server.GetModules(port))
                    {

                        if (this.racks.FindModule(module))
                        {
                            // Clearing the controller makes ApplyModifications create a new one
                            // for the module the next time it runs.
                            module.Controller = null;

                            //On retrouve les nodes dont le modules correspond au module de
                            //port et on les met en rouge
                            foreach (TreeNode nodeRack in this.trvSystem.Nodes)
                            {
                                foreach (TreeNode nodeModule in nodeRack.Nodes)
                                {
                                    if (nodeModule.Tag.Equals(module))
                                        nodeModule.ForeColor = Color.Red;

                                }
                            }
                        }
                    }
                    // The tree node is removed before the server unregisters the port; the
                    // GetModules loop above still needed the port registered.
                    this.trvPort.Nodes.Remove(node);
                    this.server.RemovePort(port);
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                Error.frmError frm = new Error.frmError(ex);
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Double-clicking in the port tree acts like the Add button.
        /// </summary>
        private void trvPort_DoubleClick(object sender, System.EventArgs e)
        {
            this.AddModule();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Closes without calling ApplyModifications, so tree edits are not written into the
            // Racks instance.
            this.Close();
        }

        /// <summary>
        /// Shows the stored exception of the selected module; a chassis node or a module without an
        /// error does nothing.
        /// </summary>
        private void btnShowError_Click(object sender, System.EventArgs e)
        {
            TreeNode node = this.trvSystem.SelectedNode;
            Module module;
            if (node != null && node.Tag is Module)
            {
                module = (Module)node.Tag;
                if (module.Error != null)
                {
                    Error.frmError frm = new Error.frmError(module.Error);
                    frm.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// The Show error button is enabled only while the selected node is a module holding an
        /// error.
        /// </summary>
        private void trvSystem_AfterSelect(System.Object sender, TreeViewEventArgs e)
        {
            TreeNode node = this.trvSystem.SelectedNode;
            Boolean enabled = false;
            
            if (node != null && node.Tag is Module)
            {
                Module module = (Module)node.Tag;
                enabled = module.Error != null;
            }
            btnShowError.Enabled = enabled;
        }
        #endregion Events
    }
}
