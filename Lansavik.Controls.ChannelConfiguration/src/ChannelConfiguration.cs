/*
 * Shows a set of racks as a checkbox tree of racks, their modules and each module's numbered
 * channels, and reports which channels are checked. Assigning Racks clears and rebuilds the whole
 * tree, reading each module's model and channel count through its controller. Failed reads are
 * stored on the module, and that module is drawn in red without channel nodes. Node tags carry the
 * Rack, the Module or the int channel number, and SelectedChannels reads them back. Checking a
 * node cascades to everything below it, and double-clicking a module node raises
 * ModuleNodeMouseDoubleClicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lansavik.Hardware;
using Lansavik.Hardware.SystemConfiguration;

namespace Lansavik.Controls.ChannelConfiguration
{
    public partial class ChannelConfiguration : UserControl
    {
        public delegate void ModuleNodeMouseDoubleClickEvent(object sender, EventArgs e);
        /// <summary>
        /// Raised only for module nodes; the argument is a ModuleNodeMouseDoubleClickEventArgs, so
        /// handlers cast e to reach the Module.
        /// </summary>
        public event ModuleNodeMouseDoubleClickEvent ModuleNodeMouseDoubleClicked;

        #region NodeLevel Enum
        /// <summary>
        /// Values match TreeNode.Level: racks are roots at 0, modules at 1 and channels at 2.
        /// </summary>
        private enum NodeLevel
        {
            Rack,
            Module,
            Channel
        }
        #endregion

        #region ImagesIndex Enum
        /// <summary>
        /// Rack and Module are indices 0 and 1 in imageTreeViewList, the positions keyed rack.gif
        /// and module.gif.
        /// </summary>
        private enum ImagesIndex
        {
            Rack,
            Module,
            None
        }
        #endregion

        #region ModuleNodeMouseDoubleClickEventArgs Class
        public class ModuleNodeMouseDoubleClickEventArgs : EventArgs
        {
            public Lansavik.Communication.Module Module { get; set; }
        }
        #endregion

        public ChannelConfiguration()
        {
            InitializeComponent();
        }
        public Racks Racks
        {
            get { return racks; }
            // Every assignment rebuilds the tree, so any checked channels are lost; assigning null
            // leaves the tree empty.
            set
            {
                racks = value;
                RefreshSystemTreeView();
            }
        }
        private Racks racks;

        public TreeNodeCollection Nodes
        {
            get { return trvSystem.Nodes;}
        }

        public TreeNode GetSelectedNode()
        {
            return trvSystem.SelectedNode;
        }
        /// <summary>
        /// Builds three levels in one pass; ExpandAll and ActivateCheckBox run only when racks is
        /// not null.
        /// </summary>
        private void RefreshSystemTreeView()
        {
            trvSystem.Nodes.Clear();

            if (racks != null)
            {
                TreeNode rackNode;
                foreach (Rack rack in racks)
                {
                    rackNode = trvSystem.Nodes.Add(rack.Name);
                    rackNode.Tag = rack;
                    rackNode.SelectedImageIndex = (int)ImagesIndex.Rack;
                    rackNode.ImageIndex = (int)ImagesIndex.Rack;

                    string modelName;
                    foreach (Lansavik.Communication.Module module in rack.Modules)
                    {
                        // The model name comes from MarketingModel when it is set, else from the
                        // controller's Information.Model.
                        if (!string.IsNullOrEmpty(module.MarketingModel))
                        {
                            modelName = module.MarketingModel;
                        }
                        else
                        {
                            if (module.Controller != null)
                            {
                                // A failed read is kept on the module, which is then shown in red.
                                try
                                {
                                    modelName = ((IController)module.Controller).Information.Model;
                                }
                                catch (Exception ex)
                                {
                                    module.Error = ex;
                                    // MarketingModel is null or empty on this path, so the node
                                    // text ends in " - ".
                                    modelName = module.MarketingModel;
                                }
                            }
                            else
                            {
                                modelName = module.MarketingModel;
                            }
                        }

                        // For example, serial "A1" with model "M" gives the text "A1 - M".
                        TreeNode moduleNode = rackNode.Nodes.Add(module.SerialNumber + " - " + modelName);
                        moduleNode.Tag = module;
                        moduleNode.SelectedImageIndex = (int)ImagesIndex.Module;
                        moduleNode.ImageIndex = (int)ImagesIndex.Module;
                        moduleNode.NodeFont = new System.Drawing.Font(trvSystem.Font, FontStyle.Regular);
                        // An error set earlier, including by the model read above, or a missing
                        // controller leaves the module without channel nodes.
                        if (module.Error == null && module.Controller != null)
                        {
                            moduleNode.ForeColor = Color.FromKnownColor(KnownColor.WindowText);

                            IController controller = (IController)module.Controller;
                            try
                            {
                                ModuleInformationBase info = controller.Information;
                                // Channels are numbered from 1; with 4 channels the nodes read
                                // "01" to "04" and carry tags 1 to 4.
                                for (int i = 1; i <= info.NumberOfChannels; i++)
                                {
                                    TreeNode channelNode = moduleNode.Nodes.Add(i.ToString());
                                    channelNode.Tag = i;
                                    // The text passed to Add is replaced here with a two-digit
                                    // form.
                                    channelNode.Text = i.ToString("00");
                                    channelNode.NodeFont = new System.Drawing.Font(trvSystem.Font, FontStyle.Regular);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Channel nodes added before the failure stay under the red module
                                // node.
                                module.Error = ex;
                                moduleNode.ForeColor = Color.Red;
                            }
                        }
                        else
                        {
                            moduleNode.ForeColor = Color.Red;
                        }
                    }
                }
                trvSystem.ExpandAll();
                ActivateCheckBox(trvSystem.Nodes);
            }
        }

        public List<SelectedChannel> SelectedChannels
        {
            get
            {
                // A new list is built on each get by walking exactly three levels, so the tags
                // must be a Rack, a Module and a boxed int.
                List<SelectedChannel> selectedChannels = new List<SelectedChannel>();
                SelectedChannel selectedChannel;
                foreach (TreeNode nodeRack in Nodes)
                {
                    foreach (TreeNode nodeModule in nodeRack.Nodes)
                    {
                        foreach (TreeNode nodeChannel in nodeModule.Nodes)
                        {
                            if (nodeChannel.Checked)
                            {
                                selectedChannel = new SelectedChannel();
                                selectedChannel.Rack = (Rack)nodeRack.Tag;
                                // The channel Tag holds the boxed 1-based channel number.
                                selectedChannel.ChannelNumber = (int)nodeChannel.Tag;
                                selectedChannel.Module = (Lansavik.Communication.Module)nodeModule.Tag;
                                selectedChannels.Add(selectedChannel);
                            }
                        }
                    }
                }
                return selectedChannels;
            }
        }

        /// <summary>
        /// Recurses through racks and modules; channel nodes at level 2 are the leaves and get the
        /// None image index.
        /// </summary>
        private void ActivateCheckBox(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Level == (int)NodeLevel.Channel)
                {
                    node.SelectedImageIndex = (int)ImagesIndex.None;
                    node.ImageIndex = (int)ImagesIndex.None;
                }
                else
                {
                    // Rack and module nodes get a state image index of -1.
                    node.StateImageIndex = -1;
                    ActivateCheckBox(node.Nodes);
                }
            }
        }
        /// <summary>
        /// Only direct children are set here, but each assignment raises AfterCheck again for that
        /// child, so checking a rack reaches every channel below it.
        /// </summary>
        private void trvSystem_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Update checked state of all subnodes
            TreeNode subnode = e.Node.FirstNode;
            while (subnode != null)
            {
                subnode.Checked = e.Node.Checked;
                subnode = subnode.NextNode;
            }
        }
        private void trvSystem_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Double-clicks on rack and channel nodes are ignored.
            if (e.Node.Level == (int)NodeLevel.Module)
            {
                if (ModuleNodeMouseDoubleClicked != null)
                {
                    ModuleNodeMouseDoubleClickEventArgs args = new ModuleNodeMouseDoubleClickEventArgs();
                    // The module node's Tag was set to its Module when the tree was built.
                    args.Module = (Lansavik.Communication.Module)e.Node.Tag;
                    ModuleNodeMouseDoubleClicked(this, args);
                }
            }
        }
    }
}
