using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace App.Ui
{
	/// <summary>
	/// The session's settings, one group per concern. Load reads them from the registry under
	/// MainForm.AppSettingsKey (defaults where nothing is saved); Save saves them there. Every
	/// public field of a group is one registry value, a field holding an object is a subkey.
	/// </summary>
	public class ConnectionContext
	{
		private const string SessionKey = "Session";

		public class OptionsGroup
		{
			public bool ConfirmDownloads = true;
			public bool ShowProgress = true;
			public bool DeleteEnabled = true;
			public bool ShowLabels = true;
			public ToolBarBehavior.FilterMode Mode = ToolBarBehavior.FilterMode.All;
		}

		public class SoundEntry
		{
			public bool Enabled;
			public string Path;
			public string FilePath { get { return Path; } set { Path = value; } }
		}

		public class SoundsGroup
		{
			public SoundEntry StartSound = new SoundEntry();
			public SoundEntry StopSound = new SoundEntry();
			/// <summary>Played when a download is done.</summary>
			public SoundEntry RootEntry = new SoundEntry();
			/// <summary>Played when a download fails.</summary>
			public SoundEntry LeafEntry = new SoundEntry();
		}

		public class NotificationsGroup
		{
			public bool OnSuccess = true;
			public bool OnFailure = true;
		}

		public class PromptsGroup
		{
			public bool ConfirmRemoveAll = true;
		}

		public class Toggle
		{
			public bool Checked = true;
		}

		/// <summary>ge: start with the system.</summary>
		public class StartupGroup
		{
			public bool ge;
		}

		public class ExternalToolGroup
		{
			public string ProgramPath;
			public string Arguments;
		}

		public OptionsGroup Options = new OptionsGroup();
		public AppConfig Paths = new AppConfig();
		public ConnectionSettings Connections = new ConnectionSettings();
		public CompletionOptions Completion = new CompletionOptions();
		public SoundsGroup Sounds = new SoundsGroup();
		public NotificationsGroup Notifications = new NotificationsGroup();
		public PromptsGroup Prompts = new PromptsGroup();
		public Toggle ConfirmRemove = new Toggle();
		public Toggle CheckUpdates = new Toggle();
		public StartupGroup abg = new StartupGroup();
		public ExternalToolGroup ExternalTool = new ExternalToolGroup();
		/// <summary>The CredentialsPanel page's settings.</summary>
		public ListViewSizing Proxy = new ListViewSizing();
		public EntryList Entries = new EntryList();

		public static ConnectionContext Load()
		{
			return Load(MainForm.AppSettingsKey);
		}

		public static ConnectionContext Load(RegistryKey root)
		{
			ConnectionContext session = new ConnectionContext();
			using (RegistryKey key = root.OpenSubKey(SessionKey))
			{
				if (key != null)
				{
					ReadFields(key, session);
					using (RegistryKey entries = key.OpenSubKey("Entries"))
						session.Entries.Load(entries);
				}
			}
			return session;
		}

		public void Save()
		{
			Save(MainForm.AppSettingsKey);
		}

		public void Save(RegistryKey root)
		{
			using (RegistryKey key = root.CreateSubKey(SessionKey))
			{
				WriteFields(key, this);
				using (RegistryKey entries = key.CreateSubKey("Entries"))
					Entries.Save(entries);
			}
			root.Flush();
		}

		private static bool IsValue(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string);
		}

		private static void ReadFields(RegistryKey key, object target)
		{
			foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (IsValue(field.FieldType))
				{
					object value = key.GetValue(field.Name);
					if (value == null)
						continue;
					if (field.FieldType.IsEnum)
						field.SetValue(target, Enum.Parse(field.FieldType, value.ToString()));
					else
						field.SetValue(target, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
				}
				else if (field.FieldType != typeof(EntryList))
				{
					using (RegistryKey sub = key.OpenSubKey(field.Name))
					{
						if (sub != null && field.GetValue(target) != null)
							ReadFields(sub, field.GetValue(target));
					}
				}
			}
		}

		private static void WriteFields(RegistryKey key, object target)
		{
			foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object value = field.GetValue(target);
				if (IsValue(field.FieldType))
				{
					if (value == null)
						key.DeleteValue(field.Name, false);
					else
						key.SetValue(field.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
				}
				else if (value != null && field.FieldType != typeof(EntryList))
				{
					using (RegistryKey sub = key.CreateSubKey(field.Name))
						WriteFields(sub, value);
				}
			}
		}

		/// <summary>
		/// Copies every value of one session's groups into another's, as Save and Load would
		/// through the registry.
		/// </summary>
		public static void CopyFields(object from, object to)
		{
			foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (IsValue(field.FieldType))
					field.SetValue(to, field.GetValue(from));
				else if (field.GetValue(from) != null && field.GetValue(to) != null && field.FieldType != typeof(EntryList))
					CopyFields(field.GetValue(from), field.GetValue(to));
			}
		}

		internal static void ClearList(ArrayList list, int key1, int key2)
		{
			list.Clear();
		}
	}
}
