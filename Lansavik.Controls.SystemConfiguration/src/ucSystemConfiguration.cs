using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Lansavik.Communication;
using Lansavik.Communication.Ports;
using Lansavik.Controls.Error;
using Lansavik.Hardware;
using Lansavik.Hardware.BusManager;
using Lansavik.Hardware.SystemConfiguration;


using Lansavik.Controls.SystemConfiguration.Properties;

namespace Lansavik.Controls.SystemConfiguration
{
	/// <summary>
	/// ucSystemConfiguration
	/// </summary>
	///
	/// <remarks>
	/// This user control lets you configure the racks and modules on the device.
	/// 
	/// Set_Configuration must be call to specify the racks structure.
	/// Get_Configuration can be call to get the racks structure.
	/// </remarks>
	public partial class ucSystemConfiguration : UserControl
	{

		#region Private Members
		/// <summary>
		/// The last applied layout; the two tree views hold the edits in progress.
		/// </summary>
		private Racks pRacks;
		private List<PortConfiguration> pPortConfigurations;
		private static string DefaultRackName = "Chassis {0}";
		private static string DefaultRackMessage = "Enter name";
		private static string DefaultPortMessage = "Select port";
		/// <summary>
		/// Errors from the last port refresh, one per failed port. It is null only while a refresh
		/// runs.
		/// </summary>
		private ListException pSerialPortExceptions;
		private IBusManager server;
		#endregion Private Members

		/// <summary>
		/// Constructor
		/// </summary>
		public ucSystemConfiguration()
		{
			InitializeComponent();
			try
			{
				txtRackName.Message = DefaultRackMessage;
				// If GetServer throws, server stays null.
				server = BusManager.GetServer();
			}
			catch { }
		}

		/// <summary>
		/// Fired if rack or modules is added or removed from system tree.
		/// </summary>
		[Browsable(true)]
		public event EventHandler SettingsChanged;

		#region Public Methods
		/// <summary>
		/// Gets or sets detection of a serial port.
		/// </summary>
		/// <remarks>
		/// Should be set before the ports are detected.
		/// </remarks>
		public bool DetectRS232
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets detection of a USB port.
		/// </summary>
		/// <remarks>
		/// Should be set before the ports are detected.
		/// </remarks>
		public bool DetectUSB
		{
			get
			{
				return tsChkUSB.Enabled;
			}
			set
			{
				// This flag both enables and shows the USB choice, and turning it off also
				// unchecks it.
				tsChkUSB.Enabled = value;
				tsChkUSB.Visible = value;
				// The serial choice is shown only when USB or TCP is also available. With neither,
				// serial is forced on so some port is always listed.
				tsChkSerial.Enabled = tsChkSerial.Visible = value || DetectTCP;

				if (!tsChkUSB.Enabled)
				{
					tsChkUSB.Checked = false;
					if (!DetectTCP)
						tsChkSerial.Checked = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets detection of a TCP/IP connection port.
		/// </summary>
		/// <remarks>
		/// Should be set before the ports are detected.
		/// </remarks>
		public bool DetectTCP
		{
			get
			{
				return tsChkTCP.Enabled;
			}
			set
			{
				tsChkTCP.Enabled = value;
				tsChkTCP.Visible = value;
				tsChkSerial.Enabled = tsChkSerial.Visible = value || DetectUSB;

				tslblTCPIP.Visible = value;
				toolStripNumber1.Visible = value;
				toolStripIpAddressEditor1.Visible = value;
				tsBtnAddTCP.Visible = value;

				if (!tsChkTCP.Enabled)
				{
					tsChkTCP.Checked = false;
					if (!DetectUSB)
						tsChkSerial.Checked = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets high speed detection.
		/// </summary>
		/// <remarks>
		/// Should be set before the ports are detected.
		/// </remarks>
		public bool DetectHighSpeed
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets detection of serial port devices at start-up.
		/// </summary>
		/// <remarks>
		/// Should be set before the ports are detected.
		/// </remarks>
		public bool AutoDetectSerial
		{
			get
			{
				return tsChkSerial.Checked;
			}
			set
			{
				tsChkSerial.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets detection of USB port devices at start-up.
		/// </summary>
		/// <remarks>
		/// Should be set before the ports are detected.
		/// </remarks>
		public bool AutoDetectUSB
		{
			get
			{
				return tsChkUSB.Checked;
			}
			set
			{
				tsChkUSB.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets detection of TCP/IP port devices at start-up.
		/// </summary>
		/// <remarks>
		/// Should be set before the ports are detected.
		/// </remarks>
		public bool AutoDetectTCP
		{
			get
			{
				return tsChkTCP.Checked;
			}
			set
			{
				tsChkTCP.Checked = value;
			}
		}

		/// <summary>
		/// Sets the racks structure to the user control.
		/// </summary>
		///
		/// <param name="racks">Racks structure.</param>
		public void Set_Configuration(Racks racks)
		{
			// The port tree is built from the ports the bus manager already holds, without reset,
			// before the system tree is rebuilt. This keeps modules already in the racks out of
			// the port list. pPortConfigurations is then replaced by only the ports used by
			// modules without error.
			pPortConfigurations = BusManager.GetServer().Ports.ToList();
			pRacks = racks;
			RefreshPortTree(pPortConfigurations, pRacks, false);
			pPortConfigurations = RefreshSystemDevices(ref pRacks);
			OnSettingsChanged(new EventArgs());
		}

		/// <summary>
		/// Gets the racks structure from the user control.
		/// </summary>
		///
		/// <param name="racks">Racks structure.</param>
		public void Get_Configuration(out Racks racks)
		{
			// Returns the racks from the last Set_Configuration or ApplyModifications. Edits in
			// the tree are not included until they are applied.
			racks = pRacks;
		}

		/// <summary>
		/// Applies system configuration modifications.
		/// </summary>
		public void ApplyModifications()
		{
			pRacks = RacksFromSystemTree();
			// The racks are rebuilt from the tree before controllers are created.
			// pPortConfigurations ends up with one entry per port used by an error-free module.
			pPortConfigurations = RefreshSystemDevices(ref pRacks);
			OnSettingsChanged(new EventArgs());
		}
		#endregion Public Methods

		#region Event Handlers
		private void ucSystemConfiguration_Load(object sender, EventArgs e)
		{
			RefreshPortList();
		}
		#endregion Event Handlers

		#region Private Methods
		/// <summary>
		/// Refreshes the port node tree.
		/// </summary>
		/// <remarks>
		/// The <paramref name="portNames">port names list</paramref> holds COM names ("COM3"), USB serial numbers, <see cref="XPortDevice">XPort devices</see> or "address:port" strings.
		/// </remarks>
		///
		/// <param name="portNames">The port names: COM names, USB serial numbers, XPort devices or "address:port" strings.</param>
		/// <param name="racks">The racks structure.</param>
		private void RefreshPortTree(List<object> portNames, Racks racks, bool reset)
		{
			Cursor.Current = Cursors.WaitCursor;
			trvPort.BeginUpdate();
			pSerialPortExceptions = null;
			Module[] modules;
			List<Module> detectedModules = new List<Module>();
			List<Exception> exceptions = new List<Exception>();

			trvPort.Nodes.Clear();
			if (reset)
				server.RemoveAllPorts();

			System.Net.IPEndPoint endPoint = null;

			foreach (object portName in portNames)
			{
				bool isRS232Detection = false, isDefaultHsDetection = false, isUSB = false, isTCP = false;

				// Each port name gets up to three attempts, and the loop stops at the first one
				// that finds modules. For a COM port with DetectRS232 and DetectHighSpeed both
				// set, the order is default baud rate, then high-speed baud rate, then the RS232
				// settings. Without DetectHighSpeed it is default, then RS232. USB ports try the
				// default rate and then, with DetectHighSpeed, high speed. TCP ports get a single
				// attempt.
				for (int i = 0; i < 3; i++)
				{
					PortConfiguration portConfiguration;
					// The order of these tests decides the transport. Names starting with "COM"
					// are serial, XPortDevice objects and strings that parse as an IP endpoint are
					// TCP, and anything else is taken as a USB serial number.
					if (portName.ToString().StartsWith("COM"))
					{
						if (!isRS232Detection)
							portConfiguration = new PortConfiguration(
							new SerialPortConfiguration(
							portName.ToString(),
							isDefaultHsDetection ? Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.BaudRateHighSpeed : Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.BaudRate,
															Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.Parity,
															Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.StopBits,
															Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.Handshake),
							new Lansavik.Communication.Protocols.LansavikBinaryConfiguration());
						else
							portConfiguration = new PortConfiguration(
							new SerialPortConfiguration(portName.ToString(),
							Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.BaudRateRS232,
							Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.ParityRS232,
							Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.StopBitsRS232,
							Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.HandshakeRS232),
							new Lansavik.Communication.Protocols.LansavikBinaryConfiguration());
					}
					else if (portName is XPortDevice)
					{
						SocketTCPConfiguration tcpPortConfiguration = new SocketTCPConfiguration(((XPortDevice)portName).IPAddress, ((XPortDevice)portName).Port);
						portConfiguration = new PortConfiguration(tcpPortConfiguration, new Lansavik.Communication.Protocols.LansavikBinaryConfiguration());
						isTCP = true;
					}
					else if (SocketTCPConfiguration.IPEndPointTryParse(portName.ToString(), out endPoint))
					{
						SocketTCPConfiguration tcpPortConfiguration = new SocketTCPConfiguration(endPoint);
						portConfiguration = new PortConfiguration(tcpPortConfiguration, new Lansavik.Communication.Protocols.LansavikBinaryConfiguration());
						isTCP = true;
					}
					else
					{
						SerialPortConfiguration spc =
							new SerialPortConfiguration(portName.ToString(),
							isDefaultHsDetection ? Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.BaudRateHighSpeed : Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.BaudRate,
															Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.Parity,
															Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.StopBits,
															Lansavik.Controls.SystemConfiguration.Properties.Settings.Default.Handshake);
						FTDIUSBPortConfiguration usbSpc = new FTDIUSBPortConfiguration(spc);
						usbSpc.isUSB = true;
						portConfiguration = new PortConfiguration(usbSpc,
							new Lansavik.Communication.Protocols.LansavikBinaryConfiguration());
						isUSB = true;
					}

					try
					{
						if (reset)
						{
							server.AddPort(portConfiguration);
							server.Enumerate(portConfiguration);
						}
						else
						{
							// Without reset, a configuration the server already holds is not added
							// or enumerated again, and its modules are read as they are.
							if (!server.Ports.Contains(portConfiguration))
							{
								server.AddPort(portConfiguration);
								server.Enumerate(portConfiguration);
							}
						}

						modules = server.GetModules(portConfiguration);

						if (modules.Length > 0)
						{
							detectedModules.AddRange(modules);
							TreeNode portNode = trvPort.Nodes.Add(portConfiguration.PhysicalPort.Name);
							portNode.Tag = portConfiguration;

							foreach (Module module in modules)
							{
								// Modules already placed in a chassis are left out of the port
								// tree, so one module never shows in both trees.
								if (!racks.FindModule(module))
									AddModuleNode(portNode.Nodes, module);
							}
							break;
						}
						else
							throw new Exception("No detected modules.");
					}
					catch (Exception ex)
					{
						// The failed configuration is removed from the server before the next
						// attempt adds a new one for the same port name with other settings.
						server.RemovePort(portConfiguration);

						#region Serial Detection
						// Only the final attempt for a port records an error. Earlier attempts at
						// other settings fail silently, so the user sees one "name : message"
						// entry per port.
						if ((!DetectRS232 && (isDefaultHsDetection || !DetectHighSpeed)) || isRS232Detection || (isUSB && (isDefaultHsDetection || !DetectHighSpeed)) || isTCP)
						{
							#region Regular detection
							exceptions.Add(new Exception(portName + " : " + ex.Message));
							#endregion Regular detection
						}
						#endregion Serial Detection
					}

					// If no module detected and high speed detection
					if (!DetectRS232 || isUSB || isTCP)
					{
						if (!DetectHighSpeed || isTCP || isDefaultHsDetection)
							break;
						isDefaultHsDetection = true;
					}
					else if (DetectHighSpeed && !isDefaultHsDetection)
						isDefaultHsDetection = true;
					else if (isRS232Detection)
						break;
					else
						isRS232Detection = true;
				}
			}

			btnComError.Enabled = exceptions.Count > 0;
			// Every entry starts with the port name followed by " : ". btnAddPort_Click and
			// btnAddTCPIP_Click rely on that prefix to pick out the error for the port just added.
			pSerialPortExceptions = new ListException("Error(s) on port(s)", exceptions.ToArray());

			// Assign physical port to module on rack
			foreach (TreeNode rackNode in trvSystem.Nodes)
			{
				foreach (TreeNode moduleNode in rackNode.Nodes)
				{
					Module oldModule = (Module)moduleNode.Tag;
					// Chassis entries are matched to fresh detections by model and serial number,
					// and their Tag is replaced with the new Module object. A chassis module with
					// no match keeps its old object, gets the "Module not detected." error and
					// turns red.
					Module module = detectedModules.Find(m => m.MarketingModel == oldModule.MarketingModel && m.SerialNumber == oldModule.SerialNumber);

					if (module != null)
					{
						moduleNode.Tag = module;

						if (module.Error == null)
							moduleNode.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
						else
							moduleNode.ForeColor = Color.Red;
					}
					else
					{
						oldModule.Error = new Exception("Module not detected.");
						moduleNode.ForeColor = Color.Red;
					}
				}
			}

			#region Sort port port alphanumerically
			// TreeView.Sort compares node text, so "COM10" is placed before "COM2".
			trvPort.Sort();
			#endregion Sort port port alphanumerically	

			trvPort.EndUpdate();
			trvPort.ExpandAll();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Same as the overload above, except that each configuration is used as given, with one
		/// attempt and no retry at other settings.
		/// </summary>
		private void RefreshPortTree(List<PortConfiguration> portConfigurations, Racks racks, bool reset)
		{
			Cursor.Current = Cursors.WaitCursor;
			trvPort.BeginUpdate();
			pSerialPortExceptions = null;
			Module[] modules;
			List<Module> detectedModules = new List<Module>();
			List<Exception> exceptions = new List<Exception>();

			#region Move all modules in port node tree
			trvPort.Nodes.Clear();

			if (reset)
				server.RemoveAllPorts();

			foreach (PortConfiguration portConfiguration in portConfigurations)
			{
				try
				{
					if (reset)
					{
						server.AddPort(portConfiguration);
						server.Enumerate(portConfiguration);
					}
					else
					{
						if (!server.Ports.Contains(portConfiguration))
						{
							server.AddPort(portConfiguration);
							server.Enumerate(portConfiguration);
						}
					}

					modules = server.GetModules(portConfiguration);

					if (modules.Length > 0)
					{
						detectedModules.AddRange(modules);
						TreeNode portNode = trvPort.Nodes.Add(portConfiguration.PhysicalPort.Name);
						portNode.Tag = portConfiguration;

						foreach (Module module in modules)
						{
							if (!racks.FindModule(module))
								AddModuleNode(portNode.Nodes, module);
						}
					}
					else
					{
						exceptions.Add(new Exception(portConfiguration.PhysicalPort.Name + " : " + "No detected modules."));
						server.RemovePort(portConfiguration);
					}
				}
				catch (Exception ex)
				{
					exceptions.Add(new Exception(portConfiguration.PhysicalPort.Name + " : " + ex.Message));
					server.RemovePort(portConfiguration);
				}
			}
			#endregion Move all modules in port node tree

			btnComError.Enabled = exceptions.Count > 0;
			pSerialPortExceptions = new ListException("Error(s) on port(s)", exceptions.ToArray());

			#region Assign physical port to module on rack
			foreach (TreeNode rackNode in trvSystem.Nodes)
			{
				foreach (TreeNode moduleNode in rackNode.Nodes)
				{
					Module oldModule = (Module)moduleNode.Tag;
					Module module = detectedModules.Find(m => m.MarketingModel == oldModule.MarketingModel && m.SerialNumber == oldModule.SerialNumber);

					if (module != null)
					{
						moduleNode.Tag = module;

						if (module.Error == null)
							moduleNode.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
						else
							moduleNode.ForeColor = Color.Red;
					}
					else
					{
						oldModule.Error = new Exception("Module not detected.");
						moduleNode.ForeColor = Color.Red;
					}
				}
			}
			#endregion Assign physical port to module on rack

			#region Sort port port alphanumerically
			trvPort.Sort();
			#endregion Sort port port alphanumerically	

			trvPort.EndUpdate();
			trvPort.ExpandAll();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Refreshes system devices order in the board system.
		/// </summary>
		///
		/// <param name="racks">Racks structure.</param>
		private List<PortConfiguration> RefreshSystemDevices(ref Racks racks)
		{
			Cursor.Current = Cursors.WaitCursor;
			trvSystem.BeginUpdate();
			List<PortConfiguration> portConfigurations = new List<PortConfiguration>();

			// Clear modules from racks
			trvSystem.Nodes.Clear();

			// Save racks to system tree view
			foreach (Rack rack in racks)
			{
				TreeNode rackNode = new TreeNode(rack.Name);
				rackNode.Tag = rack;
				trvSystem.Nodes.Add(rackNode);

				foreach (Module module in rack.Modules)
				{
					try
					{
						// A controller failure is stored on the module instead of propagating. The
						// module is still shown, in red, so one bad module does not stop the
						// remaining racks from loading.
						server.CreateController(module);

						if (module.Error == null)
						{
							// Only modules without error contribute their port, and each port is
							// listed once even when several modules share it.
							PortConfiguration port = server.FindPort(module);

							if (!portConfigurations.Contains(port))
								portConfigurations.Add(port);
						}
					}
					catch (Exception ex)
					{
						module.Error = ex;
					}

					AddModuleNode(rackNode.Nodes, module);
				}
			}

			if (trvSystem.Nodes.Count > 0)
			{
				trvSystem.SelectedNode = trvSystem.Nodes[0];
				trvSystem.ExpandAll();
			}

			trvSystem.EndUpdate();
			Cursor.Current = Cursors.Default;
			return portConfigurations;
		}

		/// <summary>
		/// Returns racks structure from a system tree view.
		/// </summary>
		///
		/// <returns>Racks from the system tree view.</returns>
		private Racks RacksFromSystemTree()
		{
			Racks ret = new Racks();
			Rack rack;
			Module module;
			int rackNumber;

			// Remove any rack (chassis) that doesn't have modules
			for (int k = trvSystem.Nodes.Count - 1; k >= 0; k--)
			{
				if (trvSystem.Nodes[k].Nodes.Count == 0)
					trvSystem.Nodes.Remove(trvSystem.Nodes[k]);
			}

			RenameRacks();

			// Add racks to the racks structure
			rackNumber = 1;
			foreach (TreeNode rackNode in trvSystem.Nodes)
			{
				rack = new Rack();
				rack.Name = rackNode.Text;
				rack.Number = rackNumber++;

				foreach (TreeNode moduleNode in rackNode.Nodes)
				{
					module = (Module)moduleNode.Tag;
					// Nodes without a module Tag are skipped.
					if (module != null)
						rack.Modules.Add(module);
				}
				ret.Add(rack);
			}
			return ret;
		}

		/// <summary>
		/// Adds module node to a tree node collection.
		/// </summary>
		///
		/// <param name="nodes">Tree nodes collection.</param>
		/// <param name="module">Module information to display.</param>
		private void AddModuleNode(TreeNodeCollection nodes, Module module)
		{
			TreeNode node;
			string marketingModel;

			// A module with no model is shown with "?".
			if (!string.IsNullOrEmpty(module.MarketingModel))
				marketingModel = module.MarketingModel;
			else
				marketingModel = "?";
			node = new TreeNode(module.SerialNumber + " - " + marketingModel);
			// Keep SerialNumber before MarketingModel because of the sort

			node.Name = module.SerialNumber + " - " + marketingModel;
			node.Tag = module;
			nodes.Add(node);

			// Detected module without error
			if (module.Error == null)
				node.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
			else
				node.ForeColor = Color.Red;
		}

		/// <summary>
		/// Add a module.
		/// </summary>
		private void AddModule()
		{
			TreeNode source = trvPort.SelectedNode;
			TreeNode rack = trvSystem.SelectedNode;

			// With no chassis selected, one is created under the default name or the typed one.
			if (rack == null)
			{
				btnAddRack_Click(null, null);
				rack = trvSystem.SelectedNode;
			}

			if (source != null && rack != null)
			{
				TreeNode[] nodeList;
				switch (source.Level)
				{
					case 0:
						// The children are copied to an array first because moving each one
						// changes the collection being walked.
						nodeList = new TreeNode[source.Nodes.Count];
						source.Nodes.CopyTo(nodeList, 0);

						foreach (TreeNode node in nodeList)
							TransfertModuleToRack(node, rack);
						break;
					case 1:
						TransfertModuleToRack(source, rack);
						break;
				}
				rack.Expand();
				trvSystem.SelectedNode = rack;
				trvPort.SelectedNode = source;
			}
		}

		/// <summary>
		/// Remove a module.
		/// </summary>
		private void RemoveModule()
		{
			TreeNode source = trvSystem.SelectedNode;

			if (source != null)
			{
				TreeNode[] nodeList;
				switch (source.Level)
				{
					case 0:
						// Rack is selected
						nodeList = new TreeNode[source.Nodes.Count];
						source.Nodes.CopyTo(nodeList, 0);

						foreach (TreeNode node in nodeList)
							TransfertModuleToPort(node);
						// The chassis is removed after its modules, so removing a chassis empties
						// it and deletes it in one step.
						trvSystem.Nodes.Remove(source);
						break;
					case 1:
						// Module is selected
						TransfertModuleToPort(source);
						break;
				}
			}
		}

		/// <summary>
		/// Transfert a module node from a port node to a rack node.
		/// </summary>
		///
		/// <param name="module">Module tree node.</param>
		/// <param name="rack">Rack tree node.</param>
		private void TransfertModuleToRack(TreeNode module, TreeNode rack)
		{
			if (rack != null)
			{
				// Rack must be a node and not a module
				while (rack.Level > 0)
					rack = rack.Parent;
				// The node must leave the port tree before it is added to the chassis, since a
				// TreeNode can belong to only one collection at a time.
				module.Remove();
				rack.Nodes.Add(module);
			}
		}

		/// <summary>
		/// Transfert a module node from a rack node to a port node.
		/// </summary>
		///
		/// <param name="moduleNode">Module tree node.</param>
		private void TransfertModuleToPort(TreeNode moduleNode)
		{
			Module module = (Module)moduleNode.Tag;
			PortConfiguration port = server.FindPort(module);

			// If the server reports no port for the module, it is dropped from the system tree and
			// does not return to the port tree.
			if (port != null)
			{
				foreach (TreeNode portNode in trvPort.Nodes)
				{
					// The module returns to the port node whose configuration equals the one the
					// server reports for it. If none matches, it stays in its chassis.
					if (portNode.Tag.Equals(port))
					{
						moduleNode.Remove();
						portNode.Nodes.Add(moduleNode);
						break;
					}
				}
			}
			else
				moduleNode.Remove();
		}

		/// <summary>
		/// Numbers again, after their place, the chassis that still carry the default name; names
		/// the user gave are kept.
		/// </summary>
		private void RenameRacks()
		{
			string prefix = string.Format(DefaultRackName, "");
			int number;

			foreach (TreeNode rackNode in trvSystem.Nodes)
				if (rackNode.Text.StartsWith(prefix) && int.TryParse(rackNode.Text.Substring(prefix.Length), out number))
					rackNode.Text = string.Format(DefaultRackName, rackNode.Index + 1);
		}

		/// <summary>
		/// Returns a serial port list.
		/// </summary>
		///
		/// <returns>Serial port list.</returns>
		private List<string> GetSerialPortNames()
		{
			List<string> ports;
			string[] values = new List<string>().ToArray();

			// If listing the ports throws, the result is an empty list.
			try
			{
				values = System.IO.Ports.SerialPort.GetPortNames();
			}
			catch { }

			if (values.Length > 0)
			{
				// Fiter printer COM port
				ports = new List<string>();
				int i, result;
				for (i = 0; i < values.Length; i++)
					if (values[i].StartsWith("COM") && !ports.Contains(values[i]) && int.TryParse(values[i].Replace("COM", ""), out result))
						ports.Add(values[i]);
				values = ports.ToArray();

				// Sort port from COM1 to COM9999
				// Make a copy of the original array, and replace the text with "".
				values = Array.ConvertAll(values, new Converter<string, string>((obj) => { return obj.Replace("COM", ""); }));

				// Make an integer array from the new array.
				int[] ints = Array.ConvertAll(values, new Converter<string, Int32>((obj) => { return int.Parse(obj); }));

				// Sort the integer array.
				Array.Sort(ints);

				// Make a copy of the integer array, and put the text back in.
				values = Array.ConvertAll(ints, new Converter<int, string>((obj) => { return "COM" + obj.ToString(); }));
			}
			return values.ToList();
		}
		#endregion Private Methods

		#region Control Handlers
		private void btnDetect_Click(object sender, EventArgs e)
		{
			// When the serial choice is hidden, serial ports are always listed.
			List<object> ports = new List<object>();

			// All server ports are dropped and every port is detected again with reset. The racks
			// are read back from the tree so modules already in a chassis stay out of the new port
			// list.
			server.RemoveAllPorts();

			// Add TCP/IP port
			if (tsChkTCP.Enabled && tsChkTCP.Checked)
				ports.AddRange(XPortDetection.XportDevicesList.ToArray());

			// Add USB port
			if (tsChkUSB.Enabled && tsChkUSB.Checked)
				foreach (string port in FTDIUSBPort.SerialNumbers)
					if (!ports.Contains(port))
						ports.Add(port);

			// Add serial port
			if (!tsChkSerial.Enabled || (tsChkSerial.Enabled && tsChkSerial.Checked))
				foreach (string port in GetSerialPortNames())
					if (!ports.Contains(port))
						ports.Add(port);

			RefreshPortTree(ports, RacksFromSystemTree(), true);
		}

		private void btnComError_Click(object sender, EventArgs e)
		{
			if (pSerialPortExceptions != null)
			{
				frmError frmError = new frmError(pSerialPortExceptions, true);
				frmError.ShowDialog(this);
			}
		}

		private void trvPort_DoubleClick(object sender, EventArgs e)
		{
			AddModule();
		}

		private void btnAddModule_Click(object sender, EventArgs e)
		{
			AddModule();
		}

		private void btnRemoveModule_Click(object sender, EventArgs e)
		{
			RemoveModule();
			RenameRacks();
		}

		private void btnAddRack_Click(object sender, EventArgs e)
		{
			TreeNode rack;
			// The default number is the chassis count plus one, so two chassis give "Chassis 3".
			int rackCount = 1;

			// Count rack
			foreach (TreeNode node in trvSystem.Nodes)
				if (node.Level == 0)
					rackCount++;

			// Add rack node
			if (txtRackName.IsNewText)
				rack = trvSystem.Nodes.Add(string.Format(DefaultRackName, rackCount));
			else
				rack = trvSystem.Nodes.Add(txtRackName.Text);

			txtRackName.ResetText();
			trvSystem.SelectedNode = rack;
		}

		private void btnRemoveItem_Click(object sender, EventArgs e)
		{
			RemoveModule();
			RenameRacks();
		}

		private void btnMoveUpModule_Click(object sender, EventArgs e)
		{
			TreeNode selectedNode = trvSystem.SelectedNode;

			if (selectedNode != null)
			{
				int index = selectedNode.Index;
				TreeNodeCollection nodes;

				if (selectedNode.Parent == null)
				{
					nodes = trvSystem.Nodes;
					// Rack selected
					nodes.RemoveAt(index);
					// The node is removed and reinserted one place up (the first stays first), and
					// the selection is set again on the moved node.
					nodes.Insert(Math.Max(index - 1, 0), selectedNode);
					trvSystem.SelectedNode = selectedNode;
				}
				else
				{
					// Module selected
					nodes = selectedNode.Parent.Nodes;
					// A module moves only within its own chassis, and the first one stays put.
					if (selectedNode.PrevNode != null)
					{
						nodes.RemoveAt(index);
						nodes.Insert(index - 1, selectedNode);
						trvSystem.SelectedNode = selectedNode;
					}
				}
				RenameRacks();
			}
		}

		private void btnMoveDownModule_Click(object sender, EventArgs e)
		{
			TreeNode selectedNode = trvSystem.SelectedNode;

			if (selectedNode != null)
			{
				int index = selectedNode.Index;
				TreeNodeCollection nodes;

				if (selectedNode.Parent == null)
				{
					nodes = trvSystem.Nodes;
					// Rack selected
					nodes.RemoveAt(index);
					nodes.Insert(Math.Min(index + 1, nodes.Count), selectedNode);
					trvSystem.SelectedNode = selectedNode;
				}
				else
				{
					// Module selected
					nodes = selectedNode.Parent.Nodes;
					if (selectedNode.NextNode != null)
					{
						nodes.RemoveAt(index);
						nodes.Insert(index + 1, selectedNode);
						trvSystem.SelectedNode = selectedNode;
					}
				}
				RenameRacks();

			}
		}

		private void btnShowError_Click(object sender, EventArgs e)
		{
			TreeNode selectedNode = trvSystem.SelectedNode;

			if (selectedNode != null && selectedNode.Tag is Module)
			{
				Module module = (Module)selectedNode.Tag;

				if (module.Error != null)
				{
					frmError frmError = new frmError(module.Error, true);
					frmError.ShowDialog(this);
				}
			}
		}

		private void trvSystem_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// Only chassis labels can be edited. Module labels come from serial number and model,
			// while chassis labels become Rack.Name.
			if (e.Node.Tag is Module)
				e.CancelEdit = true;
		}

		private void trvSystem_DoubleClick(object sender, EventArgs e)
		{
			RemoveModule();
		}

		private void trvSystem_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode source = trvSystem.SelectedNode;

			bool isEnabled = false;
			if (source != null && source.Tag is Module)
			{
				Module module = (Module)source.Tag;
				// Show error is enabled only for a module node that carries an error.
				isEnabled = module.Error != null;
			}
			btnShowError.Enabled = isEnabled;
		}

		private void btnApply_Click(object sender, EventArgs e)
		{
			ApplyModifications();
		}

		private void btnAddPort_Click(object sender, EventArgs e)
		{
			if (tsCboPortList.SelectedItem == null)
				return;

			object portName = tsCboPortList.SelectedItem;
			List<object> ports = new List<object>();
			// Existing port nodes are passed back by their text, so RefreshPortTree picks the
			// transport again from that text.
			foreach (TreeNode node in trvPort.Nodes)
				if (node.Level == 0)
					ports.Add(node.Text);

			if (portName is XPortDevice)
			{
				// The TCP port is compared to node text in "address:port" form, as given by
				// IPEndPoint.ToString().
				if (!ports.Contains(new System.Net.IPEndPoint(((XPortDevice)portName).IPAddress, ((XPortDevice)portName).Port).ToString()))
					ports.Add(portName);
			}
			else
			{
				if (!ports.Contains(portName))
					ports.Add(portName);
			}

			// The racks are read from the tree first so modules already in a chassis are not
			// listed again under their port.
			pRacks = RacksFromSystemTree();
			RefreshPortTree(ports, pRacks, false);

			try
			{
				// The error for the added port is found by its "name : " prefix. Any failure in
				// this lookup is ignored.
				if (pSerialPortExceptions.List.Where(p => p.Message.StartsWith(portName.ToString())).Count() > 0)
				{
					Exception ex = pSerialPortExceptions.List.Where(p => p.Message.StartsWith(portName.ToString())).FirstOrDefault();
					frmError frm = new frmError(ex,true);
					frm.ShowDialog(this);
				}
			}
			catch { }
		}

		private void btnRemovePort_Click(object sender, EventArgs e)
		{
			TreeNode node = trvPort.SelectedNode;
			if (node != null)
			{
				// Selecting a module still removes its whole port, since the top-level node
				// carries the configuration.
				while (node.Parent != null)
					node = node.Parent;
				PortConfiguration port = (PortConfiguration)node.Tag;

				server.RemovePort(port);

				// The port list is read back from the bus manager and redrawn without reset, so
				// ports still held are not enumerated again.
				pPortConfigurations = BusManager.GetServer().Ports.ToList();
				// The racks are read from the tree first, as when a port is added.
				pRacks = RacksFromSystemTree();
				RefreshPortTree(pPortConfigurations, pRacks, false);
			}
		}
		#endregion Control Handlers

		#region Methods
		/// <summary>
		/// Raises the <see cref="E:SettingsChanged" /> event.
		/// </summary>
		///
		/// <param name="e">A <see cref="T:System.EventArgs" /> containing the event data.</param>
		protected virtual void OnSettingsChanged(EventArgs e)
		{
			if (SettingsChanged != null)
				SettingsChanged(this, e);
		}

		private void Port_CheckedChanged(object sender, EventArgs e)
		{
			// The TCP address, port number and add button follow the TCP choice only while TCP is
			// available.
			if (tsChkTCP.Enabled)
			{
				tslblTCPIP.Visible = tsChkTCP.Checked;
				toolStripNumber1.Visible = tsChkTCP.Checked;
				toolStripIpAddressEditor1.Visible = tsChkTCP.Checked;
				tsBtnAddTCP.Visible = tsChkTCP.Checked;
			}

			RefreshPortList();
		}

		private void RefreshPortList()
		{
			List<object> portList = new List<object>();

			// Add TCP/IP port
			if (tsChkTCP.Enabled && tsChkTCP.Checked)
				portList.AddRange(XPortDetection.XportDevicesList.ToArray());

			// Add USB port
			if (tsChkUSB.Enabled && tsChkUSB.Checked)
				foreach (string port in FTDIUSBPort.SerialNumbers)
					if (!portList.Contains(port))
						portList.Add(port);

			// Add serial port
			if (!tsChkSerial.Enabled || (tsChkSerial.Enabled && tsChkSerial.Checked))
				foreach (string port in GetSerialPortNames())
					if (!portList.Contains(port))
						portList.Add(port);

			// Copy current selected item if exist
			object selectedItem = tsCboPortList.SelectedItem;

			// Reset the list of port
			tsCboPortList.SelectedIndex = -1;
			// The selection is cleared before the items are replaced. The previous item is
			// restored only if its text is still in the new list; otherwise the first port is
			// chosen.
			tsCboPortList.Items.Clear();
			tsCboPortList.Items.AddRange(portList.ToArray());

			// Select previously selected item if exist
			if (selectedItem != null && portList.Contains(selectedItem.ToString()))
			{
				tsCboPortList.SelectedItem = selectedItem;
			}
			else if (tsCboPortList.Items.Count > 0)
			{
				// Select first port
				tsCboPortList.SelectedIndex = 0;
			}
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			// The network is searched for devices only when TCP is checked, but the list is
			// rebuilt either way.
			if (tsChkTCP.Checked)
				XPortDetection.DetectXPortDevices();
			RefreshPortList();
		}

		private void btnAddTCPIP_Click(object sender, EventArgs e)
		{
			// Text that is not a whole address adds nothing.
			System.Net.IPAddress address;
			if (!System.Net.IPAddress.TryParse(toolStripIpAddressEditor1.Text, out address))
				return;
			XPortDevice tcpEP = new XPortDevice(address);
			tcpEP.Port = (int)toolStripNumber1.Value;

			List<object> ports;
			ports = new List<object>();
			foreach (TreeNode node in trvPort.Nodes)
				if (node.Level == 0)
					ports.Add(node.Text);

			if (!ports.Contains(new System.Net.IPEndPoint(tcpEP.IPAddress, tcpEP.Port).ToString()))
				ports.Add(tcpEP);

			pRacks = RacksFromSystemTree();
			RefreshPortTree(ports, pRacks, false);

			try
			{
				if (pSerialPortExceptions.List.Where(p => p.Message.StartsWith(tcpEP.ToString())).Count() > 0)
				{
					Exception ex = pSerialPortExceptions.List.Where(p => p.Message.StartsWith(tcpEP.ToString())).FirstOrDefault();
					frmError frm = new frmError(ex, true);
					frm.ShowDialog(this);
				}
			}
			catch { }
		}
		#endregion Methods
	}
}
