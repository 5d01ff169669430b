using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RegEdit.Tests
{
	/// <summary>
	/// Drives a MainForm as a user does: menu items clicked, tree nodes selected, rows activated
	/// and dialogs answered. Each test works in a new key of its own under HKEY_LOCAL_MACHINE,
	/// whose tree path is Path; the three machine roots live in a folder of this test run.
	/// </summary>
	public class Ui : IDisposable
	{
		static Ui()
		{
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH",
				System.IO.Path.Combine(System.IO.Path.GetTempPath(), "regedit-tests-" + Guid.NewGuid().ToString("N")));
		}

		public string Path;
		private string name = "test" + Guid.NewGuid().ToString("N");

		/// <summary>
		/// The test's key, opened anew each time: a handle kept open across the program's own
		/// opens and closes of the key can miss what the program wrote.
		/// </summary>
		public RegistryKey Test
		{
			get { return Registry.LocalMachine.CreateSubKey(name); }
		}
		public MainForm Form;
		public Form Dialog;

		public Ui()
		{
			Test.Close();
			Path = @"HKEY_LOCAL_MACHINE\" + name;
		}

		/// <summary>Starts the program's window once the test has made its keys.</summary>
		public void Start()
		{
			Form = new MainForm();
			Form.Show();
		}

		public T Field<T>(string name)
		{
			return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
		}

		public void Click(string menu_item)
		{
			Field<MenuItem>(menu_item).PerformClick();
		}

		public TreeNode Node(string path)
		{
			TreeNodeCollection nodes = Field<TreeView>("treeView1").Nodes;
			TreeNode node = null;
			foreach (string part in path.Split('\\'))
			{
				node = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == part);
				if (node == null)
				{
					return null;
				}
				nodes = node.Nodes;
			}
			return node;
		}

		public void Select(string path)
		{
			Field<TreeView>("treeView1").SelectedNode = Node(path);
		}

		/// <summary>The list's rows as "name|type|data".</summary>
		public string[] Rows()
		{
			return Field<ListView>("listView1").Items.Cast<ListViewItem>()
				.Select(i => i.SubItems[0].Text + "|" + i.SubItems[1].Text + "|" + i.SubItems[2].Text).ToArray();
		}

		public void SelectRow(string name)
		{
			ListView list = Field<ListView>("listView1");
			list.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
		}

		public void Activate(string name)
		{
			SelectRow(name);
			typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(Field<ListView>("listView1"), new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Answers the next modal dialog: fills its text boxes in order (null leaves one as it is),
		/// or the file name box of a file dialog, then presses OK or Cancel.
		/// </summary>
		public void Answer(bool ok, params string[] texts)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != Form && f.Modal);
				if (dialog == null)
				{
					return;
				}
				timer.Stop();
				Dialog = dialog;
				Control[] boxes = All(dialog).Where(c => c is TextBox && c.Visible
					|| c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown).ToArray();
				for (int i = 0; i < texts.Length; i++)
				{
					if (texts[i] != null)
					{
						boxes[i].Text = texts[i];
					}
				}
				(ok ? dialog.AcceptButton : dialog.CancelButton).PerformClick();
			};
			timer.Start();
		}

		private static Control[] All(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))).ToArray();
		}

		public void Dispose()
		{
			if (Form != null && !Form.IsDisposed)
			{
				Form.Close();
			}
		}
	}
}
