using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RegEdit
{
	/// <summary>
	/// Dialog for a Binary value: a name and the bytes as two-digit hex numbers.
	/// </summary>
	public class HexEditForm : EditForm
	{
		private byte[] bytes = new byte[0];

		public HexEditForm()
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
			// HexEditForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 208);
			this.Name = "HexEditForm";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Shows each byte as a two-digit hex number. On OK the hex numbers, split at spaces,
		/// commas and line ends, become the bytes; on Cancel the bytes stay as they were shown.
		/// </summary>
		private bool show_bytes(string title)
		{
			string[] hex_strs = new string[bytes.Length];
			for (int i = 0; i < bytes.Length; i++)
			{
				hex_strs[i] = bytes[i].ToString("X2");
			}
			valueData = String.Join(" ", hex_strs);
			if (!show_dialog(title, "Value name:", "Value data (hex, as 01 AB):"))
			{
				return false;
			}
			bytes = HexNs.HexC.HexStrArrayToBytesArray(valueData.Split(
				new char[] {' ', ',', '\r', '\n'}, StringSplitOptions.RemoveEmptyEntries));
			return true;
		}
		public bool add_value_binary_dialog()
		{
			return show_bytes("Add Binary");
		}
		public bool edit_dialog(byte[] data)
		{
			bytes = data;
			this.textBox_name.ReadOnly = true;
			return show_bytes("Edit Binary");
		}
		public byte[] GetvalueData()
		{
			return bytes;
		}
	}
}
