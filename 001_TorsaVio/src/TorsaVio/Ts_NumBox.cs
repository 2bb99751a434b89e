/*
 * Right-aligned numeric entry box that caps integer and decimal digits and adds group separators.
 * SetNumber or SetKeta set the digit limits and build two format strings, and the focus and
 * text-change overrides act only after that. While the box is focused, each text change runs
 * FormChangeInput, which reshapes the text as it is typed. On focus loss, and on changes made
 * while unfocused, FormChangeGo clamps the value and applies the display format. Both write Text
 * from inside OnTextChanged, so a rewrite that changes the text raises TextChanged again and is
 * processed in turn.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TorsaVio
{
    public class Ts_NumBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// Maximum integer and decimal digits. SetNumber and SetKeta both overwrite them before
        /// StformatFlg reaches 2, so these starting values never reach the formatting.
        /// </summary>
        private int MaxIntKeta = 5;
        private int MaxFloatKeta = 0;
        /// <summary>
        /// StformatFlg is 0 before SetNumber or SetKeta and 2 once the formats exist. Until it is 2,
        /// the focus and text-change handling does nothing. InputModeFlg is 1 while focused and
        /// selects input handling over final formatting.
        /// </summary>
        private int StformatFlg = 0;
        private int InputModeFlg = 0;

        /// <summary>
        /// Display format used when the box is not being edited; its decimals are zeros, so they
        /// are always padded to MaxFloatKeta places.
        /// </summary>
        private string TsStrFormat;
        /// <summary>
        /// Format used while typing: the same grouping, but the decimals are written with '#' so no
        /// zeros are padded.
        /// </summary>
        private string TsStrFormatIn;

        public Ts_NumBox()
        {
            this.TextAlign = HorizontalAlignment.Right;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {

            if(this.ReadOnly == true)
            {
                base.OnKeyDown(e);
                return;
            }
            if (this.Multiline == false)
            {
                // Return and Down move forward through the parent's tab stops and Up moves back,
                // wrapping at the ends without searching nested containers.
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Down)
                {
                    Parent.SelectNextControl(this, true, true, false, true);
                    return;
                }
                else if (e.KeyCode == Keys.Up)
                {
                    Parent.SelectNextControl(this, false, true, false, true);
                    return;
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    // Delete clears the whole value to zero rather than removing one character;
                    // the assignment then goes through OnTextChanged like typed text.
                    Text = "0";
                    return;
                }
                else if (e.KeyCode == Keys.Left)
                {
                    SendKeys.Send("{RIGHT}");
                    return;
                }

            }

            base.OnKeyDown(e);
        }
        protected override void OnGotFocus(EventArgs e)
        {
            if(StformatFlg != 2 || this.ReadOnly == true)
            {
                base.OnGotFocus(e);
                return;
            }

            // From here on, OnTextChanged routes each edit to FormChangeInput instead of the
            // display formatter.
            InputModeFlg = 1;
            this.BackColor = System.Drawing.Color.Honeydew;

            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if(StformatFlg != 2 || this.ReadOnly == true)
            {
                base.OnLostFocus(e);
                return;
            }

            // The flag is cleared before formatting so that the TextChanged raised by
            // FormChangeGo's own assignment also takes the display path.
            InputModeFlg = 0;
            FormChangeGo();
            this.BackColor = System.Drawing.Color.White;
            base.OnLostFocus(e);
        }
        //===============================================
        //　転送
        //===============================================
        private void FormChangeGo()
        {
            // Clamps the current text to the digit limits and writes it back in the display
            // format; any text Decimal.Parse rejects, such as empty text or a lone '-', becomes 0.
            string   bwk;
            string   bwk2;
            string   bwk3;
            string   bwk4;
            int      p;
            int      q;
            int      flg;
            Decimal mo;
           


            try
            {
                bwk = this.Text;
                // Parsing first normalises the value, so the integer part is measured on a plain
                // decimal string without group separators.
                mo = Decimal.Parse(bwk);
                bwk = mo.ToString();
                flg = 0;
                p = bwk.IndexOf(".",0);
                if(p >= 0)
                {
                    bwk = bwk.Substring(0,p);
                }
                q = MaxIntKeta;
                // A leading minus sign does not count as a digit.
                if(bwk[0] == '-') q++;
                if(bwk.Length > q) flg = 1;
                // Too many integer digits saturate to the largest value the limits allow: with
                // limits 5 and 2, "123456.7" becomes 99999.99 and "-123456" becomes -99999.99.
                if(flg == 1)  //整数オーバー
                {
                    if(bwk[0] == '-')
                    {
                        bwk = "-";
                    }
                    else
                    {
                        bwk = "";
                    }
                    for(q = 0;q < MaxIntKeta;q++) bwk += "9";
                    if(MaxFloatKeta > 0)
                    {
                        bwk += ".";
                        for(q = 0;q < MaxFloatKeta;q++) bwk += "9";
                    }
                    mo = Decimal.Parse(bwk);
                }
                else   //浮動小単位オーバー
                {
                    // Within the integer limit, the raw text is reused, so excess decimals are
                    // cut, not rounded: with two decimals, "12.345" becomes 12.34.
                    bwk = this.Text;
                    p = bwk.IndexOf(".",0);

                    if(p >= 0)
                    {
                        bwk2 = bwk.Substring(0,p);
                        bwk3 = bwk.Substring(p+1,bwk.Length- (p+1));

                        if(bwk3.Length > MaxFloatKeta)
                        {

                            bwk4 = bwk3.Substring(0,MaxFloatKeta);
                        }
                        else
                        {
                            bwk4 = bwk3;
                        }
                        bwk = bwk2 + "." + bwk4;
                    }
                    // The raw text may still hold group separators, which Decimal.Parse accepts
                    // with its default style.
                    mo = Decimal.Parse(bwk);
                }
            }
            catch
            {
                mo = 0;
            }
            // With two decimals the format is "#,#0.00", so 12.3 is shown as "12.30"; while
            // unfocused, this assignment re-enters the method on the already formatted text.
            this.Text = mo.ToString(TsStrFormat);
        }
        /// <summary>
        /// Reshapes the text as it is typed: it moves or toggles the minus sign, drops a '.' where
        /// no decimals are allowed, leaves unfinished entries such as "-" alone, and otherwise
        /// regroups the integer part while keeping the typed decimals, cut to MaxFloatKeta.
        /// </summary>
        private void FormChangeInput()
        {
            string       bwk;
            string       bwk2;
            string       bwk3;
            string       bwk4 = "";
            string       bwk5;
            string       bwk6;
            string       bwk7;
            int      p;
            int      q;
            int      mFlag;
            decimal  mo;

            // bwk5 keeps the text exactly as typed for the special cases below, while bwk is the
            // working copy.
            bwk5 = this.Text;

            bwk = bwk5;

            if(bwk == "") bwk = "0";
            if(bwk == "0-") bwk = "-";
            // A '-' after the first character toggles the sign, and the code treats it as the last
            // character: "12-" becomes "-12" and "-12-" becomes "12".
            p = bwk.IndexOf("-",1);
            if(p > 0)
            {
                q = bwk.Length;
                if(bwk[0] == '-')
                {
                    bwk3 = bwk.Substring(1,q-2);

                    bwk = bwk3;
                }
                else
                {
                    bwk3 = bwk.Substring(0,q-1);

                    bwk = "-" + bwk3;
                }
            }
            // Where no decimals are allowed, a '.' past index 0 is taken as the last character and
            // removed, so "12." goes back to "12".
            if(MaxFloatKeta == 0)
            {
                p = bwk.IndexOf(".",0);
                if(p > 0)
                {
                    q = bwk.Length;
                    bwk3 = bwk.Substring(0,q-1);

                    bwk = bwk3;
                }

            }
            if(bwk == "") bwk = "0";
            bwk2 = bwk;
            //---------------------
            mFlag = 0;
            // Short or partial entries are matched on the raw text, and mFlag 1 skips the
            // regrouping below. The goto cases leave Text as typed so entry can continue, for
            // example "-" before any digit, or "0." before the decimals in a decimal box.
            if(MaxFloatKeta == 0)
            {
                if(bwk5 == "-")
                {
                    mFlag = 1;
                    goto L0;
                }
                if(bwk5 == "0.")
                {
                    mFlag = 1;
                    bwk2 = "0";
                }
                if(bwk5 == "-0.")
                {
                    mFlag = 1;
                    bwk2 = "-0";
                }
                if(bwk5 == "0")
                {
                    mFlag = 1;
                    bwk2 = "0";
                }
                if(bwk5 == "0-")
                {
                    mFlag = 1;
                    bwk2 = "-";
                }
                if(bwk5 == ".")
                {
                    mFlag = 1;
                    bwk2 = "0";
                }
                if(bwk5 == "-.")
                {
                    mFlag = 1;
                    bwk2 = "-0";
                }
            }
            else
            {
                if(bwk5 == "-")
                {
                    mFlag = 1;
                    goto L0;
                }
                if(bwk5 == "0.")
                {
                    mFlag = 1;
                    goto L0;
                }
                if(bwk5 == "-0.")
                {
                    mFlag = 1;
                    goto L0;
                }
                if(bwk5 == "0")
                {
                    mFlag = 1;
                    bwk2 = "0";
                }
                if(bwk5 == "0-")
                {
                    mFlag = 1;
                    bwk2 = "-";
                }
                // In a decimal box a lone "." is completed to "0." and "-." to "-0."; in an
                // integer box the same input becomes "0" and "-0".
                if(bwk5 == ".")
                {
                    mFlag = 1;
                    bwk2 = "0.";
                }
                if(bwk5 == "-.")
                {   
                    mFlag = 1;
                    bwk2 = "-0.";
                }
            }
            // Assigning Text raises TextChanged again when the text changes, so a nested call
            // processes the normalised text before this one continues.
            this.Text = bwk2;
            //---------------------

L0:
            if(mFlag == 0)
            {
                try
                {
                    // The text is split at its first '.': bwk3 is the integer part and bwk4 is the
                    // '.' with everything after it. An integer part that is not a number makes
                    // Decimal.Parse throw and is treated as 0.
                    p = bwk2.IndexOf(".",0);
                    if(p >= 0)
                    {
                        q = bwk2.Length;

                        bwk4 = bwk2.Substring(p,q-p);
                        bwk3 = bwk2.Substring(0,p);

                    }
                    else
                    {
                        bwk3 = bwk2;
                    }

                    mo = Decimal.Parse(bwk3);


                    if(p >= 0)
                    {
                        bwk2 = bwk2.Substring(0,p);
                        mo = Decimal.Parse(bwk2);

                        bwk3 = bwk4.Substring(1,bwk4.Length-1);

                        if(bwk3.Length > 0)
                        {
                            // A second '.' and anything after it are dropped, then the decimals
                            // are cut to MaxFloatKeta: with 2, "1234.5678" keeps ".56".
                            p = bwk3.IndexOf(".",0);
                            if(p >= 0)
                            {
                                bwk3 = bwk3.Substring(0,p);
                            }
                        }

                        if(bwk3.Length > MaxFloatKeta)
                        {

                            bwk7 = bwk3.Substring(0,MaxFloatKeta);
                        }
                        else
                        {
                            bwk7 = bwk3;
                        }
                        bwk4 = "." + bwk7;
                    }
                    else     //　整数小数部の桁数を制御
                    {
                        // Without a '.', extra integer digits are cut from the right, with the
                        // minus sign not counted: with 5, "123456" becomes "12345" and "-123456"
                        // becomes "-12345".
                        q = MaxIntKeta;

                        bwk6 = mo.ToString();
                        if(bwk2[0] == '-') q++;
                        if(bwk6.Length > q)
                        {

                            bwk7 = bwk6.Substring(0,q);
                            bwk2 = bwk7;
                        }
                        mo = Decimal.Parse(bwk2);

                    }
                }
                catch
                {
                    mo = 0;
                }
                //----------------------
                if(mo == 0)
                {
                    // Zero is written out by hand so the sign and the typed decimals survive, as
                    // in "-0.5" staying as typed; bwk cannot be empty here because empty text was
                    // replaced by "0" above.
                    if(bwk[0] == '-') bwk2 = "-0" + bwk4;
                    else  bwk2 = "0" + bwk4;
                }
                else
                {
                    // Only the integer part is grouped and the typed decimals are appended: 1234
                    // with ".5" gives "1,234.5".
                    bwk2 = mo.ToString(TsStrFormatIn) + bwk4;
                }
                this.Text = bwk2;
                
            }



        }

        /// <summary>
        /// Every path ends by moving the caret to the end, so typing always adds to the right-hand
        /// end of the value.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            string   bwk;

            if(StformatFlg != 2) 
            {
                base.OnTextChanged(e);
                this.SelectionStart = this.Text.Length;
                return;
            }
            if(InputModeFlg == 1)
            {
                if(this.Text.Length > 0)
                {
                    bwk = this.Text;

                    // While typing, a trailing '/' stands for "00" and a trailing '*' for "000",
                    // so "12*" becomes "12000"; the new text raises TextChanged again, so the
                    // nested call does the formatting and this call just returns.
                    if(bwk[bwk.Length - 1] == '/')
                    {
                        bwk = bwk.Substring(0,bwk.Length - 1);

                        this.Text = bwk + "00";

                        base.OnTextChanged(e);
                        this.SelectionStart = this.Text.Length;
                        return;

                    }
                    if(bwk[bwk.Length - 1] == '*')
                    {
                        bwk = bwk.Substring(0,bwk.Length - 1);

                        this.Text = bwk + "000";
                        

                        base.OnTextChanged(e);
                        this.SelectionStart = this.Text.Length;
                        return;
                    }
                    // Any other non-digit except '-' and '.' is removed as soon as it appears as
                    // the last character.
                    if(bwk[bwk.Length - 1] < '0' || bwk[bwk.Length - 1] > '9')
                    {
                        if(bwk[bwk.Length - 1] != '-' && bwk[bwk.Length - 1] != '.')
                        {

                            this.Text = bwk.Substring(0,bwk.Length- 1);
                            base.OnTextChanged(e);
                            this.SelectionStart = this.Text.Length;
                            return;
                        }
                    }


                }
                FormChangeInput();
                base.OnTextChanged(e);
                this.SelectionStart = this.Text.Length;
                return;
            }
            else
            {
                // Changes made while unfocused, such as those from SetNumber, are clamped and
                // formatted for display straight away.
                FormChangeGo();
            }
            base.OnTextChanged(e);
            this.SelectionStart = this.Text.Length;
        }

        /// <summary>
        /// The first call, unless SetKeta came first, reads the limits from the '#' characters in
        /// Text. Those before the first '.' are integer digits and those after are decimals, with at
        /// least one integer digit kept. With ###,###.##, 1234.5 shows as 1,234.50.
        /// </summary>
        public  void SetNumber(decimal num)
        {
            // The flag stays 1 while the pattern is read and becomes 2 once both formats are
            // built; later calls go straight to assigning the value.
            if(StformatFlg == 0)
            {
                int      p;
                int      q;
                string   bwk;
                int      i;
                StformatFlg = 1;


                bwk = this.Text;
                 p = 0;
                q = 0;
                for (i = 0; i < bwk.Length; i++)
                {
                    if (bwk[i] == '#')
                    {
                        p++;
                    }
                    if (bwk[i] == '.')
                    {
                        i++;
                        break;
                    }


                }
                for (; i < bwk.Length; i++)
                {

                    if (bwk[i] == '#')
                    {

                        q++;
                    }
                }

                // A pattern with no '#' before the '.', or none at all, still allows one integer
                // digit.
                if (p <= 0) p = 1;

                MaxIntKeta = p;
                MaxFloatKeta = q;

                if (MaxFloatKeta > 0)
                {
                    // "#,#0" and "#,##0" both give grouped integers with at least one digit; with
                    // two decimals the pair becomes "#,#0.00" for display and "#,#0.##" for input.
                    TsStrFormat = "#,#0";
                    TsStrFormatIn = "#,#0";
                    TsStrFormat += ".";
                    TsStrFormatIn += ".";
                    for (p = 0; p < MaxFloatKeta; p++)
                    {
                        TsStrFormat += "0";
                        TsStrFormatIn += "#";
                    }
                }
                else
                {
                    TsStrFormat = "#,##0";
                    TsStrFormatIn = "#,##0";
                }
                StformatFlg = 2;
            }
            // The raw value is written here and then formatted by the TextChanged path:
            // FormChangeGo clamps it when the box is unfocused, and FormChangeInput handles it
            // when the box is focused.
            this.Text = num.ToString();
        }

        public  decimal GetNumber()
        {
            // The shown text contains group separators, which Decimal.Parse accepts with its
            // default style; text left mid-entry, such as a lone "-", makes it throw
            // FormatException.
            return Decimal.Parse(this.Text);
        }



        /// <summary>
        /// Sets the limits directly and reformats the value. SetNumber then keeps these limits and
        /// reads no pattern from Text.
        /// </summary>
        public void SetKeta(int ii, int ff)
        {
            // Repeating the same limits returns early and leaves the current text untouched.
            if (StformatFlg == 2 && MaxIntKeta == ii && MaxFloatKeta == ff) return;

            MaxIntKeta = ii;
            MaxFloatKeta = ff;
            StformatFlg = 2;

            if (MaxFloatKeta > 0)
            {
                TsStrFormat = "#,#0";
                TsStrFormatIn = "#,#0";
                TsStrFormat += ".";
                TsStrFormatIn += ".";
                for (int p = 0; p < MaxFloatKeta; p++)
                {
                    TsStrFormat += "0";
                    TsStrFormatIn += "#";
                }
            }
            else
            {
                TsStrFormat = "#,##0";
                TsStrFormatIn = "#,##0";
            }
 
            // The existing text is clamped and reformatted at once under the new limits.
            FormChangeGo();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Ts_NumBox
            // 
            this.ResumeLayout(false);

        }

        protected override void OnEnter(EventArgs e)
        {
            if (ReadOnly == true)
            {
                base.OnEnter(e);
                return;
            }
            base.OnEnter(e);
            // Entering the box by keyboard or mouse selects the whole value, so the next keystroke
            // replaces it.
            SelectAll();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (ReadOnly == true)
            {
                base.OnMouseDown(e);
                return;
            }
            base.OnMouseDown(e);
            SelectAll();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (ReadOnly==true)
            {
                base.OnMouseUp(e);
                return;
            }
            base.OnMouseUp(e);
            // Selecting again on mouse release keeps the whole value selected after the click.
            SelectAll();
        }



    }
}
