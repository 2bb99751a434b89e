/*
 * Builds a demo window that stacks one caption and one TorsaVio control per row, then places a
 * grid with a bar-graph column under them. Each AddRow call puts its pair at the shared top offset
 * and moves that offset down, so the grid, added last, starts where the rows end.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorsaVio;

namespace TorsaVioExample
{
    // TorsaVio の各コントロールを並べたフォーム
    public class ExampleForm : Form
    {
        /// <summary>
        /// Vertical position of the next row; AddRow advances it and the grid reads its final
        /// value.
        /// </summary>
        int top = 10;

        public ExampleForm()
        {
            this.Text = "TorsaVio";
            this.ClientSize = new Size(420, 430);

            AddRow("Ts_TextBox", new Ts_TextBox());
            Ts_TextBox memo = new Ts_TextBox();
            memo.Multiline = true;
            memo.Height = 60;
            AddRow("Ts_TextBox (複数行)", memo);
            AddRow("Ts_CodeBox", new Ts_CodeBox());

            Ts_MaskedTextBox date = new Ts_MaskedTextBox();
            date.Mask = "0000/00/00";
            AddRow("Ts_MaskedTextBox", date);

            Ts_NumBox num = new Ts_NumBox();
            num.Text = "###,###.##";
            AddRow("Ts_NumBox", num);
            // The pattern goes into Text before the value, the same order the tests use; with
            // ###,###.## the tests expect 1234.5m to appear as 1,234.50.
            num.SetNumber(1234.5m);

            Ts_LabelNum label = new Ts_LabelNum();
            label.Text = "###,###.##";
            label.TextAlign = ContentAlignment.MiddleRight;
            AddRow("Ts_LabelNum", label);
            label.SetNumber(98765.432m);

            DataGridView grid = new DataGridView();
            grid.AllowUserToAddRows = false;
            grid.Columns.Add("Name", "項目");
            DataGridViewBarGraphColumn bar = new DataGridViewBarGraphColumn();
            bar.HeaderText = "割合 (%)";
            bar.Width = 200;
            // 値の文字はこの列のスタイルで描かれる
            bar.DefaultCellStyle.Font = grid.Font;
            bar.DefaultCellStyle.ForeColor = Color.Black;
            bar.DefaultCellStyle.SelectionForeColor = Color.White;
            grid.Columns.Add(bar);
            grid.Rows.Add("A", 10);
            grid.Rows.Add("B", 45);
            grid.Rows.Add("C", 80);
            grid.Rows.Add("D", 100);
            grid.SetBounds(10, top, 400, 150);
            this.Controls.Add(grid);
        }

        void AddRow(string caption, Control control)
        {
            Label label = new Label();
            label.Text = caption;
            label.SetBounds(10, top, 160, 20);
            // The control keeps its own height, and the row advance below uses that height, so the
            // 60-pixel multiline box moves top by 70 while a one-line box moves it by its height
            // plus 10.
            control.SetBounds(180, top, 220, control.Height);
            this.Controls.Add(label);
            this.Controls.Add(control);
            top += control.Height + 10;
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new ExampleForm());
        }
    }
}
