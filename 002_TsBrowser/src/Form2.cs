/*
 * Hidden host form that opens Form1 windows and coordinates them. On load it hides itself and
 * opens the first Form1, tagged 0; Form1_New opens more, tagged 1, each holding a reference back
 * to this host.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TsBrowser
{
	public class Form2 : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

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
			this.SuspendLayout();
			// 
			// Form2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(115, 0);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form2";
			this.ShowInTaskbar = false;
			this.Text = "楽てくブラウザーProsess";
			this.Load += new System.EventHandler(this.Form2_Load);
			this.ResumeLayout(false);

		}
		#endregion



		public Form2()
		{
			InitializeComponent();
		}

		private void Form2_Load(object sender, System.EventArgs e)
		{
			this.Visible = false;
			ShowInTaskbar = false;
			Form1 f1 = new Form1();
			f1.Tag = 0;
			f1.Form2Obj = this;
			f1.Visible = true;
		}

		public object Form1_New()
		{
			Form1 f1 = new Form1();
			f1.Tag = 1;
			f1.Form2Obj = this;
			f1.Visible = true;
			return f1;
		}

		public void Form_Count()
		{
			// Application.OpenForms includes this hidden form, so a count of one means no other
			// form is open and the host closes.
			if (Application.OpenForms.Count <= 1)
			{
				Close ();
			}
		}

		public void CloseAll()
		{
			Close ();
		}

		public void AutoPilotUseSet(int site)
		{
			Form1 F;
			foreach (Form f in Application.OpenForms) {
				if (f is Form1) {
					F = (Form1)f;
					F.AutoPilotUseFlg = 1;
					F.AutoPilotUseSite = site;
					// Only windows whose current site differs get SiteNameChange called.
					if (F.NowSiteNo != site) {
						F.NowSiteNo = site;
						F.SiteNameChange ();
					}
				}
			}
		}
	}
}
