/*
 * These xUnit tests drive the real MainForm through Ui against Mono's file-backed registry. Each
 * test seeds its own key, starts the form, then clicks menu items or activates rows. It checks
 * both the registry and the form's tree and list. Ui.Answer must be queued before the click that
 * opens a dialog, because the click only returns once that modal dialog has closed. The import and
 * export tests write .reg files into fresh temp folders and read them back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace RegEdit.Tests
{
	public class MainFormTests
	{
		[Fact]
		public void Start_ShowsTheFourRootsWithTheirSubkeysAndTheColumns()
		{
			using (Ui ui = new Ui())
			{
				// A GUID-named key avoids clashes under HKEY_CURRENT_USER, and the finally block
				// removes it even if Start throws.
				string user_key = "regedit-test-" + Guid.NewGuid().ToString("N");
				// CreateSubKey opens a key that already exists instead of failing, so these can be
				// left over from earlier runs.
				Registry.ClassesRoot.CreateSubKey(".txt");
				Registry.CurrentUser.CreateSubKey(user_key);
				Registry.Users.CreateSubKey("default");
				ui.Test.CreateSubKey("child");
				Unopenable(ui.Path + @"\Locked");
				Unopenable(ui.Path + @"\Hidden");
				try
				{
					ui.Start();
				}
				finally
				{
					Registry.CurrentUser.DeleteSubKeyTree(user_key);
				}

				Assert.Equal(new[] { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS" },
					ui.Field<TreeView>("treeView1").Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.NotNull(ui.Node(@"HKEY_CLASSES_ROOT\.txt"));
				Assert.NotNull(ui.Node(@"HKEY_CURRENT_USER\" + user_key));
				Assert.NotNull(ui.Node(ui.Path + @"\child"));
				// There are three nodes: child plus the two unopenable keys, so keys that fail to
				// open are still listed.
				Assert.Equal(3, ui.Node(ui.Path).Nodes.Count);
				Assert.NotNull(ui.Node(@"HKEY_USERS\default"));
				Assert.Equal(new[] { "Name", "Type", "Data" },
					ui.Field<ListView>("listView1").Columns.Cast<ColumnHeader>().Select(c => c.Text));
				// The window title must carry the same version as the About label.
				Assert.Equal("Registry Editor Version 1.2.2", ui.Form.Text);
			}
		}

		[Fact]
		public void About_OpensAndOkClosesIt()
		{
			using (Ui ui = new Ui())
			{
				ui.Start();
				// OK is queued before the click, because the About dialog is modal and the click
				// returns only after the timer presses OK.
				ui.Answer(true);
				ui.Click("menuItemAbout");

				Assert.IsType<About>(ui.Dialog);
				// A closed modal dialog is hidden, not disposed, so its controls can still be
				// inspected.
				Assert.False(ui.Dialog.Visible);
				Assert.Contains(ui.Dialog.Controls.Cast<Control>(), c => c.Text.Contains("Version 1.2.2"));
			}
		}

		[Fact]
		public void Exit_ClosesTheWindow()
		{
			using (Ui ui = new Ui())
			{
				ui.Start();
				ui.Click("menuItem_Exit");

				// Closing a modeless form disposes it.
				Assert.True(ui.Form.IsDisposed);
			}
		}

		[Fact]
		public void Browse_ListsEachKindOfValue_AndARootsOwnValues()
		{
			using (Ui ui = new Ui())
			{
				ui.Test.SetValue("s", "text");
				ui.Test.SetValue("d", 31, RegistryValueKind.DWord);
				ui.Test.SetValue("m", new[] { "a", "b" }, RegistryValueKind.MultiString);
				ui.Test.SetValue("b", new byte[] { 0x01, 0xAB }, RegistryValueKind.Binary);
				// A value on the HKEY_USERS root itself checks that selecting a root node lists
				// the root's own values.
				Registry.Users.SetValue("root_value", "at the root");
				ui.Start();

				ui.Select(ui.Path);
				// Binary shows each byte as a space plus two hex digits, DWord shows 31 as 0x1F
				// then the decimal, and MultiString joins its strings with spaces. OrderBy removes
				// any dependence on the registry's value order.
				Assert.Equal(new[] { "b|Binary| 01 AB", "d|DWord|0x1F (31)", "m|MultiString|a b", "s|String|text" },
					ui.Rows().OrderBy(r => r));

				ui.Select("HKEY_USERS");
				Assert.Contains("root_value|String|at the root", ui.Rows());
			}
		}

		[Fact]
		public void DeleteValue_OkRemovesIt_CancelKeepsIt()
		{
			using (Ui ui = new Ui())
			{
				ui.Test.SetValue("keep", "1");
				ui.Test.SetValue("gone", "2");
				ui.Start();
				ui.Select(ui.Path);

				ui.SelectRow("keep");
				// Cancel on keep's confirmation must leave it; the OK for gone must remove it and
				// refresh the list.
				ui.Answer(false);
				ui.Click("ListViewContextMenuItem_Delete");
				ui.SelectRow("gone");
				ui.Answer(true);
				ui.Click("ListViewContextMenuItem_Delete");

				Assert.Equal(new[] { "keep" }, ui.Test.GetValueNames());
				Assert.Equal(new[] { "keep|String|1" }, ui.Rows());
			}
		}

		[Fact]
		public void DeleteKey_RemovesTheKeyWithItsSubkeys_AndSelectsTheParent_ARootStays()
		{
			using (Ui ui = new Ui())
			{
				ui.Test.SetValue("parent_value", "p");
				ui.Test.CreateSubKey(@"doomed\inner");
				ui.Start();
				ui.Select("HKEY_LOCAL_MACHINE");

				// A root asks nothing and stays, so the answer is left for the key's own box.
				ui.Answer(true);
				ui.Click("TreeViewContextMenuItem_DeleteKey");
				ui.Select(ui.Path + @"\doomed");
				// doomed has the subkey inner, so this checks that the whole tree goes, not just
				// an empty key.
				ui.Click("TreeViewContextMenuItem_DeleteKey");

				Assert.Null(ui.Test.OpenSubKey("doomed"));
				Assert.Null(ui.Node(ui.Path + @"\doomed"));
				// The parent becomes the selection, and the list shows the parent's values.
				Assert.Same(ui.Node(ui.Path), ui.Field<TreeView>("treeView1").SelectedNode);
				Assert.Equal(new[] { "parent_value|String|p" }, ui.Rows());
			}
		}

		[Fact]
		public void AddKey_CreatesItUnderTheSelectedKey()
		{
			using (Ui ui = new Ui())
			{
				ui.Start();
				ui.Select(ui.Path);

				// One text is enough because Ui fills only visible text boxes, and the key name
				// goes into the first one shown.
				ui.Answer(true, "newkey");
				ui.Click("ListViewContextMenuItem_Key");

				Assert.NotNull(ui.Test.OpenSubKey("newkey"));
				Assert.NotNull(ui.Node(ui.Path + @"\newkey"));
			}
		}

		[Fact]
		public void AddString_ListsIt_ABlankNameWritesNothing()
		{
			using (Ui ui = new Ui())
			{
				ui.Start();
				ui.Select(ui.Path);

				// A name of only spaces counts as blank, so the first add writes nothing, as the
				// single value name at the end shows.
				ui.Answer(true, "  ", "ignored");
				ui.Click("ListViewContextMenuItem_String");
				ui.Answer(true, "s", "hello");
				ui.Click("ListViewContextMenuItem_String");

				Assert.Equal(new[] { "s" }, ui.Test.GetValueNames());
				Assert.Equal(new[] { "s|String|hello" }, ui.Rows());
			}
		}

		[Fact]
		public void AddDWord_ListsItInHexAndDecimal()
		{
			using (Ui ui = new Ui())
			{
				ui.Start();
				ui.Select(ui.Path);

				ui.Answer(true, "d", "31");
				ui.Click("ListViewContextMenuItem_Dword");

				// The value is stored as an int, so it is compared with the int 31, not with a
				// string.
				Assert.Equal(31, ui.Test.GetValue("d"));
				Assert.Equal(new[] { "d|DWord|0x1F (31)" }, ui.Rows());
			}
		}

		[Fact]
		public void EditStringAndDWord_OkStoresTheData_CancelKeepsIt()
		{
			using (Ui ui = new Ui())
			{
				ui.Test.SetValue("s", "old");
				ui.Test.SetValue("d", 31, RegistryValueKind.DWord);
				ui.Start();
				ui.Select(ui.Path);

				// null leaves the read-only name box as it is and types new into the data box.
				ui.Answer(true, null, "new");
				ui.Activate("s");
				// This is OK without typing: the text the dialog shows for d must parse back to
				// 31, as the next assert checks.
				ui.Answer(true);
				ui.Activate("d");
				Assert.Equal(31, ui.Test.GetValue("d"));
				ui.Answer(true, null, "42");
				ui.Activate("d");
				// Cancel with 99 typed must leave 42 in place.
				ui.Answer(false, null, "99");
				ui.Activate("d");

				Assert.Equal("new", ui.Test.GetValue("s"));
				Assert.Equal(new[] { "d|DWord|0x2A (42)", "s|String|new" }, ui.Rows().OrderBy(r => r));
			}
		}

		[Fact]
		public void AddMultiString_ListsIt_AnEmptyNameWritesNothing()
		{
			using (Ui ui = new Ui())
			{
				ui.Start();
				ui.Select(ui.Path);

				ui.Answer(true, "", "x");
				ui.Click("ListViewContextMenuItem_MultiString");
				// \r\n separates lines in a multiline TextBox, so this gives the two strings a and
				// b.
				ui.Answer(true, "m", "a\r\nb");
				ui.Click("ListViewContextMenuItem_MultiString");

				Assert.Equal(new[] { "a", "b" }, ui.Test.GetValue("m"));
				Assert.Equal(new[] { "m|MultiString|a b" }, ui.Rows());
			}
		}

		[Fact]
		public void AddBinary_ListsIt_AnEmptyNameWritesNothing()
		{
			using (Ui ui = new Ui())
			{
				ui.Start();
				ui.Select(ui.Path);

				ui.Answer(true, "", "FF");
				ui.Click("ListViewContextMenuItem_Binary");
				// This is two two-digit hex numbers separated by a space, giving the bytes 0x01
				// and 0xAB.
				ui.Answer(true, "b", "01 AB");
				ui.Click("ListViewContextMenuItem_Binary");

				Assert.Equal(new byte[] { 0x01, 0xAB }, ui.Test.GetValue("b"));
				Assert.Equal(new[] { "b|Binary| 01 AB" }, ui.Rows());
			}
		}

		[Fact]
		public void EditMultiStringAndBinary_OkStoresTheData_CancelKeepsIt()
		{
			using (Ui ui = new Ui())
			{
				ui.Test.SetValue("m", new[] { "a", "b" }, RegistryValueKind.MultiString);
				ui.Test.SetValue("b", new byte[] { 0x01 }, RegistryValueKind.Binary);
				ui.Test.SetValue("keep_m", new[] { "x", "y" }, RegistryValueKind.MultiString);
				ui.Test.SetValue("keep_b", new byte[] { 0x02, 0x03 }, RegistryValueKind.Binary);
				ui.Start();
				ui.Select(ui.Path);

				ui.Answer(true, null, "c\r\nd\r\ne");
				ui.Activate("m");
				ui.Answer(true, null, "0A FF");
				ui.Activate("b");
				// Cancel must keep keep_m and keep_b unchanged even though new text was typed.
				ui.Answer(false, null, "z");
				ui.Activate("keep_m");
				ui.Answer(false, null, "EE");
				ui.Activate("keep_b");

				Assert.Equal(new[] { "c", "d", "e" }, ui.Test.GetValue("m"));
				Assert.Equal(new byte[] { 0x0A, 0xFF }, ui.Test.GetValue("b"));
				Assert.Equal(new[] { "x", "y" }, ui.Test.GetValue("keep_m"));
				Assert.Equal(new byte[] { 0x02, 0x03 }, ui.Test.GetValue("keep_b"));
			}
		}

		/// <summary>
		/// Makes a key that is listed but can't be opened: Mono's registry keeps key folders in
		/// lower case, so a folder with capitals is seen by GetSubKeyNames and not by OpenSubKey.
		/// </summary>
		private static void Unopenable(string path)
		{
			// The root name is dropped, so HKEY_LOCAL_MACHINE\test1\Locked becomes the folder
			// LocalMachine/test1/Locked under the registry folder Ui set for this run.
			Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"),
				"LocalMachine", path.Substring(path.IndexOf('\\') + 1).Replace('\\', '/')));
		}

		private static string NewFolder()
		{
			// A GUID-named temp folder per test keeps the files of different tests apart.
			string dir = Path.Combine(Path.GetTempPath(), "regedit-files-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Checks the four values that the import and export tests write, including that d keeps
		/// its DWord kind.
		/// </summary>
		private static void AssertValues(RegistryKey key)
		{
			Assert.Equal("text", key.GetValue("s"));
			Assert.Equal(31, key.GetValue("d"));
			Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("d"));
			Assert.Equal(new byte[] { 0x01, 0xAB }, key.GetValue("b"));
			Assert.Equal(new[] { "a", "b" }, key.GetValue("m"));
		}

		[Fact]
		public void Import_WritesKeysAndTypedValues_AndShowsTheNewKeys()
		{
			using (Ui ui = new Ui())
			{
				string file = Path.Combine(NewFolder(), "in.reg");
				// The file mixes a comment line, a trailing comment after a dword, upper-case hex
				// digits, a quoted name with a space and a dot, brackets inside a value, the empty
				// default name, empty binary data and a key whose parent fresh does not exist yet.
				File.WriteAllLines(file, new[] {
					"; a comment",
					"[" + ui.Path + @"\imp]",
					"\"s\"=\"text\"",
					"\"d\"=dword:0000001f",
					"\"d2\"=dword:0000002A ; a trailing comment",
					"\"b\"=hex:01,AB",
					"\"m\"=mui_sz:\"a,b\"",
					"\"a name.x-y\"=\"in [brackets]\"",
					"\"\"=\"default\"",
					"\"empty\"=hex:",
					"[" + ui.Path + @"\fresh\inner]",
					"\"x\"=\"y\"" });
				ui.Start();

				ui.Answer(true, file);
				ui.Click("menuItem_Import");

				AssertValues(ui.Test.OpenSubKey("imp"));
				// dword data is hex, so 0000002A is 42 and the trailing comment is dropped.
				Assert.Equal(42, ui.Test.OpenSubKey("imp").GetValue("d2"));
				Assert.Equal("in [brackets]", ui.Test.OpenSubKey("imp").GetValue("a name.x-y"));
				Assert.Equal("default", ui.Test.OpenSubKey("imp").GetValue(""));
				// Importing fresh\inner creates the missing parent fresh as well.
				Assert.Equal("y", ui.Test.OpenSubKey(@"fresh\inner").GetValue("x"));
				// The tree must be refreshed after import to show the new keys.
				Assert.NotNull(ui.Node(ui.Path + @"\imp"));
				Assert.NotNull(ui.Node(ui.Path + @"\fresh\inner"));
			}
		}

		[Fact]
		public void ExportAll_WritesEveryRootAndEachKindOfValue_ThatImportReadsBack()
		{
			using (Ui ui = new Ui())
			{
				RegistryKey exp = ui.Test.CreateSubKey("exp");
				exp.SetValue("s", "text");
				exp.SetValue("d", 31, RegistryValueKind.DWord);
				exp.SetValue("b", new byte[] { 0x01, 0xAB }, RegistryValueKind.Binary);
				exp.SetValue("m", new[] { "a", "b" }, RegistryValueKind.MultiString);
				exp.Close();
				string file = Path.Combine(NewFolder(), "all.reg");
				ui.Start();

				ui.Answer(true, file);
				ui.Click("menuItem_Export");

				string[] lines = File.ReadAllLines(file);
				foreach (string root in new[] { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS" })
				{
					// Export All writes a header line for each of the four roots.
					Assert.Contains("[" + root + "]", lines);
				}
				// exp's values follow its header line in no fixed order, hence the OrderBy on the
				// next four lines.
				int header = Array.IndexOf(lines, "[" + ui.Path + @"\exp]");
				// DWord is written as dword:1F without zero padding, and MultiString as mui_sz
				// with its strings joined by commas inside one pair of quotes.
				Assert.Equal(new[] { "\"b\"=hex:01,AB", "\"d\"=dword:1F", "\"m\"=mui_sz:\"a,b\"", "\"s\"=\"text\"" },
					lines.Skip(header + 1).Take(4).OrderBy(l => l));

				// exp is deleted first, so only the exported file can bring its values back.
				ui.Test.DeleteSubKeyTree("exp");
				ui.Answer(true, file);
				ui.Click("menuItem_Import");

				AssertValues(ui.Test.OpenSubKey("exp"));
			}
		}

		[Fact]
		public void ExportSubkeyTree_WritesTheSelectedKeyAndItsSubkeysOnly_AddingReg()
		{
			using (Ui ui = new Ui())
			{
				ui.Test.CreateSubKey(@"part\child").SetValue("c", "1");
				ui.Test.CreateSubKey("other").SetValue("o", "2");
				Unopenable(ui.Path + @"\part\Locked");
				string folder = NewFolder();
				ui.Start();
				ui.Select(ui.Path + @"\part\Locked");

				// A key that can't be opened asks for no file, so the answer is left for part's.
				ui.Answer(true, Path.Combine(folder, "part"));
				ui.Click("TreeViewContextMenuItem_exportSubkeyTree");
				// The queued name part has no extension, and the export must save it as part.reg.
				ui.Select(ui.Path + @"\part");
				ui.Click("TreeViewContextMenuItem_exportSubkeyTree");

				// Only part and its subkey appear: other is left out, the unopenable Locked gives
				// no line, and part, having no values, is followed directly by child's header.
				Assert.Equal(new[] { "[" + ui.Path + @"\part]", "[" + ui.Path + @"\part\child]", "\"c\"=\"1\"" },
					File.ReadAllLines(Path.Combine(folder, "part.reg")));
			}
		}
	}
}
