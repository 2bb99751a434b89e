/*
 * Shows a decimal in a Label, limited to a set number of integer and decimal digits. The limits
 * come from SetKeta, or from the '#' pattern in Text on the first SetNumber call. Either path
 * builds the display format and turns on reformatting. From then on, each Text change runs
 * FormChangeGo, which caps or trims the value and writes it back formatted. GetNumber parses Text
 * back into a decimal.
 */
using System;
using System.Windows.Forms;

// 自作関数

namespace TorsaVio
{
// Ts_LabelNum ( 数値入力コントロール LABEL版 )

public class Ts_LabelNum :Label
{
  int MaxIntKeta = 5;   					// 整数桁数
  int MaxFloatKeta;     					// 少数桁数
  /// <summary>
  /// 0 means no limits yet, 1 means SetNumber is reading the pattern, and 2 means reformatting is
  /// active.
  /// </summary>
  int StformatFlg;						// 第1回目呼出 : 0(Always)
  string TsStrFormat;					// 表示形式

  /// <summary>数値入力コントロールのコンストラクタ </summary>
  public Ts_LabelNum()
  {

  }

  private void FormChangeGo()
  {
  //   0.00 -> 0         桁数オーバー
  //   0    -> 0.00      至らずの分
  string StrWok,StrInt,StrFloat,StrFloat2;
  decimal NumWok;
  int dotop,itop,flg;

  try 
  {
  	StrWok = Text;
  	NumWok = decimal.Parse(StrWok);
  	StrWok = NumWok.ToString();
  	flg = 0;

  	dotop = StrWok.IndexOf(".",0);	// .の前のみを取り出す
  	if( dotop >=0 )
  	{
  		StrWok = StrWok.Substring(0,dotop);
  	}

  	// A leading minus sign takes one extra character. With 5 digits, "-123456" has length 7, which
  	// is over 6, so it is capped to -99999 (or -99999.99 with 2 decimals).
  	itop =  MaxIntKeta;
  	if( StrWok[0] == '-' )
  	{
  		itop++;
  	}

  	if( StrWok.Length > itop )
  	{
  		flg = 1;
  	}

  	if( flg == 1 )
  	{	// 強制変更 ( MAX値に抑える )
  		if( StrWok[0] == '-' )
  		{
  			StrWok = "-";
  		}
  		else
  		{
  			StrWok = "";
  		}
  		itop = 0;
  		while( itop < MaxIntKeta )
  		{
  			StrWok += "9";
  			itop++;
  		}
  		if( MaxFloatKeta > 0 )
  		{
  			StrWok += ".";
  			itop = 0;
  			while( itop <  MaxFloatKeta )
  			{
  				StrWok += "9";
  				itop++;
  			}
  		}
  		NumWok = decimal.Parse(StrWok);
  	}
  	else
  	{	// floatの桁数カット
  		// Uses the raw Text rather than the parsed value, so extra decimals are cut, not rounded.
  		// For example, "1.239" with 2 decimals becomes 1.23.
  		StrWok = Text;
  		dotop = StrWok.IndexOf(".",0);
  		if( dotop >= 0 )
  		{	// floatは、カット  
  			StrInt = StrWok.Substring(0,dotop);
  			StrFloat =  StrWok.Substring(dotop+1,(StrWok.Length)-(dotop+1));
  		
  			if( StrFloat.Length > MaxFloatKeta )
  			{
  				StrFloat2  = StrFloat.Substring( 0,MaxFloatKeta );
  			}
  			else
  			{
  				StrFloat2 = StrFloat;
  			}

  			StrWok = StrInt + "." + StrFloat2;
  		}
  		NumWok = decimal.Parse(StrWok);
  	}
  }

  catch
  {
  	// Text that cannot be parsed is shown as zero.
  	NumWok =  0;
  }

  Text = NumWok.ToString(TsStrFormat);
  }

  // Change event
  protected override void OnTextChanged(EventArgs e)
  {
  // Reformatting starts only after SetNumber or SetKeta has set the limits; before that, Text is
  // shown as set.
  if( StformatFlg == 2 )
  {
  	FormChangeGo();
  }
  base.OnTextChanged(e);
  }

  public void SetNumber(decimal num)
  {
  // 初回呼出時 : Textの#から MaxIntKeta , MaxFloatKeta が決まる

  if( StformatFlg == 0 )
  {
  	StformatFlg = 1;
  	int i,tKeta,fKeta;
  	string strWok2;
  	strWok2 = Text;
  	
  	fKeta = 0;
  	tKeta = 0;
  	
  	// Counts '#' before the first '.' as integer digits and those after it as decimals. For
  	// example, "##,###.##" gives 5 and 2.
  	for(i=0;i<strWok2.Length;i++)
  	{
  		 if( strWok2[i] == '#' )
  		 {
  		 	tKeta++;
  		 }
  		 if( strWok2[i] == '.' )
  		 {
  		 	i++;
  		 	break;
  		 }
  	}
  	for( ;i<strWok2.Length;i++ )
  	{
  		 if( strWok2[i] == '#' )
  		 {
  			fKeta++;
  		 }
  	}
  		
  	// At least one integer digit is kept.
  	if( tKeta <= 0 )
  	{
  		tKeta = 1;
  	}
  	MaxIntKeta   = tKeta;
  	MaxFloatKeta = fKeta;
  	
  	if( MaxFloatKeta > 0 )
  	{
  		TsStrFormat = "#,#0";	// ###は無いものとする
  		TsStrFormat = TsStrFormat + ".";
  		for( i=0; i<MaxFloatKeta;i++ )
  		{
  			TsStrFormat = TsStrFormat + "0"; 
  		}
  	}
  	else
  	{
  		TsStrFormat = "#,##0";	// #は##以下にしない
  	}
  
  	StformatFlg = 2;
  }

  Text = num.ToString();
  
  }	// SetNumber end

  public decimal GetNumber()
  {
  // 酷いやり方だけど、他の手段が考えられない
  return decimal.Parse(this.Text);
  }

  public void SetKeta(int ii,int ff)
  {
  // Nothing happens when these limits are already active.
  if(StformatFlg == 2 && MaxIntKeta == ii && MaxFloatKeta == ff )
  {
  	return;
  }
  
  MaxIntKeta   = ii;
  MaxFloatKeta = ff;
  StformatFlg  = 2;
  
  if( MaxFloatKeta > 0 )
  {
  	TsStrFormat = "#,#0";	// ###は無いものとする
  	TsStrFormat = TsStrFormat + ".";
  	for( int i=0; i<MaxFloatKeta;i++ )
  	{
  		TsStrFormat = TsStrFormat + "0"; 
  	}
  }
  else
  {
  	TsStrFormat = "#,##0";	// ###は無いものとする
  }
  
  // Reformats the current Text under the new limits.
  FormChangeGo();
  }

  #region Designer

  private void InitializeComponent() 
  {
            this.SuspendLayout();
            this.ResumeLayout(false);
  }
  #endregion 

}

}
