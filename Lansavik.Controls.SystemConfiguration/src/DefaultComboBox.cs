/*
 * A combo box that shows a hint message in separate hint colors while it holds no user text. Focus
 * drives the switch: gaining focus while the hint is shown restores the normal colors and empties
 * the text, and losing focus while empty brings back the hint and its colors. The normal colors
 * are kept in fields so they are not lost while the base color properties hold the hint colors.
 * ResetText returns the box to hint state, and IsNewText reports whether the hint is still
 * showing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace Lansavik.Controls.SystemConfiguration
{
    class DefaultComboBox : System.Windows.Forms.ComboBox
    {
        #region Private Fields

        /// <summary>
        /// Hint text. It is told apart from user input only by string comparison with Text, so
        /// typed text equal to the hint counts as the hint.
        /// </summary>
        private string message;
        private Color messageForeColor;
        private Color messageBackColor;

        private Color foreColor;
        private Color backColor;

        private System.ComponentModel.IContainer components;

        #endregion


        #region Construtors and Destructors
        public DefaultComboBox(): base()
        {
            //
            // InitializeComponent call
            //
            this.InitializeComponent();

            //
            //  Initial message display
            //
            this.messageForeColor = Color.Gray;
            this.messageBackColor = Color.White;
            // The normal colors, captured here and on each later assignment, are the ones restored
            // when the hint is cleared on focus.
            this.foreColor = this.ForeColor;
            this.backColor = this.BackColor;
            this.message = DefaultMessage;
            this.Text = DefaultMessage;
        }

        #endregion


        #region Public Properties
        public string Message
        {
            get { return this.message; }
            set
            {
                // Replaces Text only while the hint is showing, so user text survives a change of
                // hint. For example, with Text "Enter value", setting Message to "Name" also shows
                // "Name".
                if ( this.Text == this.message  )
                {
                    this.Text = value;
                }
                this.message = value;
            }
        }
        public Color MessageForeColor
        {
            get { return this.messageForeColor; }
            set { this.messageForeColor = value; }

        }
        public Color MessageBackColor
        {
            get { return this.messageBackColor; }
            set { this.messageBackColor = value; }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor;  }
            // Also records the value as the normal color, so the next OnGotFocus restores it
            // instead of the hint color.
            set { base.ForeColor = value; this.foreColor = value; }
        }
        public override Color BackColor
        {
            get { return base.BackColor;  }
            set { base.BackColor = value; this.backColor = value; }
        }

        #endregion

        public override void ResetText()
        {
            // Writes the base properties directly so the overrides do not record the hint colors
            // as the normal colors.
            base.ForeColor = this.messageForeColor;
            base.BackColor = this.messageBackColor;
            this.Text = this.message;
        }

        public bool IsNewText
        {
            get { return this.Text == this.message; }
        }


        #region Misc

        protected override void OnGotFocus(EventArgs e)
        {
            if (this.Text == this.message)
            {
                base.ForeColor = this.foreColor;
                base.BackColor = this.backColor;
                this.Text = string.Empty;
            }
            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Only a truly empty box gets the hint back; whitespace-only text stays as it is.
            if (this.Text == string.Empty)
            {
                base.ForeColor = this.messageForeColor;
                base.BackColor = this.messageBackColor;
                this.Text = this.message;
            }
            base.OnLostFocus(e);
        }
        protected override void Dispose( bool disposing )
  		{
  			if( disposing )
  			{
  				if(components != null)
  				{
  					components.Dispose();
  				}
  			}
  			base.Dispose( disposing );
  		}
  		
  		#region Universal Constants and Variables



        /// <summary>
        /// Hint shared by every instance at construction until Message is set.
        /// </summary>
        public static readonly String DefaultMessage = "Enter value";

        #endregion
        #region Component Designer generated code
  		/// <summary>
  		/// Required method for Designer support - do not modify
  		/// the contents of this method with the code editor.
  		/// </summary>
  		private void InitializeComponent()
  		{
  			this.components = new System.ComponentModel.Container();
  		}
  		#endregion
        #endregion
    }
}
