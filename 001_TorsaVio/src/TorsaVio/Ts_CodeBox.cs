/*
 * Code-entry text box that, when editable, turns honeydew while focused. On leaving it removes
 * full-width and half-width spaces, trims hyphens at both ends, drops one leading CRLF and turns
 * white again. Read-only boxes skip all of this.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TorsaVio
{
    public class Ts_CodeBox : Ts_TextBox
    {
        private string buf;
        protected override void OnGotFocus(EventArgs e)
        {
            if (this.ReadOnly) 
            {
                base.OnGotFocus(e);
                return;
            }
            this.BackColor = Color.Honeydew;
            
            // A multiline box is scrolled back to its first line so entry starts at the top.
            if (this.Multiline) 
            {
                this.SelectionStart = 0;
                this.ScrollToCaret();
            }

            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            if (this.ReadOnly)
            {
                base.OnLostFocus(e);
                return;
            }

            // 余計な文字 全角・半角スペースと前後の'-'を除去
            if (this.Text == null) return;
            string work = this.Text;
            work = work.Replace("　", "");
            work = work.Replace(" ", "");
            // "-12 34-" becomes "1234"; hyphens inside the text are kept.
            this.Text = work.Trim(new Char[] { '-' });
            // Only the first leading CRLF is cut; any further line breaks stay.
            if (this.Text.Length > 1 && this.Text.IndexOf("\r\n", 0) == 0)
            {
                buf = this.Text;
                this.Text = buf.Substring(2, buf.Length - 2);
            }

            this.SelectionStart = 0;
            this.ScrollToCaret();
            
            this.BackColor = Color.White;

            base.OnLostFocus(e);
        }
    }
}
