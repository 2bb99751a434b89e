/*
 * xUnit checks for the TorsaVio controls and the Techno helpers. Number boxes and labels get a
 * pattern through Text and then a value, and the expected strings pin down formatting, cutting and
 * overflow. Keyboard and mouse tests show the controls on a form through Ui, drive them with
 * xdotool and compare text and back colour after each step. The bar-graph test renders a grid to a
 * bitmap and measures bars by counting pixels.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using TorsaVio;
using Xunit;

public class NumBoxTests
{
    /// <summary>
    /// Assigns the format pattern first and the value second, the order the limits depend on.
    /// </summary>
    static Ts_NumBox Box(string pattern, decimal value)
    {
        Ts_NumBox box = new Ts_NumBox();
        box.Text = pattern;
        box.SetNumber(value);
        return box;
    }

    [Fact]
    public void Limits_come_from_the_pattern_and_SetKeta_caps_at_nines()
    {
        Ts_NumBox box = Box("###,###.##", 1234.5m);
        Assert.Equal("1,234.50", box.Text);
        Assert.Equal(1234.5m, box.GetNumber());

        // With limits of 3 and 1, 1234.5 no longer fits and the expected text is 999.9, the
        // largest value with three digits before the point and one after.
        box.SetKeta(3, 1);
        Assert.Equal("999.9", box.Text);

        // Limits set before the first SetNumber stand.
        box = new Ts_NumBox();
        box.SetKeta(3, 1);
        box.SetNumber(12.34m);
        // The 3,1 limits apply even though no pattern was ever set.
        Assert.Equal("12.3", box.Text);
    }

    [Fact]
    public void Typing_reshapes_the_value_and_leaving_gives_the_final_format()
    {
        TextBox before = new TextBox();
        Ts_NumBox box = Box("###,###.##", 0);
        TextBox after = new TextBox();
        using (Ui.Show(before, box, after))
        {
            box.Focus();
            Ui.Pump();
            // Honeydew marks the focused box; White is expected once it has been left.
            Assert.Equal(Color.Honeydew, box.BackColor);

            // '/' gives 00, '*' 000, a trailing '-' toggles the sign, other characters are dropped,
            // and digits past the limits are cut.
            var steps = new (string keys, string shown)[]
            {
                ("type 12/", "1,200"),
                ("type -", "-1,200"),
                ("type a", "-1,200"),
                ("type *", "-120,000"),
                ("type .567", "-120,000.56"),
                ("type -", "120,000.56"),
                ("key BackSpace", "120,000.5"),
            };
            // Trace: 12 then '/' gives 1200; '*' appends 000, giving seven integer digits against
            // the six of ###,###, so the last is cut and -120,000 remains; .567 keeps only .56 for
            // the two places after the point.
            foreach (var step in steps)
            {
                Ui.Xdo(step.keys);
                Assert.Equal(step.shown, box.Text);
            }

            // Return moves focus on, and the final format pads to two decimals: 120,000.5 becomes
            // 120,000.50.
            Ui.Xdo("key Return");
            Assert.True(after.Focused);
            Assert.Equal("120,000.50", box.Text);
            Assert.Equal(Color.White, box.BackColor);
        }
    }

    [Fact]
    public void Keys_move_focus_and_Delete_clears()
    {
        TextBox before = new TextBox();
        Ts_NumBox box = Box("###", 12);
        using (Ui.Show(before, box))
        {
            box.Focus();
            Ui.Pump();
            // Delete resets the value to 0, not to an empty text.
            Ui.Xdo("key Delete");
            Assert.Equal("0", box.Text);

            Ui.Xdo("type -");
            Assert.Equal("-", box.Text);
            // A lone minus sign is not a number, so GetNumber is expected to throw while the text
            // stays like that.
            Assert.Throws<FormatException>(() => box.GetNumber());

            // Up moves focus back to the previous control, and leaving turns the lone minus into
            // 0.
            Ui.Xdo("key Up");
            Assert.True(before.Focused);
            Assert.Equal("0", box.Text);
        }
    }
}

public class LabelNumTests
{
    [Fact]
    public void SetNumber_formats_cuts_decimals_and_overflows_to_nines()
    {
        Ts_LabelNum label = new Ts_LabelNum();
        label.Text = "###,###.##";
        label.SetNumber(1234.5m);
        Assert.Equal("1,234.50", label.Text);
        Assert.Equal(1234.5m, label.GetNumber());

        // The third decimal is cut, not rounded: 1.239 gives 1.23, not 1.24.
        label.SetNumber(1.239m);
        Assert.Equal("1.23", label.Text);

        // -1234567 has seven integer digits against six in the pattern, so the label shows the
        // largest fitting magnitude with the sign kept.
        label.SetNumber(-1234567m);
        Assert.Equal("-999,999.99", label.Text);

        // SetKeta reapplies to the shown value: -999,999.99 fitted to 3 and 1 becomes -999.9.
        label.SetKeta(3, 1);
        Assert.Equal("-999.9", label.Text);

        label = new Ts_LabelNum();
        label.SetKeta(3, 1);
        label.SetNumber(12.34m);
        Assert.Equal("12.3", label.Text);
    }
}

public class TextBoxTests
{
    [Fact]
    public void Focus_colours_and_leaving_tidies_the_text()
    {
        Ts_TextBox text = new Ts_TextBox();
        text.Multiline = true;
        Ts_MaskedTextBox masked = new Ts_MaskedTextBox();
        Ts_CodeBox code = new Ts_CodeBox();
        Button other = new Button();
        using (Ui.Show(text, masked, code, other))
        {
            // Ts_CodeBox also drops half- and full-width spaces and the '-' at both ends.
            var cases = new (TextBoxBase box, string set, string left)[]
            {
                (text, "\r\n\r\nab", "\r\nab"),
                (masked, "\r\n\r\nab", "\r\nab"),
                (code, "-A 1　2-", "A12"),
            };
            // Each box gets focus, takes its text, then loses focus to the button; for the text
            // and masked boxes the expected result has one leading \r\n fewer.
            foreach (var c in cases)
            {
                c.box.Focus();
                Ui.Pump();
                Assert.Equal(Color.Honeydew, c.box.BackColor);
                c.box.Text = c.set;
                other.Focus();
                Ui.Pump();
                Assert.Equal(Color.White, c.box.BackColor);
                Assert.Equal(c.left, c.box.Text);
            }
        }
    }

    [Fact]
    public void A_click_raises_Enter_and_MouseDown_and_selects_the_whole_text()
    {
        Button other = new Button();
        Ts_TextBox text = new Ts_TextBox();
        Ts_MaskedTextBox masked = new Ts_MaskedTextBox();
        Ts_NumBox num = new Ts_NumBox();
        num.Text = "###";
        num.SetNumber(123);
        using (Ui.Show(other, text, masked, num))
        {
            foreach (TextBoxBase box in new TextBoxBase[] { text, masked, num })
            {
                string events = "";
                box.Enter += (s, e) => events += "Enter ";
                box.MouseDown += (s, e) => events += "MouseDown ";
                // The number box keeps its value 123; the other two get abc, so each has text for
                // the whole-selection check.
                if (box != num) box.Text = "abc";
                // Moves the pointer to 5,5 inside the box's window, found through its Handle,
                // before clicking.
                Ui.Xdo("mousemove --window " + box.Handle + " 5 5");
                Ui.Xdo("click 1");
                // Enter has to come before MouseDown, each exactly once.
                Assert.Equal("Enter MouseDown ", events);
                // A selection as long as the text means the click selected everything.
                Assert.Equal(box.Text.Length, box.SelectionLength);
            }
        }
    }
}

public class BarGraphTests
{
    [Fact]
    public void Numbers_paint_a_bar_that_follows_the_value_and_text_paints_none()
    {
        DataGridView grid = new DataGridView();
        grid.AllowUserToAddRows = false;
        grid.RowHeadersVisible = false;
        DataGridViewBarGraphColumn bar = new DataGridViewBarGraphColumn();
        bar.DefaultCellStyle.Font = grid.Font;
        bar.Width = 200;
        grid.Columns.Add(bar);
        // Two numeric rows, 25 and 100, and one text row.
        grid.Rows.Add(new object[] { 25 });
        grid.Rows.Add(new object[] { 100 });
        grid.Rows.Add("abc");
        grid.Size = new Size(220, 120);
        using (Ui.Show(grid))
        using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
        {
            grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, grid.Size));
            // Counts DarkBlue pixels along the middle line of a cell to measure its bar.
            Func<int, int> barLength = row =>
            {
                Rectangle cell = grid.GetCellDisplayRectangle(0, row, false);
                int y = cell.Y + cell.Height / 2;
                return Enumerable.Range(cell.X, cell.Width)
                    .Count(x => bitmap.GetPixel(x, y).ToArgb() == Color.DarkBlue.ToArgb());
            };
            int quarter = barLength(0);
            int full = barLength(1);
            Assert.True(quarter > 0);
            // The bar for 100 should be four times the bar for 25, allowing two pixels either way.
            Assert.InRange(full, quarter * 4 - 2, quarter * 4 + 2);
            // A text value paints no bar.
            Assert.Equal(0, barLength(2));
        }
    }
}

public class TechnoTests
{
    [Fact]
    public void FormatNum_pads_to_len()
    {
        // Pads with leading zeros to len characters, the dot counting as one: 1.5 at 6 gives
        // 0001.5; a len of 0 or below the input length leaves the input unchanged.
        Assert.Equal("00012", Techno.FormatNum("12", 5));
        Assert.Equal("0001.5", Techno.FormatNum("1.5", 6));
        Assert.Equal("12", Techno.FormatNum("12", 0));
        Assert.Equal("12345", Techno.FormatNum("12345", 3));
    }

    [Fact]
    public void DateScut_and_CommaCut()
    {
        // Slashes are expected to go from 2024/01/05 but 2024/1/5 to come back as is.
        Assert.Equal("20240105", Techno.DateScut("2024/01/05"));
        Assert.Equal("2024/1/5", Techno.DateScut("2024/1/5"));
        // Commas, tabs, CR and LF each become one space.
        Assert.Equal("a b c  ", Techno.CommaCut("a,b\tc\r\n"));
    }

    [Fact]
    public void TsPasswordYomi_spells_out_look_alike_characters()
    {
        // Each character becomes an entry followed by " :"; O, 0, 1 and l are spelled out, while A
        // stays as it is.
        Assert.Equal(" ｵｰ : ｾﾞﾛ : ｲﾁ : ｴﾙ : A :", Techno.TsPasswordYomi("O01lA"));
    }

    [Fact]
    public void TsPasswordEnc_ignores_spaces_colons_and_case()
    {
        // Spaces, colons and case are ignored, so ab:cd ef and ABCDEF encode alike, and the result
        // has exactly the requested length.
        string enc = Techno.TsPasswordEnc("ab:cd ef", 10);
        Assert.Equal(enc, Techno.TsPasswordEnc("ABCDEF", 10));
        Assert.Equal(10, enc.Length);
        Assert.DoesNotContain("=", Techno.TsPasswordEnc("A", 40));
        // The 4-character code is the tail of the 10-character one.
        Assert.EndsWith(Techno.TsPasswordEnc("ABCDEF", 4), enc);
    }

    [Fact]
    public void EncryptString_round_trips_with_short_and_long_keys()
    {
        foreach (string key in new[] { "key", "a key longer than eight bytes" })
        {
            string enc = Techno.EncryptString("テスト 123", key);
            Assert.NotEqual("テスト 123", enc);
            Assert.Equal("テスト 123", Techno.DecryptString(enc, key));
        }
    }

    [Fact]
    public void TsMacAddressGet_past_the_last_gives_the_last()
    {
        // Physical addresses in adapter order, with missing or empty ones dropped.
        string[] macs = NetworkInterface.GetAllNetworkInterfaces()
            .Select(n => n.GetPhysicalAddress())
            .Where(a => a != null && a.ToString() != "")
            .Select(a => a.ToString()).ToArray();
        Assert.Equal(macs.FirstOrDefault() ?? "", Techno.TsMacAddressGet(0));
        // An index past the end gives the last address; with no adapters both calls expect an
        // empty string.
        Assert.Equal(macs.LastOrDefault() ?? "", Techno.TsMacAddressGet(macs.Length + 5));
    }
}
