/*
 * Shows the registry as a tree of keys beside a list of the selected key's values, and lets the
 * user add, edit and delete keys and values and move them to and from .reg text files. The tree is
 * built in full from the four root keys at start-up. Selecting a node rebuilds the value list by
 * turning the node's path back into a root key plus a subkey path (get_rootkey and
 * get_subkey_name), and the edit and delete handlers use the same pair to reopen that key for
 * writing. Edits write straight to the registry and then call ShowDetails to reload the list,
 * while an import rebuilds the whole tree. Export walks keys recursively, writing a bracketed
 * header per key followed by its values, and import reads the same line forms back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using OpenNETCF.Win32;
using System.IO;
using System.Text.RegularExpressions;

namespace RegEdit
{
	/// <summary>
	/// Main window. Its fields hold the designer-created controls and the four top tree nodes that
	/// get_rootkey compares against.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sizes the scratch key-path array in menuItem_Import_Click; the first header line
		/// replaces that array with the result of Split.
		/// </summary>
		const Int32 REG_LEVEL_DEEP = 32; 

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.MenuItem menuItem_File;
		private System.Windows.Forms.MenuItem menuItem_Exit;
		private System.Windows.Forms.MenuItem menuItem_Help;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem ListViewContextMenuItem_Add;
		private System.Windows.Forms.MenuItem ListViewContextMenuItem_Key;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem ListViewContextMenuItem_String;
		private System.Windows.Forms.MenuItem ListViewContextMenuItem_Dword;
		private System.Windows.Forms.MenuItem ListViewContextMenuItem_MultiString;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem ListViewContextMenuItem_Delete;
		private System.Windows.Forms.ContextMenu contextMenu_treeview;
		private System.Windows.Forms.MenuItem TreeViewContextMenuItem_DeleteKey;
		private System.Windows.Forms.MenuItem menuItem_Import;
		private System.Windows.Forms.MenuItem TreeViewContextMenuItem_exportSubkeyTree;
		private System.Windows.Forms.MenuItem menuItem_Export;
		private System.Windows.Forms.MenuItem ListViewContextMenuItem_Binary;

		/// <summary>
		/// The top nodes are kept as fields so get_rootkey can tell the roots apart by node
		/// reference rather than by text.
		/// </summary>
		private System.Windows.Forms.TreeNode HKEY_CLASSES_ROOT;
		private System.Windows.Forms.TreeNode HKEY_CURRENT_USER;
		private System.Windows.Forms.TreeNode HKEY_LOCAL_MACHINE;
		private System.Windows.Forms.TreeNode HKEY_USERS;
		
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Designer components are released only on explicit disposal; the base form then releases
		/// its own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem_File = new System.Windows.Forms.MenuItem();
			this.menuItem_Import = new System.Windows.Forms.MenuItem();
			this.menuItem_Export = new System.Windows.Forms.MenuItem();
			this.menuItem_Exit = new System.Windows.Forms.MenuItem();
			this.menuItem_Help = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.contextMenu_treeview = new System.Windows.Forms.ContextMenu();
			this.TreeViewContextMenuItem_exportSubkeyTree = new System.Windows.Forms.MenuItem();
			this.TreeViewContextMenuItem_DeleteKey = new System.Windows.Forms.MenuItem();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.listView1 = new System.Windows.Forms.ListView();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.ListViewContextMenuItem_Add = new System.Windows.Forms.MenuItem();
			this.ListViewContextMenuItem_Key = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.ListViewContextMenuItem_String = new System.Windows.Forms.MenuItem();
			this.ListViewContextMenuItem_Dword = new System.Windows.Forms.MenuItem();
			this.ListViewContextMenuItem_MultiString = new System.Windows.Forms.MenuItem();
			this.ListViewContextMenuItem_Binary = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.ListViewContextMenuItem_Delete = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem_File);
			this.mainMenu1.MenuItems.Add(this.menuItem_Help);
			// 
			// menuItem_File
			// 
			this.menuItem_File.MenuItems.Add(this.menuItem_Import);
			this.menuItem_File.MenuItems.Add(this.menuItem_Export);
			this.menuItem_File.MenuItems.Add(this.menuItem_Exit);
			this.menuItem_File.Text = "File";
			this.menuItem_File.Click += new System.EventHandler(this.menuItem_File_Click);
			// 
			// menuItem_Import
			// 
			this.menuItem_Import.Text = "Import";
			this.menuItem_Import.Click += new System.EventHandler(this.menuItem_Import_Click);
			// 
			// menuItem_Export
			// 
			this.menuItem_Export.Text = "Export All";
			this.menuItem_Export.Click += new System.EventHandler(this.menuItem_Export_Click);
			// 
			// menuItem_Exit
			// 
			this.menuItem_Exit.Text = "Exit";
			this.menuItem_Exit.Click += new System.EventHandler(this.menuItem_Exit_Click);
			// 
			// menuItem_Help
			// 
			this.menuItem_Help.MenuItems.Add(this.menuItemAbout);
			this.menuItem_Help.Text = "Help";
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Text = "&About";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// treeView1
			// 
			this.treeView1.ContextMenu = this.contextMenu_treeview;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeView1.Location = new System.Drawing.Point(0, 0);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(222, 455);
			this.treeView1.TabIndex = 0;
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			// 
			// contextMenu_treeview
			// 
			this.contextMenu_treeview.MenuItems.Add(this.TreeViewContextMenuItem_exportSubkeyTree);
			this.contextMenu_treeview.MenuItems.Add(this.TreeViewContextMenuItem_DeleteKey);
			// 
			// TreeViewContextMenuItem_exportSubkeyTree
			// 
			this.TreeViewContextMenuItem_exportSubkeyTree.Text = "Export Subkey tree";
			this.TreeViewContextMenuItem_exportSubkeyTree.Click += new System.EventHandler(this.TreeViewContextMenuItem_exportSubkeyTree_Click);
			// 
			// TreeViewContextMenuItem_DeleteKey
			// 
			this.TreeViewContextMenuItem_DeleteKey.Text = "Delete Key";
			this.TreeViewContextMenuItem_DeleteKey.Click += new System.EventHandler(this.TreeViewContextMenuItem_DeleteKey_Click);
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.splitter1.Location = new System.Drawing.Point(222, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(8, 455);
			// 
			// listView1
			// 
			this.listView1.ContextMenu = this.contextMenu1;
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.Location = new System.Drawing.Point(230, 0);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(408, 455);
			this.listView1.TabIndex = 2;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.ItemActivate += new System.EventHandler(this.listView1_ItemActivate);
			this.listView1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView1_ItemCheck);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.Add(this.ListViewContextMenuItem_Add);
			this.contextMenu1.MenuItems.Add(this.menuItem5);
			this.contextMenu1.MenuItems.Add(this.ListViewContextMenuItem_Delete);
			// 
			// ListViewContextMenuItem_Add
			// 
			this.ListViewContextMenuItem_Add.MenuItems.Add(this.ListViewContextMenuItem_Key);
			this.ListViewContextMenuItem_Add.MenuItems.Add(this.menuItem10);
			this.ListViewContextMenuItem_Add.MenuItems.Add(this.ListViewContextMenuItem_String);
			this.ListViewContextMenuItem_Add.MenuItems.Add(this.ListViewContextMenuItem_Dword);
			this.ListViewContextMenuItem_Add.MenuItems.Add(this.ListViewContextMenuItem_MultiString);
			this.ListViewContextMenuItem_Add.MenuItems.Add(this.ListViewContextMenuItem_Binary);
			this.ListViewContextMenuItem_Add.Text = "Add";
			// 
			// ListViewContextMenuItem_Key
			// 
			this.ListViewContextMenuItem_Key.Text = "Key";
			this.ListViewContextMenuItem_Key.Click += new System.EventHandler(this.ListViewContextMenuItem_Key_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Text = "-";
			// 
			// ListViewContextMenuItem_String
			// 
			this.ListViewContextMenuItem_String.Text = "String";
			this.ListViewContextMenuItem_String.Click += new System.EventHandler(this.ListViewContextMenuItem_String_Click);
			// 
			// ListViewContextMenuItem_Dword
			// 
			this.ListViewContextMenuItem_Dword.Text = "DWord";
			this.ListViewContextMenuItem_Dword.Click += new System.EventHandler(this.ListViewContextMenuItem_Dword_Click);
			// 
			// ListViewContextMenuItem_MultiString
			// 
			this.ListViewContextMenuItem_MultiString.Text = "MultiString";
			this.ListViewContextMenuItem_MultiString.Click += new System.EventHandler(this.ListViewContextMenuItem_MultiString_Click);
			// 
			// ListViewContextMenuItem_Binary
			// 
			this.ListViewContextMenuItem_Binary.Text = "Binary";
			this.ListViewContextMenuItem_Binary.Click += new System.EventHandler(this.ListViewContextMenuItem_Binary_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Text = "-";
			// 
			// ListViewContextMenuItem_Delete
			// 
			this.ListViewContextMenuItem_Delete.Text = "Delete";
			this.ListViewContextMenuItem_Delete.Click += new System.EventHandler(this.ListViewContextMenuItem_Delete_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(638, 455);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.treeView1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.Text = "Registry Editor Version 1.2.2";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// InitializeComponent must run first because InitRegistry fills treeView1 and listView1,
		/// which it creates.
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitRegistry();
		}
		private void InitRegistry()
		{
			CreateRegTree();

			// Column order matches the sub-item order ShowDetails adds and GetItemSelected reads
			// back: 0 name, 1 type, 2 data.
			listView1.Columns.Add("Name", 100, HorizontalAlignment.Left);
			listView1.Columns.Add("Type", 100, HorizontalAlignment.Left);
			listView1.Columns.Add("Data", 300, HorizontalAlignment.Left);	
		}
		/// <summary>
		/// Adds the four root nodes in display order, then fills each branch. The fill order
		/// differs from the display order, but each fill targets only its own node.
		/// </summary>
		private void CreateRegTree ()
		{
			HKEY_CLASSES_ROOT = new TreeNode("HKEY_CLASSES_ROOT");
			treeView1.Nodes.Add(HKEY_CLASSES_ROOT);

			HKEY_CURRENT_USER	    = new TreeNode("HKEY_CURRENT_USER");
			treeView1.Nodes.Add(HKEY_CURRENT_USER);

			HKEY_LOCAL_MACHINE	    = new TreeNode("HKEY_LOCAL_MACHINE");
			treeView1.Nodes.Add(HKEY_LOCAL_MACHINE);

			HKEY_USERS			    = new TreeNode("HKEY_USERS");
			treeView1.Nodes.Add(HKEY_USERS);

			AddNodesByRegKey(HKEY_CLASSES_ROOT,  Registry.ClassesRoot);
			AddNodesByRegKey(HKEY_LOCAL_MACHINE, Registry.LocalMachine);
			AddNodesByRegKey(HKEY_CURRENT_USER,  Registry.CurrentUser);
			AddNodesByRegKey(HKEY_USERS,         Registry.Users);
		}
		/// <summary>
		/// Clearing first stops the new root nodes from being appended after the old ones.
		/// CreateRegTree also replaces the root fields, so get_rootkey matches the new nodes.
		/// </summary>
		private void RefreshRegTree ()
		{
			treeView1.Nodes.Clear();
			CreateRegTree();
		}
		/// <summary>
		/// Loads the whole branch up front, recursing only into keys that have subkeys. A subkey
		/// that fails to open stays as a node without children, and its siblings are still loaded.
		/// </summary>
		private void AddNodesByRegKey (TreeNode curr_node, RegistryKey regkey)
		{
			// The outer catch covers a key whose subkey names can't be read; its node is then left
			// without children.
			try
			{
				foreach (string key_name in regkey.GetSubKeyNames())
				{
					TreeNode new_node = new TreeNode(key_name);
					curr_node.Nodes.Add(new_node);

					try
					{
						RegistryKey new_regkey = regkey.OpenSubKey(key_name);

						// A leaf key is closed without a recursive call, and its node stays
						// childless.
						if (new_regkey.SubKeyCount > 0)
						{
							this.AddNodesByRegKey(new_node, new_regkey);
						}
						new_regkey.Close();
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Any failure while listing values leaves the list cleared or partly filled instead of
		/// raising.
		/// </summary>
		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			try
			{
				ShowDetails ();
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Rebuilds the value list for the selected node. It resolves the root and path from the
		/// tree, opens the key read-only, and adds one row per value with its kind name and a
		/// display string.
		/// </summary>
		private void ShowDetails ()
		{
			listView1.Items.Clear();

			string subkey_name = get_subkey_name();
			RegistryKey rootkey = get_rootkey();

			RegistryKey subkey = rootkey.OpenSubKey(subkey_name);

			ListViewItem item ;
			RegistryValueKind valueKind;
			foreach (string val_name in subkey.GetValueNames())
			{
				item = new ListViewItem(val_name);
				valueKind = subkey.GetValueKind(val_name);

				string value_data = "";

				switch (valueKind)
				{
					// Parts are joined with single spaces, so {"a","b c"} shows as "a b c" and
					// can't be split back; for this reason ItemActivate rereads the array from the
					// registry.
					case RegistryValueKind.MultiString :
						string[] val = (string[])subkey.GetValue(val_name);
						for (int i = 0; i < val.Length; i++)
						{
							if (i != 0) value_data += " ";
							value_data += val[i];
						}
						break;
					// Each byte gets a leading space and two uppercase hex digits, so {0x0A,0xFF}
					// shows as " 0A FF".
					case RegistryValueKind.Binary :
						byte[] bval = (byte[])subkey.GetValue(val_name);
						for (int i = 0; i< bval.Length; i++)
						{
							value_data += String.Format(" {0:X2}", bval[i]);
						}
						break;
					// Shown as hex and decimal, so 31 becomes "0x1F (31)".
					case RegistryValueKind.DWord:
						value_data = String.Format("0x{0:X}", subkey.GetValue(val_name)) +
							" ("
							+(subkey.GetValue(val_name)).ToString ()
							+")";
						break;
					default:
						// Strings and any other kind fall back to the value's ToString.
						value_data = subkey.GetValue(val_name).ToString();
						break;
				}

				// The type column holds the RegistryValueKind name, such as "MultiString",
				// "Binary", "DWord" or "String". ItemActivate and the export checks branch on
				// these kinds.
				item.SubItems.Add(subkey.GetValueKind (val_name).ToString ());
				item.SubItems.Add(value_data);

				listView1.Items.Add(item);
			}
			subkey.Close();
		}
		/// <summary>
		/// Builds the full path by walking up to the top. For example, node "Run" under "Software"
		/// under HKEY_CURRENT_USER gives "HKEY_CURRENT_USER\Software\Run". The root segment is then
		/// dropped, returning "Software\Run". A root node has no backslash in its path, so it
		/// returns "".
		/// </summary>
		private string get_subkey_name ()
		{
			TreeNode tn = treeView1.SelectedNode;

			string key_name = tn.Text;

			while (tn.Parent != null)
			{
				tn = tn.Parent;
				key_name = tn.Text + "\\" + key_name;
			}
			string subkey = ""; 
			if (key_name.IndexOf("\\") > 0)
			{
				subkey = key_name.Substring(key_name.IndexOf("\\")+1);
			}

			return subkey;
		}
		/// <summary>
		/// Walks up to the top node and maps it by reference to the matching registry root. A top
		/// node that matches none of the four fields yields null.
		/// </summary>
		private RegistryKey get_rootkey ()
		{
			TreeNode tn = treeView1.SelectedNode;
			while (tn.Parent != null)
			{
				tn = tn.Parent;
			}
			RegistryKey rootkey = null;

			if (tn == HKEY_CLASSES_ROOT) rootkey = Registry.ClassesRoot;
			if (tn == HKEY_CURRENT_USER) rootkey = Registry.CurrentUser;
			if (tn == HKEY_LOCAL_MACHINE) rootkey = Registry.LocalMachine;
			if (tn == HKEY_USERS) rootkey = Registry.Users;

			return rootkey;
		}
		/// <summary>
		/// Reads the three columns of the first selected row as text. With no selection it returns
		/// false, and all outputs are empty strings.
		/// </summary>
		private bool GetItemSelected(out string val_name,out string val_type,out string val_data)
		{
			ListView.SelectedIndexCollection item_indexs = listView1.SelectedIndices;
			val_name ="";
			val_type ="";
			val_data ="";
			if (item_indexs.Count == 0)
			{
				return false;
			}
			
			int item_idx = item_indexs[0];
			val_name = listView1.Items[item_idx].SubItems[0].Text;
			val_type = listView1.Items[item_idx].SubItems[1].Text;
			val_data = listView1.Items[item_idx].SubItems[2].Text;

			return true;
		}
		/// <summary>
		/// Chooses an editor by the type column text. MultiString and Binary values are reread from
		/// the registry and edited as arrays; other rows go through the text EditForm.
		/// </summary>
		private void listView1_ItemActivate(object sender, System.EventArgs e)
		{			
			string val_name, val_type, val_data;
			if (!GetItemSelected(out val_name, out val_type, out val_data))
			{
				return;
			}

			// After edit_dialog returns, the array from GetvalueData is written under
			// edit_form.valueName as the dialog leaves it, and the list is reloaded.
			if (val_type == "MultiString")
			{
				MZForm edit_form = new MZForm();
				RegistryKey rootkey = get_rootkey();
				RegistryKey subkey = rootkey.OpenSubKey(get_subkey_name(),true);
				string[] new_data = null;
				string[] old_data = (string[])subkey.GetValue(val_name);
				edit_form.valueName = val_name;
				edit_form.edit_dialog (old_data);
				new_data = edit_form.GetvalueData();
				subkey.SetValue (edit_form.valueName, new_data,RegistryValueKind.MultiString);
				subkey.Close();
				ShowDetails();
			}
			else if (val_type == "Binary")
			{
				HexEditForm edit_form = new HexEditForm();
				RegistryKey rootkey = get_rootkey();
				RegistryKey subkey = rootkey.OpenSubKey(get_subkey_name(),true);
				byte[] new_data = null;
				byte[] old_data = null;
				old_data = (byte[])subkey.GetValue(val_name);
				edit_form.valueName = val_name;
				edit_form.edit_dialog (old_data);
				new_data = edit_form.GetvalueData();
				subkey.SetValue (edit_form.valueName, new_data,RegistryValueKind.Binary);
				subkey.Close();
				ShowDetails();
			}
			else
			{
				EditForm frm = new EditForm();
				frm.valueName = val_name;
				frm.valueData = val_data;
				if (val_type == "DWord")
				{
					// The list shows "0x1F (31)"; the box gets 31, which SetValue can store.
					frm.valueData = val_data.Substring(val_data.IndexOf('(') + 1).TrimEnd(')');
				}
				// Only String and DWord rows are written back. For any other type an accepted
				// dialog changes nothing in the registry.
				if (frm.edit_dialog() )
				{
					RegistryKey rootkey = get_rootkey();
					RegistryKey subkey = rootkey.OpenSubKey(get_subkey_name(),true);
					if (val_type == "String")
					{
						subkey.SetValue(val_name, frm.valueData);
					}
					else if (val_type == "DWord")
					{
						// The edited text is passed as it is, tagged with the DWord kind.
						subkey.SetValue(val_name, frm.valueData, RegistryValueKind.DWord);
					}
					subkey.Close();
					ShowDetails();
				}
			}
		}
		/// <summary>
		/// Opens the key behind the selected tree node. Callers pass true when they will write, and
		/// they close the result themselves.
		/// </summary>
		private RegistryKey OpenCurrentSubKey (bool bWritable)
		{
			RegistryKey rootkey = get_rootkey();
			RegistryKey subkey = rootkey.OpenSubKey(get_subkey_name(),bWritable);
			return subkey;
		}

		private void listView1_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
		
		}

		/// <summary>
		/// Reads a .reg file line by line. A bracketed header resolves its first segment to a root,
		/// then creates or opens each later segment in turn; that key receives every value line
		/// until the next header. Lines starting with ';' and unrecognised lines are skipped. A
		/// value line is "name"=data: a dword:, hex: or mui_sz: marker sets the type, and without
		/// one the data is taken as a quoted string.
		/// </summary>
		private void menuItem_Import_Click(object sender, System.EventArgs e)
		{
			string file_path = "";
			string[] TmpKeyPath = new string[REG_LEVEL_DEEP];
			RegistryKey regkey=null;

			OpenFileDialog openfile_dialog = new OpenFileDialog();
			openfile_dialog.Filter = "registry files (*.reg)|*.reg|All files (*.*)|*.*";
			openfile_dialog.InitialDirectory = @"\" ;
			
			if (openfile_dialog.ShowDialog() == DialogResult.OK)
			{
				file_path = openfile_dialog.FileName;

				FileStream fs = new FileStream (file_path, FileMode.Open);
				StreamReader sr = new StreamReader (fs);

				while (! sr.EndOfStream )
				{
					string one_line = sr.ReadLine();

					System.Text.RegularExpressions.Regex key_regex 
						= new System.Text.RegularExpressions.Regex(@"^\s*\[(.*)\]\s*$");
					System.Text.RegularExpressions.Regex note_regex 
						= new System.Text.RegularExpressions.Regex(@"^\s*;.*");
					// The name is everything between the first pair of double quotes (\x22), and
					// the data is everything after '=' (at least one character).
					System.Text.RegularExpressions.Regex value_regex 
						= new System.Text.RegularExpressions.Regex(@"^\x22([^\x22]*)\x22[=]([\w\W]+)");

					string strKeyPath="";
					
					// The header test runs before the comment and value tests, so a line that is
					// all one [...] is always treated as a key.
					if (one_line != null && key_regex.IsMatch(one_line))
					{
						regkey = null;
						System.Text.RegularExpressions.Match theKeyMatch = key_regex.Match(one_line);
		
						strKeyPath = theKeyMatch.Groups[1].ToString();
						TmpKeyPath = strKeyPath.Split('\\');
						regkey = getRootByString(TmpKeyPath[0]);			
						// Each CreateSubKey call goes one level deeper. For example,
						// [HKEY_CURRENT_USER\Software\App] gives the root CurrentUser, then
						// Software, then App, whose handle stays in regkey.
						for (int i = 1;  i < TmpKeyPath.Length; i++)
						{
							regkey = regkey.CreateSubKey(TmpKeyPath[i]);
						}
					}
					else if (one_line == null || note_regex.IsMatch(one_line))
					{
						continue;
					}
					else if (one_line != null && value_regex.IsMatch(one_line))
					{
						System.Text.RegularExpressions.Match theValueMatch = value_regex.Match(one_line);
						string val_name = theValueMatch.Groups[1].ToString();
						string val_data = theValueMatch.Groups[2].ToString();

						int iRet = 0;
						bool isProcessed = false;
						int int_data = 0;

						// dword: data may carry a trailing ';' comment. Only the first run of hex
						// digits before it is kept, so "0000001f ; x" gives "0000001f", and text
						// with no hex digits gives "0".
						if ((iRet = val_data.IndexOf("dword:")) > -1)
						{
							string dword_str = "";
							if (val_data.IndexOf(';') > 0)
							{
								dword_str = val_data.Substring(iRet+6,val_data.IndexOf(';') - iRet -6);
								System.Text.RegularExpressions.Regex dword_regex 
									= new System.Text.RegularExpressions.Regex(@"\s*([A-Fa-f0-9]+).*");
								if (dword_str != null && dword_regex.IsMatch(dword_str))
								{
									System.Text.RegularExpressions.Match theDwordMatch = dword_regex.Match(dword_str);
									dword_str = theDwordMatch.Groups[1].ToString();
								}
								else
								{
									dword_str = "0";
								}
							}
							else
							{
								dword_str = val_data.Substring(iRet+6);
								dword_str = dword_str.Trim();
							}

							// Text that doesn't parse as hex leaves int_data at 0, so the value is
							// still written, as 0.
							try
							{
								// Parsed as hex without a 0x prefix, so "0000001f" gives 31. Eight
								// digits above 7FFFFFFF come back as negative ints with the same
								// 32 bits.
								int_data = Int32.Parse(dword_str,System.Globalization.NumberStyles.AllowHexSpecifier);
							}
							catch
							{};

							regkey.SetValue(val_name, int_data, RegistryValueKind.DWord);
							isProcessed = true;
						}
						else if ((iRet = val_data.IndexOf("hex:")) > -1)
						{
							string HexStr = "";
							HexStr = val_data.Substring(iRet+4);
							HexStr = HexStr.Trim();
							string[] HexStrArray = HexStr.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
							byte[] HexByteArray;

							HexByteArray = HexNs.HexC.HexStrArrayToBytesArray(HexStrArray);

							regkey.SetValue(val_name, HexByteArray, RegistryValueKind.Binary);
							isProcessed = true;
						}
						else if ((iRet = val_data.IndexOf("mui_sz:")) > -1)
						{
							string mui_sz_str = "";
							mui_sz_str = val_data.Substring(iRet+7);
							mui_sz_str = mui_sz_str.Trim().Trim('"');
							
							string[] mui_sz_array = mui_sz_str.Split(',');

							regkey.SetValue(val_name, mui_sz_array, RegistryValueKind.MultiString);
							isProcessed = true;
						}

						// Anything else is stored as a string: the text between the first and last
						// double quote, so "hello" gives hello.
						if (! isProcessed)
						{
							val_data = val_data.Substring (val_data.IndexOf('"')+1,
								(val_data.LastIndexOf('"')-val_data.IndexOf('"')-1)); 
							regkey.SetValue(val_name, val_data, RegistryValueKind.String);
						}
					}
					else
					{
						continue;
					}
				}
				sr.Close();
				fs.Close();
				// Closes the key opened by the last header, if any.
				if (regkey != null)
				{
					regkey.Close();
				}

				// The tree is rebuilt from scratch so newly created keys appear; the old selection
				// goes with the old nodes.
				RefreshRegTree();
			}
			else
			{
				// Cancelling the dialog also shows this message, with an empty path.
				MessageBox.Show("Open File Error: \n" + file_path,"Open File Error!");
			}
		}
		/// <summary>
		/// Maps a header's first segment to a root key by exact, case-sensitive match; any other
		/// text yields null.
		/// </summary>
		private RegistryKey getRootByString(string firstLevel)
		{
			RegistryKey subkey = null;

			if (firstLevel == "HKEY_CLASSES_ROOT" )  subkey = Registry.ClassesRoot;
			if (firstLevel == "HKEY_CURRENT_USER" )  subkey = Registry.CurrentUser;
			if (firstLevel == "HKEY_LOCAL_MACHINE" ) subkey = Registry.LocalMachine;
			if (firstLevel == "HKEY_USERS" )         subkey = Registry.Users;

			return subkey;
		}

		/// <summary>
		/// All four roots go into one file, in this order.
		/// </summary>
		private void menuItem_Export_Click(object sender, System.EventArgs e)
		{
			RegistryKey[] RegArray = new RegistryKey[4];
			RegArray[0] = Registry.ClassesRoot;
			RegArray[1] = Registry.CurrentUser;
			RegArray[2] = Registry.LocalMachine;
			RegArray[3] = Registry.Users;
			generateRegFile(RegArray);

		}
		private void menuItem_Exit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			About AboutInfo = new About();
			AboutInfo.Owner = this;
			AboutInfo.ShowDialog();
		}
		
		/// <summary>
		/// Creates the subkey and closes both handles, then appends a child node instead of
		/// rebuilding the tree, so the new key shows at the end of the current node's children.
		/// </summary>
		private void ListViewContextMenuItem_Key_Click(object sender, System.EventArgs e)
		{
			EditForm frm = new EditForm();
			if (frm.add_key_dialog() )
			{
				RegistryKey subkey = OpenCurrentSubKey (true);
				subkey.CreateSubKey (frm.valueData).Close();
				subkey.Close();
				treeView1.SelectedNode.Nodes.Add (frm.valueData);	
			}
		}

		/// <summary>
		/// A blank or all-space name ends the handler after the dialog is accepted, without writing
		/// anything.
		/// </summary>
		private void ListViewContextMenuItem_String_Click(object sender, System.EventArgs e)
		{
			EditForm frm = new EditForm();
			frm.valueName = "";
			frm.valueData = "";
			if (frm.add_value_string_dialog() )
			{
				if (frm.valueName.Trim () == "")
				{
					return;
				}
				RegistryKey subkey = OpenCurrentSubKey (true);
				subkey.SetValue (frm.valueName, frm.valueData, RegistryValueKind.String);
				subkey.Close();
				ShowDetails();
			}
		}
		/// <summary>
		/// The name is checked only for length, not trimmed. An empty name writes nothing, but the
		/// key is still opened, closed and the list reloaded.
		/// </summary>
		private void ListViewContextMenuItem_MultiString_Click(object sender, System.EventArgs e)
		{
			MZForm edit_form = new MZForm();
			string[] newValue= null;
			edit_form.valueName = "";
			if (edit_form.add_value_multistring_dialog() )
			{
				RegistryKey subkey = OpenCurrentSubKey (true);
				if (edit_form.valueName.Length > 0)
				{
					newValue = edit_form.GetvalueData();
					subkey.SetValue (edit_form.valueName, newValue, RegistryValueKind.MultiString);
				}
				
				subkey.Close();
				ShowDetails();
			}

		}

		/// <summary>
		/// Same flow as the string handler; the text from the dialog is written with the DWord
		/// kind.
		/// </summary>
		private void ListViewContextMenuItem_Dword_Click(object sender, System.EventArgs e)
		{
			EditForm frm = new EditForm();
			frm.valueName = "";
			frm.valueData = "";
			if (frm.add_value_dword_dialog() )
			{
				if (frm.valueName.Trim () == "")
				{
					return;
				}
				RegistryKey subkey = OpenCurrentSubKey (true);
				subkey.SetValue (frm.valueName, frm.valueData, RegistryValueKind.DWord);
				subkey.Close();
				ShowDetails();
			}
		}

		/// <summary>
		/// Asks for confirmation, showing the name and the displayed data, before deleting the
		/// value by name from the selected key.
		/// </summary>
		private void ListViewContextMenuItem_Delete_Click(object sender, System.EventArgs e)
		{
			string val_name, val_type, val_data;
			if (!GetItemSelected(out val_name, out val_type, out val_data))
			{
				return;
			}

			DialogResult result = MessageBox.Show(
				"Do you really want to delete the value: " + val_name + "=" + val_data, 
				"Warning!",MessageBoxButtons.OKCancel,
				MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
			if (DialogResult.OK == result)
			{
				RegistryKey subkey = OpenCurrentSubKey (true);
				subkey.DeleteValue(val_name);
				subkey.Close();

				ShowDetails();
			}
		}
		/// <summary>
		/// Exports the selected key with all its descendants, using the same writer as Export All.
		/// </summary>
		private void TreeViewContextMenuItem_exportSubkeyTree_Click(object sender, System.EventArgs e)
		{
			string subkey_name = get_subkey_name();
			RegistryKey rootkey = get_rootkey();
			RegistryKey[] exportRegkey = new RegistryKey[1];

			RegistryKey subKey = rootkey.OpenSubKey(subkey_name);
			// A key that can't be opened is not exported.
			if (subKey == null)
			{
				return;
			}
			exportRegkey[0] = subKey;

			generateRegFile(exportRegkey);
			subKey.Close();
		}

		/// <summary>
		/// Asks for a file name, forces a .reg extension, then writes each given key with its whole
		/// subtree, in array order.
		/// </summary>
		private void generateRegFile(RegistryKey[] rgk)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.InitialDirectory = @"\";
			sfd.Filter = "Regstry files (*.reg)|*.reg|All files (*.*)|*.*";
			
			if (DialogResult.OK == sfd.ShowDialog())
			{
				string file_name = sfd.FileName;
				string file_dir = System.IO.Path.GetDirectoryName(file_name);
				file_name = System.IO.Path.GetFileName(file_name);


				// For example, "a.txt" becomes "a.txt.reg", "a" becomes "a.reg" and "a.reg" is
				// kept. The check is case-sensitive, so "a.REG" becomes "a.REG.reg". ".reg" has
				// its dot at 0 and becomes ".reg.reg".
				int lastDotPos = file_name.LastIndexOf('.');
				if (lastDotPos > 0)
				{
					string strExt = file_name.Substring(lastDotPos+1);
					if (strExt != "reg")
					{
						file_name += ".reg";
					}
				}
				else
				{
					file_name += ".reg";
				}
				// A file in the root directory gets no extra separator: "\" plus "a.reg" gives
				// "\a.reg".
				if (file_dir == @"\")
				{
					file_name = file_dir + file_name;
				}
				else
				{
					file_name = file_dir + @"\" + file_name;
				}
				// FileMode.Create replaces any existing file of that name.
				FileStream fs = new FileStream (file_name, System.IO.FileMode.Create);
				StreamWriter sw = new StreamWriter (fs);

				// The finally closes the writer and stream even if an export throws, so lines
				// written up to that point are flushed to the file.
				try
				{
					foreach(RegistryKey theRgkey in rgk)
					{
						writeCurrLevel2File (theRgkey,sw);
					}
				}
				finally
				{
					sw.Close ();
					fs.Close ();
				}
			}
			sfd.Dispose();
		}
		/// <summary>
		/// Writes one key as a bracketed header with its values, then recurses into each subkey, so
		/// a parent's section always comes before its children's. Each value kind has its own line
		/// form, and a value that fails to read or format is skipped without stopping the rest.
		/// </summary>
		private void writeCurrLevel2File (RegistryKey rgk,StreamWriter sw)
		{
			string[] subValue = new string[256];
			string[] SubKeys = new string[256];
			

			//Write "["+rgk.Name+"]" to file
			string one_rgk_name =rgk.Name;
			// A trailing backslash on the key name is dropped, so the header reads [A\B] rather
			// than [A\B\].
			if (one_rgk_name.LastIndexOf ('\\') == one_rgk_name.Length - 1)
			{
				one_rgk_name = one_rgk_name.Remove(one_rgk_name.Length-1,1);
			}
			sw.WriteLine ("["+one_rgk_name+"]");

			subValue = rgk.GetValueNames ();			
			foreach (string one_value in subValue)
			{
				// The value goes through its decimal text to uppercase hex with no padding, so 31
				// becomes dword:1F, which the importer parses back as hex.
				if (rgk.GetValueKind(one_value) == RegistryValueKind.DWord)
				{
					try
					{
						int int_data = Int32.Parse(rgk.GetValue(one_value).ToString());
						string hex_str_data = int_data.ToString("X");
						sw.WriteLine ("\""+one_value+"\"=dword:"+hex_str_data);
					}
					catch
					{}
				}
				else if (rgk.GetValueKind(one_value) == RegistryValueKind.String)
				{
					try
					{
						string str_data = (string)rgk.GetValue(one_value);
						sw.WriteLine ("\""+one_value+"\"=\""+str_data+"\"");
					}
					catch
					{}
				}
				else if (rgk.GetValueKind(one_value) == RegistryValueKind.MultiString)
				{
					try
					{
						string[] mui_data = (string[])rgk.GetValue(one_value);
						// Parts are joined with commas inside one pair of quotes, so {"a","b"}
						// gives mui_sz:"a,b".
						sw.Write ("\""+one_value+"\"=mui_sz:\"");
						for (int i=0;i<mui_data.Length;i++)
						{
							if (i==0)
							{
								sw.Write (mui_data[i]);
							}
							else
							{
								sw.Write ("," + mui_data[i]);
							}
						}
						sw.WriteLine ("\"");
					}
					catch
					{}
				}
				else if (rgk.GetValueKind(one_value) == RegistryValueKind.Binary)
				{
					try
					{
						byte[] hex_data = (byte[])rgk.GetValue(one_value);
						// Bytes are written as two-digit uppercase hex joined by commas, so
						// {0x0A,0xFF} gives hex:0A,FF; an empty array leaves just hex:.
						sw.Write ("\""+one_value+"\"=hex:");
						for (int i=0;i<hex_data.Length;i++)
						{
							if (i==0)
							{
								sw.Write (hex_data[i].ToString("X2"));
							}
							else
							{
								sw.Write ("," + hex_data[i].ToString("X2"));
							}
						}
						sw.WriteLine ("");
					}
					catch
					{}
				}
				else //unknow format
				{
					// Other kinds are written as strings only when the value casts to string; if
					// the cast throws, the value is left out.
					try
					{
						string str_data = (string)rgk.GetValue(one_value);
						sw.WriteLine ("\""+one_value+"\"=\""+str_data+"\"");
					}
					catch
					{}
				}
			}
			// A failure to list subkeys is ignored; the key's values have already been written by
			// then.
			try
			{
				SubKeys = rgk.GetSubKeyNames();
			}
			catch (Exception)
			{
			}
			foreach (string one_key in SubKeys)
			{
				RegistryKey tmpRGK = rgk.OpenSubKey (one_key);
				// A subkey that can't be opened is left out.
				if (tmpRGK != null)
				{
					writeCurrLevel2File (tmpRGK,sw);
					tmpRGK.Close();
				}
			}
		}

		/// <summary>
		/// Deletes the selected key after confirmation, removes its node and selects the parent.
		/// </summary>
		private void TreeViewContextMenuItem_DeleteKey_Click(object sender, System.EventArgs e)
		{
			string subkey_name = get_subkey_name();
			RegistryKey rootkey = get_rootkey();

			// A top node gives "", and deleting that would empty the whole root.
			if (subkey_name == "")
			{
				return;
			}

			DialogResult result = MessageBox.Show(
				"Do you really want to delete the key: " + subkey_name, 
				"Warning!",MessageBoxButtons.OKCancel,
				MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
			if (DialogResult.OK == result)
			{
				TreeNode parentNode = treeView1.SelectedNode.Parent;
				// DeleteSubKey refuses a key that has subkeys; those go with the whole branch.
				try
				{
					// The name is relative to the root key, so "Software\App" removes App from
					// under Software.
					rootkey.DeleteSubKey(subkey_name);
				}
				catch
				{
					rootkey.DeleteSubKeyTree(subkey_name);
				}

				treeView1.SelectedNode.Remove();
				// Selecting the parent before ShowDetails means the path is read from a node still
				// in the tree, and the list shows the parent's values.
				treeView1.SelectedNode = parentNode;	

				ShowDetails();
			}
		}

		/// <summary>
		/// Same flow as the MultiString handler, with the byte array from HexEditForm stored as
		/// Binary.
		/// </summary>
		private void ListViewContextMenuItem_Binary_Click(object sender, System.EventArgs e)
		{
			HexEditForm edit_form = new HexEditForm();
			byte[] newValue= null;
			edit_form.valueName = "";
			if (edit_form.add_value_binary_dialog() )
			{
				RegistryKey subkey = OpenCurrentSubKey (true);
				if (edit_form.valueName.Length > 0)
				{
					newValue = edit_form.GetvalueData();
					subkey.SetValue (edit_form.valueName, newValue, RegistryValueKind.Binary);
				}
				
				subkey.Close();
				ShowDetails();
			}        		
		}

		private void menuItem_File_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
