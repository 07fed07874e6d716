namespace Lansavik.Controls.Error
{
    partial class frmError
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmError));
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnShowDetails = new System.Windows.Forms.Button();
            this.txtError = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.trvError = new System.Windows.Forms.TreeView();
            this.lblShowDetails = new System.Windows.Forms.Label();
            this.lblHideDetails = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.AccessibleDescription = null;
            this.btnSave.AccessibleName = null;
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.BackgroundImage = null;
            this.btnSave.Font = null;
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleDescription = null;
            this.btnClose.AccessibleName = null;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.BackgroundImage = null;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Font = null;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnShowDetails
            // 
            this.btnShowDetails.AccessibleDescription = null;
            this.btnShowDetails.AccessibleName = null;
            resources.ApplyResources(this.btnShowDetails, "btnShowDetails");
            this.btnShowDetails.BackgroundImage = null;
            this.btnShowDetails.Font = null;
            this.btnShowDetails.Name = "btnShowDetails";
            this.btnShowDetails.UseVisualStyleBackColor = true;
            this.btnShowDetails.Click += new System.EventHandler(this.btnShowDetails_Click);
            // 
            // txtError
            // 
            this.txtError.AccessibleDescription = null;
            this.txtError.AccessibleName = null;
            resources.ApplyResources(this.txtError, "txtError");
            this.txtError.BackgroundImage = null;
            this.txtError.Font = null;
            this.txtError.Name = "txtError";
            this.txtError.ReadOnly = true;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // trvError
            // 
            this.trvError.AccessibleDescription = null;
            this.trvError.AccessibleName = null;
            resources.ApplyResources(this.trvError, "trvError");
            this.trvError.BackgroundImage = null;
            this.trvError.Font = null;
            this.trvError.Name = "trvError";
            // 
            // lblShowDetails
            // 
            this.lblShowDetails.AccessibleDescription = null;
            this.lblShowDetails.AccessibleName = null;
            resources.ApplyResources(this.lblShowDetails, "lblShowDetails");
            this.lblShowDetails.Font = null;
            this.lblShowDetails.Name = "lblShowDetails";
            // 
            // lblHideDetails
            // 
            this.lblHideDetails.AccessibleDescription = null;
            this.lblHideDetails.AccessibleName = null;
            resources.ApplyResources(this.lblHideDetails, "lblHideDetails");
            this.lblHideDetails.Font = null;
            this.lblHideDetails.Name = "lblHideDetails";
            // 
            // frmError
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.lblHideDetails);
            this.Controls.Add(this.lblShowDetails);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnShowDetails);
            this.Controls.Add(this.txtError);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.trvError);
            this.Font = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmError";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmError_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnShowDetails;
        private System.Windows.Forms.TextBox txtError;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TreeView trvError;
        private System.Windows.Forms.Label lblShowDetails;
        private System.Windows.Forms.Label lblHideDetails;
    }
}
