/*
 * Keeps an ordered list of file categories and stores it in the registry. Each category has a
 * name, a set of file-name patterns, a target folder and a kind. AddEntry keeps the list sorted by
 * each entry's Index, and both Load and BuildCatalog build their lists through it. Save writes the
 * list back under a fixed subkey of the settings key. FindCategory then picks the first category
 * in that order whose pattern matches a file name.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;

namespace App.Ui
{
    public class ItemList
    {
        private const string CategoriesKey = "Categories";
        /// <summary>
        /// Kept sorted by Category.Index. The same object is also the lock that AddEntry and Save
        /// take.
        /// </summary>
        protected System.Collections.ArrayList items;
        public System.Collections.ArrayList Items { get { return items; } }

        public ItemList()
        {
            items = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Insertion sort step. The entry goes before the first item whose Index is strictly
        /// greater, so an entry that ties with existing ones lands after them. For example, adding
        /// Index 2 to items with Index 1 and 3 inserts it at position 1.
        /// </summary>
        public void AddEntry(Category entry)
        {
            lock(items)
            {
	            for (int i = 0; i < Items.Count; i++)
		            if (entry.Index < ((Category)Items[i]).Index)
		            {
			            // Unassigned means the entry has no position yet, so it takes the slot it
			            // lands in as its Index.
			            if (entry.Index == Category.Unassigned) entry.Index = (byte)i;
			            Items.Insert(i, entry);
			            return;
		            }

	            // No item had a larger Index, so the entry is appended, and an unassigned one
	            // takes the next position as its Index.
	            if (entry.Index == Category.Unassigned)
		            entry.Index = (byte)Items.Count;

	            Items.Add(entry);
            }
        }

        /// <summary>
        /// The saved categories, or the five of BuildCatalog when none were ever saved.
        /// </summary>
        public static ItemList Load()
        {
            return Load(MainForm.AppSettingsKey);
        }

        /// <summary>
        /// Returns the default catalog when the subkey is absent. Otherwise each subkey becomes one
        /// category, and missing values fall back to an empty pattern, the Default kind and Index
        /// 255.
        /// </summary>
        public static ItemList Load(RegistryKey root)
        {
            using (RegistryKey key = root.OpenSubKey(CategoriesKey))
            {
                if (key == null)
                    return BuildCatalog();
                ItemList list = new ItemList();
                // Save names subkeys "000", "001", and so on, so sorting restores save order.
                // AddEntry still re-sorts by Index.
                string[] names = key.GetSubKeyNames();
                Array.Sort(names);
                foreach (string name in names)
                    using (RegistryKey sub = key.OpenSubKey(name))
                    {
                        Category category = new Category();
                        category.Name = (string)sub.GetValue("Name");
                        // Patterns are stored newline-joined. A missing value splits to a single
                        // empty pattern, not an empty array.
                        category.Extensions = ((string)sub.GetValue("Extensions", "")).Split('\n');
                        category.Folder = (string)sub.GetValue("Folder");
                        // Enum.Parse throws ArgumentException on an unknown kind name. byte.Parse
                        // throws on text that is not a number from 0 to 255.
                        category.Kind = (ToolBarBehavior.EntryKind)Enum.Parse(typeof(ToolBarBehavior.EntryKind), (string)sub.GetValue("Kind", "Default"));
                        category.Index = byte.Parse((string)sub.GetValue("Index", "255"));
                        list.AddEntry(category);
                    }
                return list;
            }
        }

        /// <summary>
        /// Saves the categories, replacing the ones saved before.
        /// </summary>
        public void Save()
        {
            Save(MainForm.AppSettingsKey);
        }

        /// <summary>
        /// Replaces the whole saved tree so that categories removed from the list do not survive.
        /// Null strings are written as empty strings, so they load back as "" rather than null.
        /// </summary>
        public void Save(RegistryKey root)
        {
            lock(items)
            {
                // The false argument means a missing subkey is not an error.
                root.DeleteSubKeyTree(CategoriesKey, false);
                using (RegistryKey key = root.CreateSubKey(CategoriesKey))
                    for (int i = 0; i < items.Count; i++)
                        using (RegistryKey sub = key.CreateSubKey(i.ToString("D3")))
                        {
                            Category category = (Category)items[i];
                            sub.SetValue("Index", category.Index.ToString());
                            sub.SetValue("Name", category.Name ?? "");
                            sub.SetValue("Extensions", string.Join("\n", category.Extensions ?? new string[0]));
                            sub.SetValue("Folder", category.Folder ?? "");
                            sub.SetValue("Kind", category.Kind.ToString());
                        }
            }
            // Flush commits the registry writes to storage without waiting for the key to close.
            // It runs after the lock is released.
            root.Flush();
        }

        public bool IsValid()
        {
        	return true;
        }

        public static string ToForwardSlashes(string path)
        {
            return LabelText.UseSeparator(path, '/');
        }

        public static string ToBackslashes(string path)
        {
            return LabelText.ApplySeparator(path, System.IO.Path.DirectorySeparatorChar);
        }

        public static string ToRelativePath(string path)
        {
            return LabelText.MakeRelative(path, '/');
        }

        /// <summary>
        /// The file name is first converted to forward slashes. Each pattern is then normalized
        /// through two helpers and tested against it, and the search stops at the first hit.
        /// </summary>
        public static bool MatchesAnyPattern(string fileName, Category category)
        {
            bool matches = false;
            string path = ToForwardSlashes(fileName);
            foreach (string pattern in category.Extensions)
                if (CharValidator.IsMatch(CategoryForm.NormalizeText(SocketWebResponse.CleanText(pattern, 602, 533), 575, 562), path, 199, 129))
                {
                    matches = true;
                    break;
                }
            return matches;
        }

        /// <summary>
        /// The first category one of whose patterns matches the name; patterns are lower-cased,
        /// so the name is too.
        /// </summary>
        public static Category FindCategory(string name, ItemList list)
        {
            if (name == null || list == null)
                return null;
            // Items are in Index order, so when several categories match, the one with the lower
            // Index wins. Categories without patterns are skipped.
            foreach (Category category in list.Items)
            {
                try
                {
                    if (category.Extensions != null && MatchesAnyPattern(name.ToLower(), category))
                        return category;
                }
                catch (ArgumentException)
                {
                    // A typed pattern that is no valid expression (like "*.zip") matches nothing.
                }
            }
            return null;
        }
        
        /// <summary>
        /// Builds the five default categories under the configured base folder. Because each goes
        /// through AddEntry, call order decides their positions when their indices tie.
        /// </summary>
        static public ItemList BuildCatalog()
        {
            string root = AppConfig.BaseFolder;
            ItemList list = new ItemList();
            list.AddEntry(CreateMainDefinition(root));
            list.AddEntry(CreateSecondaryDefinition(root));
            list.AddEntry(CreateTertiaryDefinition(root));
            list.AddEntry(CreateShortDefinition(root));
            list.AddEntry(CreateExtendedDefinition(root));
            return list;
        }

        /// <summary>
        /// Each Create method fills in a name, a pattern list, a folder and a kind.
        /// </summary>
        public static Category CreateMainDefinition(string root)
        {
            Category category = new Category();
            category.Name = ResourceLookup.DecodeString(1731759714, 8);
            category.Extensions = new string[14] { DownloadItem.DecodeString(1853195900, 4), StringTable.DecodeString(1456255793, 1), AppStrings.DecodeString(1202915079, 6), ResourceLookup.DecodeString(1731759112, 2), CollectionTools.DecodeString(2003250618, 6), TextFormatter.DecodeString(612960645, 5), DialogHelper.DecodeString(1789269646, 3), TextFormatter.DecodeString(612960771, 8), ConnectionSettings2.DecodeString(1663504189, 8), ConnectionSettings2.DecodeString(1663504167, 8), ConnectionSettings2.DecodeString(1663504167, 6), ConnectionSettings2.DecodeString(1663504348, 7), ConnectionSettings2.DecodeString(1663504344, 5), ConnectionSettings2.DecodeString(1663504337, 6) };
            // The folder is derived from the root, a fixed segment and the category name, so Name
            // must be assigned before this line.
            category.Folder = TextFormatter.BuildFolderPath(root, AppStrings.DecodeString(1202914386, 6), category.Name, 441, 423);
            category.Kind = ToolBarBehavior.CategoryKind.Main;
            return category;
        }

        public static Category CreateSecondaryDefinition(string root)
        {
            Category category = new Category();
            category.Name = AppStrings.DecodeString(1202915099, 4);
            category.Extensions = new string[6] { DownloadItem.DecodeString(1853195911, 2), StringTable.DecodeString(1456255794, 8), AppStrings.DecodeString(1202915094, 5), ResourceLookup.DecodeString(1731759184, 8), CollectionTools.DecodeString(2003250610, 5), LabelText.DecodeString(966356967, 1) };
            // As in the main definition, the folder path depends on the name set two lines above.
            category.Folder = TextFormatter.BuildFolderPath(root, AppStrings.DecodeString(1202914386, 6), category.Name, 784, 782);
            category.Kind = ToolBarBehavior.CategoryKind.Secondary;
            return category;
        }

        public static Category CreateTertiaryDefinition(string root)
        {
            Category category = new Category();
            category.Name = StringTable.DecodeString(1456255801, 5);
            category.Extensions = new string[10] { TextFormatter.DecodeString(612960784, 1), ConnectionSettings2.DecodeString(1663504329, 0), DownloadItem.DecodeString(1853195936, 7), StringTable.DecodeString(1456255685, 1), AppStrings.DecodeString(1202915112, 2), ResourceLookup.DecodeString(1731759178, 8), CollectionTools.DecodeString(2003250571, 2), LabelText.DecodeString(966356961, 1), DialogHelper.DecodeString(1789269571, 6), DialogHelper.DecodeString(1789269596, 7) };
            // Uses a different fixed segment than the main and secondary definitions, with the
            // name appended last.
            category.Folder = TextFormatter.BuildFolderPath(root, AppStrings.DecodeString(1202914389, 1), category.Name, 89, 71);
            category.Kind = ToolBarBehavior.CategoryKind.Tertiary;
            return category;
        }

        public static Category CreateShortDefinition(string root)
        {
            Category category = new Category();
            category.Name = DownloadItem.DecodeString(1853195960, 1);
            // The only default category with a single pattern.
            category.Extensions = new string[1] { TextFormatter.DecodeString(612960799, 8) };
            category.Folder = TextFormatter.BuildFolderPath(root, AppStrings.DecodeString(1202914384, 4), category.Name, 702, 672);
            category.Kind = ToolBarBehavior.CategoryKind.Short;
            return category;
        }

        public static Category CreateExtendedDefinition(string root)
        {
            Category category = new Category();
            category.Name = ConnectionSettings2.DecodeString(1663504375, 5);
            category.Extensions = new string[16] { LabelText.DecodeString(966356987, 1), DialogHelper.DecodeString(1789269588, 4), TextFormatter.DecodeString(612960789, 8), ConnectionSettings2.DecodeString(1663504283, 5), DownloadItem.DecodeString(1853194508, 1), StringTable.DecodeString(1456255712, 3), AppStrings.DecodeString(1202915110, 6), ResourceLookup.DecodeString(1731759182, 3), CollectionTools.DecodeString(2003250565, 6), CollectionTools.DecodeString(2003250562, 4), CollectionTools.DecodeString(2003250587, 3), CollectionTools.DecodeString(2003250582, 4), CollectionTools.DecodeString(2003250583, 3), CollectionTools.DecodeString(2003250667, 5), CollectionTools.DecodeString(2003250664, 8), CollectionTools.DecodeString(2003250680, 2) };
            // The folder again follows from the root, a fixed segment and the name assigned above.
            category.Folder = TextFormatter.BuildFolderPath(root, AppStrings.DecodeString(1202914390, 2), category.Name, 1017, 999);
            category.Kind = ToolBarBehavior.CategoryKind.Extended;
            return category;
        }

        internal static void BeginTreeUpdate(TreeView tree, int firstKey, int secondKey)
        {
            while ((secondKey ^ firstKey) != 99)
            {
            }
            // Suspends redrawing of the tree until a matching EndUpdate, so bulk node changes
            // paint once.
            tree.BeginUpdate();
        }

        internal static void ReleaseMonitor(object target, int firstKey, int secondKey)
        {
            while ((secondKey ^ firstKey) != 99)
            {
            }
            // Monitor.Exit throws SynchronizationLockException unless the calling thread holds the
            // lock on target.
            Monitor.Exit(target);
        }

        internal static string RuntimeDirectory(int firstKey, int secondKey)
        {
            while ((secondKey ^ firstKey) != 58)
            {
            }
            // Returns the directory of the running common language runtime installation.
            return RuntimeEnvironment.GetRuntimeDirectory();
        }

        internal static void SetListSorting(ListView list, SortOrder order, int firstKey, int secondKey)
        {
            while ((secondKey ^ firstKey) != 37)
            {
            }
            // Setting Sorting to anything but None makes the ListView re-sort its items at once.
            list.Sorting = order;
        }

        internal static System.Drawing.Rectangle GetScreenWorkArea(System.Windows.Forms.Control control, int firstKey, int secondKey)
        {
            while ((secondKey ^ firstKey) != 117)
            {
            }
            // Returns the working area of the screen that holds the largest part of the control,
            // which excludes taskbars and docked bars.
            return Screen.GetWorkingArea(control);
        }
    }
}
