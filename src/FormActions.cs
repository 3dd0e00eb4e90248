/*
 * Handles the main form's Help-menu commands: opening help, the website, the purchase page or the
 * version page, checking for updates, and showing the About and registration dialogs. The owner
 * form routes menu clicks to OnEvent, which matches the sender against the owner's menu items and
 * runs the chosen action. The launch-based actions catch and discard exceptions, so a failed
 * launch leaves the UI unchanged. The purchase-page and website actions are static, so other forms
 * can call them without an instance.
 */
using System;
using System.Windows.Forms;

namespace App.Ui
{
    public class FormActions : IEventListener
    {
        /// <summary>
        /// The main form whose menu items identify the sender in OnEvent and which owns the dialogs
        /// opened here.
        /// </summary>
        protected MainForm owner;

        public FormActions(MainForm owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Compares the sender by reference against each menu item in turn and runs the first
        /// match; a sender matching none of them is ignored.
        /// </summary>
        public void OnEvent(object sender, EventArgs e)
        {
            if (sender == this.owner.HelpMenuItem)
                this.ShowHelp();
            else if (sender == this.owner.HomePageMenuItem)
                OpenWebsite();
            else if (sender == this.owner.UpdateMenuItem)
                this.CheckForUpdates();
            else if (sender == this.owner.AboutMenuItem)
                this.ShowAbout();
            else if (sender == this.owner.VersionPageMenuItem)
                this.OpenVersionPage();
            else if (sender == this.owner.PurchaseMenuItem)
                OpenPurchasePage();
            else if (sender == this.owner.RegisterMenuItem)
                this.ShowRegistration();
        }

        /// <summary>
        /// SettingsForm's link button also calls this, which is why it needs no owner.
        /// </summary>
        public static void OpenPurchasePage()
        {
            try
            {
                ListInserter.Launch(StringTable.DecodeString(1456256514, 0), 498, 509);
            }
            catch (Exception) { }
        }

        public void ShowRegistration()
        {
            SettingsForm form = new SettingsForm();
            DialogHelper.ShowForm(form, this.owner, 182, 234);
        }

        public void ShowHelp()
        {
            try
            {
                // The launched target is a path built by joining the program folder with a
                // resource string.
                ListInserter.Launch(EntryList.Entry.JoinStrings(MainForm.GetProgramFolder(), ResourceLookup.DecodeString(1731758482, 1), 682, 718), 697, 694);
            }
            catch (Exception) { }
        }

        public static void OpenWebsite()
        {
            try
            {
                ListInserter.Launch(EntryList.Entry.JoinStrings(TextFormatter.DecodeString(612961976, 5), MainForm.DescribeKind(MainForm.PlatformKind.Website), 259, 359), 1017, 1014);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The flag is passed straight to UpdateChecker; CheckForUpdates passes false. The check
        /// reports the owner's product version and a description of its current state.
        /// </summary>
        public void StartUpdateCheck(bool flag)
        {
            new UpdateChecker(UpdateChecker.DialogIcon.Information, ResourceLookup.DecodeString(1731758732, 0), ListViewSizing.GetProductVersion(this.owner, 786, 818), MainForm.DescribeKind(this.owner.CurrentState), flag).Start();
        }

        public void CheckForUpdates()
        {
            this.StartUpdateCheck(false);
        }

        public void ShowAbout()
        {
            // Modal and owned by the main form, so this call blocks until the About form closes.
            new AboutForm(this.owner).ShowDialog(this.owner);
        }

        public void OpenVersionPage()
        {
            try
            {
                ListInserter.Launch(TextFormatter.Combine(ResourceLookup.DecodeString(1731758467, 4), this.owner.AppVersion, LabelText.DecodeString(966353931, 3), 619, 629), 984, 983);
            }
            catch
            {
                // Fallback: if launching the version-specific address throws, a second fixed
                // target is launched instead, and a failure there is also discarded.
                try
                {
                    ListInserter.Launch(CollectionTools.DecodeString(2003249518, 2), 20, 27);
                }
                catch { }
            }
        }

        internal static void SetMenuText(MenuItem item, string text, int check1, int check2)
        {
            item.Text = text;
        }
    }
}
