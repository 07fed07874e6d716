/*
 * Shows an exception in a dialog: its message goes in a read-only text box, and a tree lists it
 * with its inner exceptions and the entries of any ListException. The constructors load the
 * designer resources, optionally forcing English, and cache the show and hide captions. On Load
 * the tree is filled and the collapsed and expanded sizes are measured. RefreshDetails then
 * switches between a fixed collapsed size and a resizable expanded size, and Save writes the
 * exception to a file with BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lansavik.Hardware;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Lansavik.Controls.Error
{
    public partial class frmError : Form
    {
        /// <summary>
        /// False means the collapsed view; each click on btnShowDetails flips it.
        /// </summary>
        private bool pDetailsShowed;
        private Exception pException;
        /// <summary>
        /// pMinSize is the fixed collapsed size, pMaxSize is the designer size used as the minimum
        /// when expanded, and pMemoSize keeps the last expanded size so collapsing and expanding
        /// again restores it.
        /// </summary>
        private System.Drawing.Size pMinSize, pMaxSize, pMemoSize;

        /// <summary>
        /// Captions for btnShowDetails, taken from the two labels so they follow the chosen
        /// resource culture.
        /// </summary>
        private string pShowDetails, pHideDetails;



        public frmError(Exception exception)
        {
            this.InitializeComponent();

            // InitializeComponent already applied resources in the current UI culture; this
            // constructor always reapplies them in English.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmError));

            // Save buttons
            resources.ApplyResources(this.btnSave, "btnSave", new System.Globalization.CultureInfo("en"));

            // Close button
            resources.ApplyResources(this.btnClose, "btnClose", new System.Globalization.CultureInfo("en"));

            // Show / hide buttons
            resources.ApplyResources(this.btnShowDetails, "btnShowDetails", new System.Globalization.CultureInfo("en"));

            // Text
            resources.ApplyResources(this.txtError, "txtError", new System.Globalization.CultureInfo("en"));

            // Label
            resources.ApplyResources(this.label1, "label1", new System.Globalization.CultureInfo("en"));

            // TreeView
            resources.ApplyResources(this.trvError, "trvError", new System.Globalization.CultureInfo("en"));

            // Labels
            resources.ApplyResources(this.lblShowDetails, "lblShowDetails", new System.Globalization.CultureInfo("en"));
            resources.ApplyResources(this.lblHideDetails, "lblHideDetails", new System.Globalization.CultureInfo("en"));

            // Main
            resources.ApplyResources(this, "$this", new System.Globalization.CultureInfo("en"));

            // Read only after the resources are reapplied, so the captions match the final
            // culture.
            this.pShowDetails = this.lblShowDetails.Text;
            this.pHideDetails = this.lblHideDetails.Text;


            this.pDetailsShowed = false;
            this.pException = exception;
        }

        /// <summary>
        /// With useCulture true, the current UI culture resources from InitializeComponent are
        /// kept; with false, English is forced as in the other constructor.
        /// </summary>
        public frmError(Exception exception, bool useCulture)
        {
            this.InitializeComponent();

            if (!useCulture)
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmError));
                
                // Save buttons
                resources.ApplyResources(this.btnSave, "btnSave", new System.Globalization.CultureInfo("en"));

                // Close button
                resources.ApplyResources(this.btnClose, "btnClose", new System.Globalization.CultureInfo("en"));

                // Show / hide buttons
                resources.ApplyResources(this.btnShowDetails, "btnShowDetails", new System.Globalization.CultureInfo("en"));

                // Text
                resources.ApplyResources(this.txtError, "txtError", new System.Globalization.CultureInfo("en"));

                // Label
                resources.ApplyResources(this.label1, "label1", new System.Globalization.CultureInfo("en"));

                // TreeView
                resources.ApplyResources(this.trvError, "trvError", new System.Globalization.CultureInfo("en"));

                // Labels
                resources.ApplyResources(this.lblShowDetails, "lblShowDetails", new System.Globalization.CultureInfo("en"));
                resources.ApplyResources(this.lblHideDetails, "lblHideDetails", new System.Globalization.CultureInfo("en"));

                // Main
                resources.ApplyResources(this, "$this", new System.Globalization.CultureInfo("en"));
            }

            this.pShowDetails = this.lblShowDetails.Text;
            this.pHideDetails = this.lblHideDetails.Text;


            this.pDetailsShowed = false;
            this.pException = exception;
        }


        /// <summary>
        /// Runs after the constructor and reads pException.Message, so a null exception throws
        /// here. Sizes are measured here because the form's laid-out size is known by now.
        /// RefreshDetails then runs with details hidden, so pMemoSize is overwritten with the
        /// designer size before the form shrinks.
        /// </summary>
        private void frmError_Load(object sender, EventArgs e)
        {
            // text error
            this.txtError.Text = this.pException.Message;

            // Treeview error detail
            this.AddError(this.pException, this.trvError.Nodes);
            // The collapsed client height reaches the top of btnShowDetails plus btnClose's height
            // plus 10 pixels; with Y = 80 and height 23 that gives 113.
            this.trvError.ExpandAll();

            // Mimumum size of form
            this.pMinSize = this.SizeFromClientSize(new System.Drawing.Size(this.ClientSize.Width, this.btnShowDetails.Location.Y + this.btnClose.Size.Height + 10));

            // Size when details are show
            this.pMemoSize = this.pMinSize;

            // maximum form size
            this.pMaxSize = this.Size;

            // Size of the form
            this.RefreshDetails();
        }

        /// <summary>
        /// Adds a node for the error and recurses into it: ListException entries first, then the
        /// inner exception, all as children of that node.
        /// </summary>
        private void AddError(Exception error, TreeNodeCollection nodes)
        {
            int i = nodes.Add(new TreeNode(error.Message));
            // An exact type test, so a subclass of ListException gets no child nodes for its list.
            if (error.GetType() == typeof(ListException))
            {
                ListException MainError = (ListException) error;
                foreach (Exception errorSecundary in MainError.List)
                {
                    this.AddError(errorSecundary, nodes[i].Nodes);
                }
            }

            if (error.InnerException != null)
            {
                this.AddError(error.InnerException, nodes[i].Nodes);
            }
        }

        private void btnShowDetails_Click(object sender, EventArgs e)
        {
            this.pDetailsShowed = !this.pDetailsShowed;
            this.RefreshDetails();
        }

        private void RefreshDetails()
        {
            if (this.pDetailsShowed)
            {
                // Show details
                this.MinimumSize = this.pMaxSize;
                // A size of 0 by 0 removes the maximum limit, so the expanded form can grow
                // freely.
                this.MaximumSize = new System.Drawing.Size(0, 0);

                // Restores the last expanded size, which is never smaller than the designer size
                // set as the minimum.
                this.Size = this.pMemoSize;
                this.btnShowDetails.Text = this.pHideDetails;
                this.btnSave.Visible = true;

                // Refresh form
                this.Refresh();
            }
            else
            {
                // Hide details
                this.pMemoSize = this.Size;
                // pMemoSize was saved just before this. Setting the minimum and maximum to
                // pMinSize locks the collapsed form at that size.
                this.Size = this.pMinSize;
                this.MinimumSize = this.pMinSize;
                this.MaximumSize = this.pMinSize;
                this.btnShowDetails.Text = this.pShowDetails;
                this.btnSave.Visible = false;

                // Refresh form
                this.Refresh();
            }
        }

        /// <summary>
        /// btnClose is also the CancelButton with DialogResult Cancel, so Escape closes the form
        /// too.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "Exception data (*.dat)|*.dat|All files (*.*)|*.*";
            save.FilterIndex = 0;
            // The default name holds the UTC date and seven digits of the seconds fraction, with
            // no hour or minute.
            save.FileName = "Error result - " + DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd fffffff") + ".dat";
            save.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            save.DefaultExt = "dat";
            save.CheckPathExists = true;
            save.CheckFileExists = false;

            if (save.ShowDialog(this) == DialogResult.OK)
            {
                // FileMode.Create overwrites an existing file of the same name.
                using (FileStream stream = new FileStream(save.FileName, FileMode.Create))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    // Writes the whole object graph, including inner exceptions; any
                    // non-serializable object in it makes Serialize throw.
                    formatter.Serialize(stream, this.pException);
                }
            }
             
        }

    }
}
