using System;
using System.Windows.Forms;

namespace Lansavik.Applications.Evolution
{
    /// <summary>
    /// The Evolution main window.
    /// </summary>
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            aboutBox.ApplicationPath = Application.ExecutablePath;
            aboutBox.Show();
        }
    }
}
