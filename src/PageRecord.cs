using System;
using System.Windows.Forms;
using System.Xml;

namespace App.Ui
{
	/// <summary>
	/// One record of the update server's reply: &lt;page kind="..."&gt; with the child elements
	/// path (product), title (version), author, summary, slug (download address).
	/// </summary>
	public class PageRecord
	{
		public PageKind Kind;
		public string Path;
		public string Title;
		public string Author;
		public string Summary;
		public string Slug;

		/// <summary>
		/// Returns null when the text is not a page record (not XML, another root, no known kind).
		/// </summary>
		public static PageRecord Parse(string text)
		{
			XmlDocument document = new XmlDocument();
			try {
				document.LoadXml(text);
			}catch(XmlException) {
				return null;
			}
			XmlElement root = document.DocumentElement;
			PageRecord record = new PageRecord();
			if(root.Name != "page" || !Enum.IsDefined(typeof(PageKind), root.GetAttribute("kind"))) {
				return null;
			}
			record.Kind = (PageKind)Enum.Parse(typeof(PageKind), root.GetAttribute("kind"));
			record.Path = ChildText(root, "path");
			record.Title = ChildText(root, "title");
			record.Author = ChildText(root, "author");
			record.Summary = ChildText(root, "summary");
			record.Slug = ChildText(root, "slug");
			return record;
		}

		static string ChildText(XmlElement root, string name) {
			XmlElement child = root[name];
			return child == null ? null : child.InnerText;
		}

		public enum PageKind : byte {
			Standard,
			Template,
			Redirect,
			Draft
		}

		internal static string GetAppIdentity(int key1, int key2)
		{
			switch (key2 ^ key1)
			{
				case 123:
					return Application.ProductVersion;
				default: // 124
					return Application.ExecutablePath;
			}
		}

		internal static ListView.ColumnHeaderCollection GetColumns(ListView listView, int key1, int key2)
		{
			return listView.Columns;
		}

		internal static int IndexOfText(string text, string value, int key1, int key2)
		{
			return text.IndexOf(value);
		}

		internal static void SetTabStop(Control control, bool value, int key1, int key2)
		{
			control.TabStop = value;
		}
	}
}
