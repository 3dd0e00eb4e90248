using System.Windows.Forms;

namespace App.Ui
{
	public class ToolBarBehavior
	{
		/// <summary>The kind of a category; Default for the ones the user adds.</summary>
		public enum EntryKind : byte
		{
			Default,
			Main,
			Secondary,
			Tertiary,
			Short,
			Extended
		}

		/// <summary>The kinds of the five built-in categories (ItemList.BuildCatalog).</summary>
		public static class CategoryKind
		{
			public const EntryKind Main = EntryKind.Main;
			public const EntryKind Secondary = EntryKind.Secondary;
			public const EntryKind Tertiary = EntryKind.Tertiary;
			public const EntryKind Short = EntryKind.Short;
			public const EntryKind Extended = EntryKind.Extended;
		}

		/// <summary>Which downloads the list shows; All (0) shows every one.</summary>
		public enum FilterMode
		{
			All,
			Visible,
			Hidden,
			Active
		}

		internal static void SetTag(Form form, object value, int key1, int key2)
		{
			form.Tag = value;
		}

		internal static void ResetListViewItem(ListViewItem row, int key1, int key2)
		{
			foreach (ListViewItem.ListViewSubItem cell in row.SubItems) cell.Text = string.Empty;
		}
	}
}
