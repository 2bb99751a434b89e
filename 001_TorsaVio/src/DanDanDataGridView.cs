/*
 * Draws each numeric cell value as a dark blue bar with its text to the right, treating the value
 * as a percentage of 100. The column only installs the bar cell as its template and marks itself
 * read-only. The cell's Paint override does the drawing, and falls back to plain text for values
 * that cannot be converted to decimal.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

//--------------------
// バーグラフ列
public class DataGridViewBarGraphColumn : DataGridViewColumn
{
    public DataGridViewBarGraphColumn()
    {
        // Every cell this column creates is cloned from this template, so its rows get bar cells.
        this.CellTemplate = new DataGridViewBarGraphCell();
        this.ReadOnly = true;
    }
}

//---------------------
// バーグラフセル
public class DataGridViewBarGraphCell : DataGridViewTextBoxCell
{  
    /// <summary>
    /// The base class paints the background and border with empty text; the bar and the value's
    /// text are then drawn by hand so the text sits to the right of the bar.
    /// </summary>
    protected override void Paint(System.Drawing.Graphics graphics,
        System.Drawing.Rectangle clipBounds,
        System.Drawing.Rectangle cellBounds, int rowIndex,
        DataGridViewElementStates cellState, object value,
        object formattedValue, string errorText,
        DataGridViewCellStyle cellStyle,
        DataGridViewAdvancedBorderStyle advancedBorderStyle,
        DataGridViewPaintParts paintParts)
    {
        decimal decValue = 0;
        try
        {
            decValue = Convert.ToDecimal(value);
        }
        catch
        {
            // Values that Convert.ToDecimal rejects, such as non-numeric strings, are painted as
            // plain text with no bar.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            return; //数値型以外は処理を行わない。
        }
        base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, "", errorText, cellStyle, advancedBorderStyle, paintParts);

        if (Convert.IsDBNull(value))
        {
            decValue = 0;
        }
        else
        {
            decValue = Convert.ToDecimal(value);
        }

        ///-------------
        // 最小値を１％
        if (decValue==0) decValue=1;
        ///------------------

        DataGridViewBarGraphColumn col;
        // The cast throws InvalidCastException if this cell is placed in a column of another type.
        col = (DataGridViewBarGraphColumn)this.OwningColumn;
        
        long maxValue = 100;

        System.Drawing.Font fnt = col.InheritedStyle.Font;
        // The bar may use the cell width minus the width of "100" and six pixels. A 120-pixel cell
        // with "100" at 20 pixels leaves 94, so a value of 50 gives a 47-pixel bar, and 0 is drawn
        // as 1.
        SizeF size = graphics.MeasureString(maxValue.ToString(), fnt);

        //バーが表示される領域の幅を計算
        float maxWidth = cellBounds.Width - size.Width - 4 - 2;

        //バーの大きさを計算
        decValue = Convert.ToDecimal(
            Convert.ToDouble(decValue) / maxValue * maxWidth);

        //バーが表示される箇所を計算
        System.Drawing.RectangleF rctBar = new RectangleF( cellBounds.X + 1,
            cellBounds.Y + 4, Convert.ToSingle( decValue), cellBounds.Height - 8);

        //バーを描画
        graphics.FillRectangle(Brushes.DarkBlue, rctBar);

        //値の表示位置を計算
        string strValue = formattedValue.ToString();
        size = graphics.MeasureString(strValue, fnt);
        System.Drawing.PointF ptStrDraw = new PointF(Convert.ToSingle(decValue + 1 + 3), (cellBounds.Height - size.Height) / 2);
        
        //値の色を決める
        System.Drawing.Color foreClr = col.InheritedStyle.ForeColor;
        if ((cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
        {
            // When the row is selected, the column's selection color keeps the text readable on
            // the highlight.
            foreClr = col.InheritedStyle.SelectionForeColor;
        }
   
        //値を描画
        using (System.Drawing.SolidBrush brush = new SolidBrush(foreClr))
        {
            graphics.DrawString(strValue, fnt, brush, cellBounds.X + ptStrDraw.X, cellBounds.Y + ptStrDraw.Y);
        }
        
    }
}
