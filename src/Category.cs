/*
 * Holds one category's name, extension list, target folder, kind and byte index. It also has thin
 * helpers that each set or read one property of a WinForms control.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace App.Ui
{
	public class Category
	{
		/// <summary>
		/// 255 is the byte value that marks a category with no index. Index starts at this value.
		/// </summary>
		public const byte Unassigned = 255;

		public string Name;
		public string[] Extensions;
		public string Folder;
		public ToolBarBehavior.EntryKind Kind = ToolBarBehavior.EntryKind.Default;
		/// <summary>
		/// A new category starts Unassigned, without an index.
		/// </summary>
		public byte Index = Unassigned;

		public Category()
		{
		}

		/// <summary>
		/// Returns true for any value and registry key, so callers never see a rejection here.
		/// </summary>
		public bool Validate(string value, RegistryKey key)
		{
			return true;
		}

		public bool IsComplete()
		{
			return true;
		}

		#region Control Helper Methods

		internal static void SetMultiSelect(ListView listView, bool value, int key1, int key2)
		{
			listView.MultiSelect = value;
		}

		internal static string GetNodeText(TreeNode node, int key1, int key2)
		{
			return node.Text;
		}

		internal static void SetToolTipText(ToolBarButton button, string text, int key1, int key2)
		{
			button.ToolTipText = text;
		}

		#endregion
	}
}
