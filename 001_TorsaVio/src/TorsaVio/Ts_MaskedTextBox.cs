/*
 * Extends the masked text box so that, unless it is read-only, it shows a light background while
 * focused and selects all of its text on focus, on entry and on a mouse press when it is
 * single-line. On leaving, it removes one leading CRLF, returns the caret to the start and turns
 * white again. Read-only boxes pass every one of these events straight to the base class.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace TorsaVio
{
    public class Ts_MaskedTextBox : System.Windows.Forms.MaskedTextBox 
    {
        /// <summary>
        /// Scratch copy of the text, used only while the leading line break is trimmed in
        /// OnLostFocus.
        /// </summary>
        string buf;

        protected override void OnGotFocus(EventArgs e)
        {
            if (ReadOnly)
            {
                base.OnGotFocus(e);
                return;
            }

            this.BackColor = System.Drawing.Color.Honeydew;
            base.OnGotFocus(e);
            if (this.Multiline == false)
            {
                this.SelectAll();
            }


        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (ReadOnly)
            {
                base.OnLostFocus(e);
                return;
            }

            if(this.Text == null) return;    
            if(this.Text.Length > 1 )
            {
                // Only a line break at index 0 is cut, so "\r\nAB" becomes "AB" and a lone "\r\n"
                // becomes empty; the length check keeps Substring in range.
                if(this.Text.IndexOf("\r\n",0) == 0)
                {
                    buf = this.Text;
                    this.Text = buf.Substring(2, (buf.Length -2));
                }
            }
            this.SelectionStart = 0;
            ScrollToCaret();

            this.BackColor = Color.White;

            base.OnLostFocus(e);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Ts_MaskedTextBox
            // 
            this.ResumeLayout(false);

        }

        protected override void OnEnter(EventArgs e)
        {
            if (ReadOnly)
            {
                base.OnEnter(e);
                return;
            }
            base.OnEnter(e);
            if (this.Multiline == false)
            {
                this.SelectAll();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (ReadOnly)
            {
                base.OnMouseDown(e);
                return;
            }
            base.OnMouseDown(e);
            if (this.Multiline == false)
            {
                this.SelectAll();
            }
        }

    }
}
