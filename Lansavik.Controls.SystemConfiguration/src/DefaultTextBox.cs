/*
 * A text box that shows a placeholder message in its message colours while it is empty and
 * unfocused. Taking focus clears the placeholder and restores the normal colours, and losing focus
 * with empty text puts the placeholder back. The placeholder is detected only by comparing Text
 * with the message, so typed text equal to the message is treated as the placeholder.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Lansavik.Controls.SystemConfiguration
{
    class DefaultTextBox : System.Windows.Forms.TextBox
    {
        #region Private Fields

        private string message;
        private Color messageForeColor;
        private Color messageBackColor;

        private Color foreColor;
        private Color backColor;

        #endregion


        #region Construtors and Destructors
        public DefaultTextBox(): base()
        {
            //
            //  Initial message display
            //
            this.messageForeColor = Color.Gray;
            this.messageBackColor = Color.White;
            // These colours are captured before any message colours are applied, and OnGotFocus
            // restores them when the user starts typing.
            this.foreColor = this.ForeColor;
            this.backColor = this.BackColor;
            this.message = DefaultComboBox.DefaultMessage;
            this.Text = DefaultComboBox.DefaultMessage;
        }

        #endregion


        #region Public Properties
        public string Message
        {
            get { return this.message; }
            set
            {
                // The shown text is swapped only while the old message is displayed, so text the
                // user has typed is kept.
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

        #endregion

        /// <summary>
        /// Puts the box back in its placeholder state, with the message colours and the message
        /// text.
        /// </summary>
        public override void ResetText()
        {
            base.ForeColor = this.messageForeColor;
            base.BackColor = this.messageBackColor;
            this.Text = this.message;
        }

        /// <summary>
        /// True while the placeholder is shown; typed text equal to the message also counts as new.
        /// </summary>
        public bool IsNewText
        {
            get { return this.Text == this.message; }
        }


        #region Misc

        protected override void OnGotFocus(EventArgs e)
        {
            // Only a shown placeholder is cleared, so focusing a box that holds user text leaves
            // that text alone.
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
            // Only an empty box gets the placeholder back; text of spaces is not empty and stays.
            if (this.Text == string.Empty)
            {
                base.ForeColor = this.messageForeColor;
                base.BackColor = this.messageBackColor;
                this.Text = this.message;
            }
            base.OnLostFocus(e);
        }
        #endregion
    }
}
