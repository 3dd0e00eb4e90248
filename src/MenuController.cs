/*
 * Routes menu clicks from the main form: the categories and status bar items flip their own check
 * mark and show or hide the matching view, and every other sender is handled as a sort choice.
 * SelectSortSlot unchecks the sort menu's items, checks the chosen one and re-sorts through the
 * form's item manager. The status bar path also saves the form's filter after each change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace App.Ui
{
	public class MenuController : IEventListener
	{
		protected MainForm MainForm;

		public MenuController(MainForm mainForm)
		{
			this.MainForm = mainForm;
		}

		public void OnEvent(object sender, EventArgs e)
		{
			if (sender == this.MainForm.CategoriesMenuItem)
			{
				// Passing true flips the check mark first; passing false would only sync
				// visibility to the current check state.
				this.SetTreeVisible(true);
			}
			else if (sender == this.MainForm.StatusBarMenuItem)
			{
				this.SetStatusBarVisible(true);
			}
			else
			{
				// Any other sender reaches SelectSortSlot, which casts it to MenuItem, so a
				// non-menu sender throws there.
				this.SelectSortSlot(sender);
			}

		}

		public void SelectSortSlot(object selected)
		{
			// Clearing every listed item before checking the chosen one leaves a single sort
			// choice marked.
			foreach (MenuItem slotItem in TextFormatter.GetMenuItems(this.MainForm.SortMenuItem, 593, 591))
			{
				AppStrings.SetMenuItemChecked(slotItem, false, 698, 731);
			}

			AppStrings.SetMenuItemChecked((MenuItem)selected, true, 834, 803);

			// The sort slot comes from the form, not from the clicked item.
			this.MainForm.GetItemManager().SortBySlot(this.MainForm.GetSelectedSlot());
		}

		public void SetTreeVisible(bool toggle)
		{
			MenuItem item = this.MainForm.CategoriesMenuItem;
			if (toggle)
			{
				AppStrings.SetMenuItemChecked(item, !ViewHelpers.IsMenuItemChecked(item, 1012, 999), 43, 74);
			}

			this.MainForm.CategoryTree.Visible = item.Checked;
		}

		public void SetStatusBarVisible(bool toggle)
		{
			MenuItem item = this.MainForm.StatusBarMenuItem;
			if (toggle)
			{
				AppStrings.SetMenuItemChecked(item, !ViewHelpers.IsMenuItemChecked(item, 729, 714), 315, 346);
			}

			this.MainForm.GetStatusBar().Visible = ViewHelpers.IsMenuItemChecked(item, 642, 657);
			this.MainForm.GetFilter().Save();

		}

		internal static void AddTextChangedHandler(Control control, EventHandler handler, int key1, int key2)
		{
			// Each call adds the handler again, so calling twice for one control runs it twice per
			// change.
			control.TextChanged += handler;
		}

		internal static void DisposeImage(Image image, int key1, int key2)
		{
			image.Dispose();
		}
	}
}
