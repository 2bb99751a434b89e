/*
 * Browser window: an address box at the top drives a web browser control that fills the rest, and
 * the menu bar offers close-all, an auto-pilot site list and two registry-backed settings.
 * Window-level actions go to the shared Form2Obj, which this class never assigns itself. When the
 * page asks for a new window, Form2Obj supplies a fresh Form1 and that window's browser is handed
 * back to the control. The site list is read from sites.txt beside the executable while the window
 * is built.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace TsBrowser
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem menuCloseAll;
		private System.Windows.Forms.ToolStripMenuItem menuAutoPilot;
		private System.Windows.Forms.ToolStripMenuItem menuSetting;
		private System.Windows.Forms.ToolStripMenuItem menuJava;
		private System.Windows.Forms.ToolStripMenuItem menuSession;
		private TorsaVio.Ts_TextBox textBox1;
		private AxSHDocVw.AxWebBrowser axWebBrowser1;

		public Form2 Form2Obj;
		public int AutoPilotUseFlg;
		public int AutoPilotUseSite;
		/// <summary>
		/// 1-based site number; SiteNameChange subtracts 1 to index SiteNames, so it must be at
		/// least 1 before that call.
		/// </summary>
		public int NowSiteNo;
		// サイト名 (sites.txt の行番号がサイト番号)
		private string[] SiteNames;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード

		private void InitializeComponent()
		{
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.menuCloseAll = new System.Windows.Forms.ToolStripMenuItem();
			this.menuAutoPilot = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSetting = new System.Windows.Forms.ToolStripMenuItem();
			this.menuJava = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSession = new System.Windows.Forms.ToolStripMenuItem();
			this.textBox1 = new TorsaVio.Ts_TextBox();
			this.axWebBrowser1 = new AxSHDocVw.AxWebBrowser();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.menuCloseAll,
			this.menuAutoPilot,
			this.menuSetting});
			this.menuStrip1.Name = "menuStrip1";
			// 
			// menuCloseAll
			// 
			this.menuCloseAll.Name = "menuCloseAll";
			this.menuCloseAll.Text = "すべて閉じる";
			this.menuCloseAll.Click += new System.EventHandler(this.menuCloseAll_Click);
			// 
			// menuAutoPilot
			// 
			this.menuAutoPilot.Name = "menuAutoPilot";
			this.menuAutoPilot.Text = "オートパイロット";
			// 
			// menuSetting
			// 
			this.menuSetting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.menuJava,
			this.menuSession});
			this.menuSetting.Name = "menuSetting";
			this.menuSetting.Text = "設定";
			this.menuSetting.DropDownOpening += new System.EventHandler(this.menuSetting_DropDownOpening);
			// 
			// menuJava
			// 
			this.menuJava.Name = "menuJava";
			this.menuJava.Text = "スクリプトを許可する (インターネット ゾーン)";
			this.menuJava.Click += new System.EventHandler(this.menuJava_Click);
			// 
			// menuSession
			// 
			this.menuSession.Name = "menuSession";
			this.menuSession.Text = "ウィンドウ間でセッションを共有する";
			this.menuSession.Click += new System.EventHandler(this.menuSession_Click);
			// 
			// textBox1
			// 
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.textBox1.Name = "textBox1";
			this.textBox1.TabIndex = 0;
			this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
			// 
			// axWebBrowser1
			// 
			this.axWebBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axWebBrowser1.Name = "axWebBrowser1";
			this.axWebBrowser1.TabIndex = 1;
			this.axWebBrowser1.NewWindow2 += new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(this.axWebBrowser1_NewWindow2);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 600);
			this.Controls.Add(this.axWebBrowser1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "Form1";
			this.Text = "TsBrowser";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
			this.menuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public Form1()
		{
			InitializeComponent();

			// オートパイロットのメニューはサイト一覧から作る
			SiteNames = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sites.txt"));
			// ReadAllLines throws if sites.txt is absent; each line becomes one auto-pilot menu
			// item.
			for (int i = 0; i < SiteNames.Length; i++)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(SiteNames[i]);
				// Tag holds the 1-based site number: the first line of sites.txt gets 1, the
				// second gets 2, matching NowSiteNo.
				item.Tag = i + 1;
				item.Click += new System.EventHandler(this.menuSite_Click);
				menuAutoPilot.DropDownItems.Add(item);
			}
		}

		public void SiteNameChange()
		{
			this.Text = "TsBrowser - " + SiteNames[NowSiteNo - 1];
		}

		private void textBox1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				axWebBrowser1.Navigate(textBox1.Text);
				// Keeps the Return key from reaching the text box after the navigation.
				e.SuppressKeyPress = true;
			}
		}

		private void axWebBrowser1_NewWindow2(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e)
		{
			Form1 f1 = (Form1)Form2Obj.Form1_New();
			// Returning the new window's browser through ppDisp makes the requested page open in
			// that window.
			e.ppDisp = f1.axWebBrowser1.Application;
		}

		private void Form1_FormClosed(object sender, FormClosedEventArgs e)
		{
			Form2Obj.Form_Count();
		}

		private void menuCloseAll_Click(object sender, System.EventArgs e)
		{
			Form2Obj.CloseAll();
		}

		private void menuSite_Click(object sender, System.EventArgs e)
		{
			Form2Obj.AutoPilotUseSet((int)((ToolStripMenuItem)sender).Tag);
		}

		private void menuSetting_DropDownOpening(object sender, System.EventArgs e)
		{
			// The script check is on when the stored value is 0, the session check when it is 1;
			// the click handlers rely on these checks reflecting the registry.
			menuJava.Checked = RegData.JavaRegGet() == 0;
			menuSession.Checked = RegData.SessionRegGet() == 1;
		}

		private void menuJava_Click(object sender, System.EventArgs e)
		{
			// Checked is not toggled by the click, so it still holds the state read on opening:
			// checked (0) writes 3, unchecked writes 0, flipping the setting.
			RegData.JavaRegSet(menuJava.Checked ? 3 : 0);
		}

		private void menuSession_Click(object sender, System.EventArgs e)
		{
			// Flips the same way: checked (1) writes 0, unchecked writes 1.
			RegData.SessionRegSet(menuSession.Checked ? 0 : 1);
		}
	}
}
