// Stand-in for the OpenNETCF.Win32 registry classes, which no package registry serves and whose
// device registry is not on this machine. Only the members that MainForm calls are here; each call
// is handed to Mono's own registry (Microsoft.Win32), which keeps the keys and typed values on disk.

namespace OpenNETCF.Win32
{
	public enum RegistryValueKind
	{
		String = 1,
		Binary = 3,
		DWord = 4,
		MultiString = 7
	}

	public static class Registry
	{
		public static RegistryKey ClassesRoot
		{
			get { return new RegistryKey(Microsoft.Win32.Registry.ClassesRoot); }
		}
		public static RegistryKey CurrentUser
		{
			get { return new RegistryKey(Microsoft.Win32.Registry.CurrentUser); }
		}
		public static RegistryKey LocalMachine
		{
			get { return new RegistryKey(Microsoft.Win32.Registry.LocalMachine); }
		}
		public static RegistryKey Users
		{
			get { return new RegistryKey(Microsoft.Win32.Registry.Users); }
		}
	}

	public class RegistryKey
	{
		private Microsoft.Win32.RegistryKey key;

		internal RegistryKey(Microsoft.Win32.RegistryKey key)
		{
			this.key = key;
		}

		private static RegistryKey Wrap(Microsoft.Win32.RegistryKey key)
		{
			return key == null ? null : new RegistryKey(key);
		}

		public string Name
		{
			get { return key.Name; }
		}

		public int SubKeyCount
		{
			get { return key.SubKeyCount; }
		}

		public string[] GetSubKeyNames()
		{
			return key.GetSubKeyNames();
		}

		public string[] GetValueNames()
		{
			return key.GetValueNames();
		}

		public object GetValue(string name)
		{
			return key.GetValue(name);
		}

		public RegistryValueKind GetValueKind(string name)
		{
			return (RegistryValueKind)(int)key.GetValueKind(name);
		}

		public void SetValue(string name, object value)
		{
			key.SetValue(name, value);
		}

		public void SetValue(string name, object value, RegistryValueKind valueKind)
		{
			key.SetValue(name, value, (Microsoft.Win32.RegistryValueKind)(int)valueKind);
		}

		public RegistryKey OpenSubKey(string name)
		{
			return Wrap(key.OpenSubKey(name));
		}

		public RegistryKey OpenSubKey(string name, bool writable)
		{
			return Wrap(key.OpenSubKey(name, writable));
		}

		public RegistryKey CreateSubKey(string subkey)
		{
			return Wrap(key.CreateSubKey(subkey));
		}

		public void DeleteValue(string name)
		{
			key.DeleteValue(name);
		}

		public void DeleteSubKey(string subkey)
		{
			key.DeleteSubKey(subkey);
		}

		public void DeleteSubKeyTree(string subkey)
		{
			key.DeleteSubKeyTree(subkey);
		}

		public void Close()
		{
			key.Close();
		}
	}
}
