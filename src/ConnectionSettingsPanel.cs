using System;
using System.Windows.Forms;

namespace App.Ui {
    public partial class ConnectionSettingsPanel: UserControl, IValueHolder {
        public const string InvalidFieldMessage = "The connection setting field is invalid.  Please enter a non-negative value to go on.";
        
        /// <summary>
        /// Values offered by the preset combo box, one per item after the first.
        /// </summary>
        protected readonly uint[] ChoiceValues;
        
        private ConnectionSettings settings;
        private MainForm2 ownerForm;

        public ConnectionSettingsPanel(ConnectionSettings settings, MainForm2 ownerForm) {
            this.settings = settings;
            this.ownerForm = ownerForm;
            // Line speeds in kbit/s of the presets between the first and the last (typed in) item.
            ChoiceValues = new uint[] { 14, 28, 33, 56, 64, 128, 256, 512, 768, 1544, 10000 };
            InitializeComponent();
            SetAppearance();
        }
        
        /// <summary>
        /// Shows the current settings in the controls.
        /// </summary>
        public new void Refresh() {
            SetAppearance();
        }
        
        /// <summary>
        /// Reads the count from the count combo box.  The last item is parsed from its text up to 'x'.
        /// A count above three is refused on restricted systems.
        /// </summary>
        /// <param name="message">
        /// Set when the count is refused.
        /// </param>
        private ushort GetLayerCount(ref string message) {
            ushort count = 1;
            // Every item but the last stands for its index plus one, so index 4 gives a count of
            // 5.
            if(countComboBox.SelectedIndex < countComboBox.Items.Count - 1) {
                count = (ushort)(countComboBox.SelectedIndex + 1);
            }
            else {
                // The last item's text is read up to its 'x', so "32x" gives 32. Text without an
                // 'x' makes Substring throw, and GetValue then shows its general message.
                count = ushort.Parse(countComboBox.Text.Substring(0, countComboBox.Text.IndexOf('x')));
            }
            if(count > 3 && ownerForm.GetMainForm().CurrentState == MainForm.PlatformKind.Restricted) {
                // The selection is pulled back to at most the third item before the exception
                // leaves.
                SelectCount();
                // A non-null message makes GetValue show the restriction dialog instead of the
                // general message box.
                message = DownloadItem.DecodeString(1853195557, 8);
                throw new Exception();
            }
            return count;
        }

        /// <summary>
        /// Fills the settings from the input controls.  On failure the offending control gets the focus,
        /// the error is shown and the exception is passed on.
        /// </summary>
        public object GetValue() {
            string message = null;
            Control current = null;
            try {
                // Each control is recorded before it is parsed, so the catch block focuses the one
                // whose input failed.
                current = valueTextBox;
                settings.Ⴅ = uint.Parse(valueTextBox.Text);

                current = firstValueTextBox;
                settings.Ⴍ = ushort.Parse(firstValueTextBox.Text);

                current = secondValueTextBox;
                settings.ip = ushort.Parse(secondValueTextBox.Text);

                current = thirdValueTextBox;
                settings.Ⴃ = ushort.Parse(thirdValueTextBox.Text);

                current = numberUpDown;
                // The up-down is limited to 1 to 9999, so this conversion always fits a ushort.
                settings.Ⴈ = decimal.ToUInt16(numberUpDown.Value);

                current = countComboBox;
                // The count is read last, so a refused count leaves the other fields already
                // written into the settings.
                settings.Ⴗ = GetLayerCount(ref message);
                return settings;
            }
            catch(Exception ex) {
                base.ActiveControl = current;
                if(message == null) {
                    MessageBox.Show(ownerForm, LabelText.DecodeString(966356053, 4), ownerForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else {
                    new ListAppender(ListAppender.Kind.Ⴓ).ShowDialog(ownerForm.GetMainForm());
                }
                throw ex;
            }
        }

        /// <summary>
        /// Reflects the contents of the settings object in the controls.
        /// </summary>
        private void SetAppearance() {
            SelectPreset();
            valueTextBox.Text = settings.Ⴅ.ToString();
            firstValueTextBox.Text = settings.Ⴍ.ToString();
            secondValueTextBox.Text = settings.ip.ToString();
            thirdValueTextBox.Text = settings.Ⴃ.ToString();
            numberUpDown.Value = settings.Ⴈ;
            SelectCount();
        }

        /// <summary>
        /// Selects the preset that matches the current value, if any.
        /// </summary>
        private void SelectPreset() {
            for(int i = 0; i < ChoiceValues.Length; i++) {
                if(settings.Ⴅ == ChoiceValues[i]) {
                    // Item 0 carries no value, so array index i maps to item i + 1. With no match
                    // the selection stays as it was.
                    presetComboBox.SelectedIndex = i + 1;
                    return;
                }
            }
        }

        /// <summary>
        /// Selects the count item for the current settings, limited to the third item on restricted systems.
        /// </summary>
        private void SelectCount() {
            // A count above 20 falls back to the first item. A count of 0 gives index -1, which
            // clears the selection.
            countComboBox.SelectedIndex = settings.Ⴗ > 20 ? 0 : settings.Ⴗ - 1;
            if(ownerForm.GetMainForm().CurrentState == MainForm.PlatformKind.Restricted && countComboBox.SelectedIndex > 2) {
                countComboBox.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// The last preset lets the value be typed in; any other preset but the first fills in its value.
        /// </summary>
        private void presetComboBox_SelectedIndexChanged(object sender, EventArgs e) {
            // Only the last item makes the value editable. The first item leaves both the text and
            // the read-only state as they are.
            if(presetComboBox.SelectedIndex == presetComboBox.Items.Count - 1) {
                valueTextBox.ReadOnly = false;
                return;
            }
            if(presetComboBox.SelectedIndex > 0) {
                valueTextBox.ReadOnly = true;
                // Item n shows ChoiceValues[n - 1], matching the mapping in SelectPreset.
                valueTextBox.Text = ChoiceValues[presetComboBox.SelectedIndex - 1].ToString();
            }
        }

        /// <summary>
        /// On restricted systems a count above the third item is refused and reset.
        /// </summary>
        private void countComboBox_SelectedIndexChanged(object sender, EventArgs e) {
            if(ownerForm.GetMainForm().CurrentState == MainForm.PlatformKind.Restricted && countComboBox.SelectedIndex > 2) {
                new ListAppender(ListAppender.Kind.Ⴓ).ShowDialog(ownerForm.GetMainForm());
                countComboBox.SelectedIndex = 2;
            }
        }

        internal static int GetMajorVersion(Version version, int key1, int key2)
        {
            return version.Major;
        }
    }
}
