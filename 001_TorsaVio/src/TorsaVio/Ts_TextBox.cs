/*
 * Extends the plain text box with the same focus behaviour as the masked box: unless it is
 * read-only, it turns light green while focused and selects all of its text on entry or mouse
 * press when it is single-line. On leaving, it drops one leading CRLF, returns the caret to the
 * start and turns white. Read-only boxes pass each event to the base class untouched.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace TorsaVio
{
    public class Ts_TextBox : System.Windows.Forms.TextBox
    {
        string buf;

        protected override void OnGotFocus(EventArgs e)
        {
            if(this.ReadOnly == true)
            {
                base.OnGotFocus(e);
                return;
            }

            this.BackColor = System.Drawing.Color.Honeydew;

            // Multiline boxes are not selected on focus; the caret goes to the start instead and
            // the view scrolls to the top line.
            if (this.Multiline == true)
            {
                this.SelectionStart = 0;
                this.ScrollToCaret();

            }

            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if(this.ReadOnly == true)
            {
                base.OnLostFocus(e);
                return;
            }

            if(this.Text == null) return;    
            if(this.Text.Length > 1 )
            {
                // Only a CRLF at index 0 is removed: "\r\nAB" becomes "AB", while text with a line
                // break elsewhere keeps it.
                if(this.Text.IndexOf("\r\n",0) == 0)
                {
                    buf = this.Text;
                    this.Text = buf.Substring(2, (buf.Length -2));
                }
            }
            this.SelectionStart = 0;
            this.ScrollToCaret();

            this.BackColor = Color.White;

            base.OnLostFocus(e);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Ts_TextBox
            // 
            this.ResumeLayout(false);

        }

        protected override void OnEnter(EventArgs e)
        {
            if(this.ReadOnly == true)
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
            if(this.ReadOnly == true)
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
