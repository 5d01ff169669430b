using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RegEdit
{
	/// <summary>
	/// Dialog for a MultiString value: a name and the strings, one a line.
	/// </summary>
	public class MZForm : System.Windows.Forms.Form
	{
		public string valueName = "";
		private string[] valueData = new string[0];

		private System.Windows.Forms.Label label_name;
		private System.Windows.Forms.TextBox textBox_name;
		private System.Windows.Forms.Label label_data;
		private System.Windows.Forms.TextBox textBox_data;
		private System.Windows.Forms.Button button_ok;
		private System.Windows.Forms.Button button_cancel;

		public MZForm()
		{
			InitializeComponent();
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label_name = new System.Windows.Forms.Label();
			this.textBox_name = new System.Windows.Forms.TextBox();
			this.label_data = new System.Windows.Forms.Label();
			this.textBox_data = new System.Windows.Forms.TextBox();
			this.button_ok = new System.Windows.Forms.Button();
			this.button_cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label_name
			// 
			this.label_name.Location = new System.Drawing.Point(8, 8);
			this.label_name.Name = "label_name";
			this.label_name.Size = new System.Drawing.Size(224, 16);
			this.label_name.Text = "Value name:";
			// 
			// textBox_name
			// 
			this.textBox_name.Location = new System.Drawing.Point(8, 26);
			this.textBox_name.Name = "textBox_name";
			this.textBox_name.Size = new System.Drawing.Size(224, 21);
			this.textBox_name.TabIndex = 0;
			// 
			// label_data
			// 
			this.label_data.Location = new System.Drawing.Point(8, 54);
			this.label_data.Name = "label_data";
			this.label_data.Size = new System.Drawing.Size(224, 16);
			this.label_data.Text = "Value data (one string a line):";
			// 
			// textBox_data
			// 
			this.textBox_data.AcceptsReturn = true;
			this.textBox_data.Location = new System.Drawing.Point(8, 72);
			this.textBox_data.Multiline = true;
			this.textBox_data.Name = "textBox_data";
			this.textBox_data.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox_data.Size = new System.Drawing.Size(224, 96);
			this.textBox_data.TabIndex = 1;
			// 
			// button_ok
			// 
			this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_ok.Location = new System.Drawing.Point(72, 176);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new System.Drawing.Size(72, 24);
			this.button_ok.TabIndex = 2;
			this.button_ok.Text = "OK";
			// 
			// button_cancel
			// 
			this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_cancel.Location = new System.Drawing.Point(160, 176);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.Size = new System.Drawing.Size(72, 24);
			this.button_cancel.TabIndex = 3;
			this.button_cancel.Text = "Cancel";
			// 
			// MZForm
			// 
			this.AcceptButton = this.button_ok;
			this.CancelButton = this.button_cancel;
			this.ClientSize = new System.Drawing.Size(240, 208);
			this.Controls.Add(this.label_name);
			this.Controls.Add(this.textBox_name);
			this.Controls.Add(this.label_data);
			this.Controls.Add(this.textBox_data);
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.button_cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MZForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// On OK the name box goes to valueName and each line to one string; on Cancel both keep
		/// what was shown.
		/// </summary>
		private bool show_dialog(string title)
		{
			this.Text = title;
			this.textBox_name.Text = valueName;
			this.textBox_data.Lines = valueData;
			if (this.ShowDialog() != DialogResult.OK)
			{
				return false;
			}
			valueName = this.textBox_name.Text;
			valueData = this.textBox_data.Lines;
			return true;
		}
		public bool add_value_multistring_dialog()
		{
			return show_dialog("Add MultiString");
		}
		public bool edit_dialog(string[] data)
		{
			valueData = data;
			this.textBox_name.ReadOnly = true;
			return show_dialog("Edit MultiString");
		}
		public string[] GetvalueData()
		{
			return valueData;
		}
	}
}
