namespace Lansavik.Controls.ChannelConfiguration
{
    partial class ChannelConfiguration
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ImageList imageTreeViewList;
        private System.Windows.Forms.TreeView trvSystem;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelConfiguration));
            this.imageTreeViewList = new System.Windows.Forms.ImageList(this.components);
            this.trvSystem = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // imageTreeViewList
            // 
            this.imageTreeViewList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageTreeViewList.ImageStream")));
            this.imageTreeViewList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageTreeViewList.Images.SetKeyName(0, "rack.gif");
            this.imageTreeViewList.Images.SetKeyName(1, "module.gif");
            // 
            // trvSystem
            // 
            this.trvSystem.CheckBoxes = true;
            this.trvSystem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trvSystem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trvSystem.ImageIndex = 0;
            this.trvSystem.ImageList = this.imageTreeViewList;
            this.trvSystem.Location = new System.Drawing.Point(0, 0);
            this.trvSystem.Name = "trvSystem";
            this.trvSystem.SelectedImageIndex = 0;
            this.trvSystem.Size = new System.Drawing.Size(250, 175);
            this.trvSystem.TabIndex = 1;
            this.trvSystem.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.trvSystem_NodeMouseDoubleClick);
            this.trvSystem.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.trvSystem_AfterCheck);
            // 
            // ChannelConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.trvSystem);
            this.Name = "ChannelConfiguration";
            this.Size = new System.Drawing.Size(250, 175);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
