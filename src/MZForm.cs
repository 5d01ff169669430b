using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RegEdit
{
	/// <summary>
	/// Dialog for a MultiString value: a name and the strings, one a line.
	/// </summary>
	public class MZForm : EditForm
	{
		private string[] lines = new string[0];

		public MZForm()
		{
			InitializeComponent();
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// textBox_data
			// 
			this.textBox_data.AcceptsReturn = true;
			this.textBox_data.Multiline = true;
			this.textBox_data.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox_data.Size = new System.Drawing.Size(224, 96);
			// 
			// button_ok
			// 
			this.button_ok.Location = new System.Drawing.Point(72, 176);
			// 
			// button_cancel
			// 
			this.button_cancel.Location = new System.Drawing.Point(160, 176);
			// 
			// MZForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 208);
			this.Name = "MZForm";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Shows the strings one a line; on OK each line becomes one string, on Cancel the strings
		/// stay as they were shown.
		/// </summary>
		private bool show_lines(string title)
		{
			valueData = String.Join(Environment.NewLine, lines);
			if (!show_dialog(title, "Value name:", "Value data (one string a line):"))
			{
				return false;
			}
			lines = this.textBox_data.Lines;
			return true;
		}
		public bool add_value_multistring_dialog()
		{
			return show_lines("Add MultiString");
		}
		public bool edit_dialog(string[] data)
		{
			lines = data;
			this.textBox_name.ReadOnly = true;
			return show_lines("Edit MultiString");
		}
		public string[] GetvalueData()
		{
			return lines;
		}
	}
}
