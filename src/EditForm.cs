/*
 * Reusable modal dialog with a name box and a data box. Each public method relabels the dialog and
 * calls show_dialog, which preloads the boxes from valueName and valueData and copies the edited
 * text back only on OK. Callers set those fields before the call and read them after a true
 * result. The derived dialogs reuse the same controls with a larger, multiline data box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RegEdit
{
	/// <summary>
	/// One dialog for adding a key, adding a String or DWord value and editing a value's data.
	/// The caller presets valueName and valueData and reads them back after OK. MZForm and
	/// HexEditForm build on it.
	/// </summary>
	public class EditForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// These fields carry text both ways; after Cancel they keep whatever the caller preset.
		/// </summary>
		public string valueName = "";
		public string valueData = "";

		/// <summary>
		/// Protected so the derived dialogs can restyle the data box and move the buttons.
		/// </summary>
		protected System.Windows.Forms.Label label_name;
		protected System.Windows.Forms.TextBox textBox_name;
		protected System.Windows.Forms.Label label_data;
		protected System.Windows.Forms.TextBox textBox_data;
		protected System.Windows.Forms.Button button_ok;
		protected System.Windows.Forms.Button button_cancel;

		public EditForm()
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
			this.label_data.Text = "Value data:";
			// 
			// textBox_data
			// 
			this.textBox_data.Location = new System.Drawing.Point(8, 72);
			this.textBox_data.Name = "textBox_data";
			this.textBox_data.Size = new System.Drawing.Size(224, 21);
			this.textBox_data.TabIndex = 1;
			// 
			// button_ok
			// 
			this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_ok.Location = new System.Drawing.Point(72, 104);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new System.Drawing.Size(72, 24);
			this.button_ok.TabIndex = 2;
			this.button_ok.Text = "OK";
			// 
			// button_cancel
			// 
			this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_cancel.Location = new System.Drawing.Point(160, 104);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.Size = new System.Drawing.Size(72, 24);
			this.button_cancel.TabIndex = 3;
			this.button_cancel.Text = "Cancel";
			// 
			// EditForm
			// 
			this.AcceptButton = this.button_ok;
			this.CancelButton = this.button_cancel;
			this.ClientSize = new System.Drawing.Size(240, 136);
			this.Controls.Add(this.label_name);
			this.Controls.Add(this.textBox_name);
			this.Controls.Add(this.label_data);
			this.Controls.Add(this.textBox_data);
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.button_cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Shows the dialog with the given title and labels; on OK the boxes' text goes to
		/// valueName and valueData.
		/// </summary>
		protected bool show_dialog(string title, string name_label, string data_label)
		{
			this.Text = title;
			this.label_name.Text = name_label;
			this.label_data.Text = data_label;
			this.textBox_name.Text = valueName;
			this.textBox_data.Text = valueData;
			// Any close other than OK, including the window's close box, returns false and leaves
			// both fields untouched.
			if (this.ShowDialog() != DialogResult.OK)
			{
				return false;
			}
			valueName = this.textBox_name.Text;
			valueData = this.textBox_data.Text;
			return true;
		}
		/// <summary>
		/// The new key's name comes back in valueData.
		/// </summary>
		public bool add_key_dialog()
		{
			this.label_name.Visible = false;
			this.textBox_name.Visible = false;
			return show_dialog("Add Key", "", "Key name:");
		}
		public bool add_value_string_dialog()
		{
			return show_dialog("Add String", "Value name:", "Value data:");
		}
		public bool add_value_dword_dialog()
		{
			return show_dialog("Add DWord", "Value name:", "Value data (decimal):");
		}
		public bool edit_dialog()
		{
			// The name box stays read-only on this instance afterwards, so only the data can
			// change.
			this.textBox_name.ReadOnly = true;
			return show_dialog("Edit Value", "Value name:", "Value data:");
		}
	}
}
