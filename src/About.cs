/*
 * A fixed-size About dialog with one centred label; its OK button is also the AcceptButton, so
 * pressing Enter closes it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RegEdit
{
	/// <summary>
	/// Help &gt; About: names the program and its version, closed by OK.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label_title;
		private System.Windows.Forms.Button button_ok;

		public About()
		{
			InitializeComponent();
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label_title = new System.Windows.Forms.Label();
			this.button_ok = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label_title
			// 
			this.label_title.Location = new System.Drawing.Point(8, 16);
			this.label_title.Name = "label_title";
			this.label_title.Size = new System.Drawing.Size(224, 40);
			this.label_title.Text = "Registry Editor\nVersion 1.2.2";
			this.label_title.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// button_ok
			// 
			this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_ok.Location = new System.Drawing.Point(84, 68);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new System.Drawing.Size(72, 24);
			this.button_ok.TabIndex = 0;
			this.button_ok.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.button_ok;
			this.ClientSize = new System.Drawing.Size(240, 100);
			this.Controls.Add(this.label_title);
			this.Controls.Add(this.button_ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
