namespace App.Ui
{
	public partial class ConnectionSettingsPanel
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.presetGroupBox = new System.Windows.Forms.GroupBox();
			this.unitLabel = new System.Windows.Forms.Label();
			this.valueTextBox = new System.Windows.Forms.TextBox();
			this.presetComboBox = new System.Windows.Forms.ComboBox();
			this.countLabel = new System.Windows.Forms.Label();
			this.countComboBox = new System.Windows.Forms.ComboBox();
			this.limitsGroupBox = new System.Windows.Forms.GroupBox();
			this.thirdValueTextBox = new System.Windows.Forms.TextBox();
			this.secondValueTextBox = new System.Windows.Forms.TextBox();
			this.firstValueTextBox = new System.Windows.Forms.TextBox();
			this.secondValueLabel = new System.Windows.Forms.Label();
			this.thirdValueLabel = new System.Windows.Forms.Label();
			this.firstValueLabel = new System.Windows.Forms.Label();
			this.numberGroupBox = new System.Windows.Forms.GroupBox();
			this.numberUpDown = new System.Windows.Forms.NumericUpDown();
			this.numberLabel = new System.Windows.Forms.Label();
			this.presetGroupBox.SuspendLayout();
			this.limitsGroupBox.SuspendLayout();
			this.numberGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numberUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// presetGroupBox
			// 
			this.presetGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
									this.unitLabel,
									this.valueTextBox,
									this.presetComboBox,
									this.countLabel,
									this.countComboBox});
			this.presetGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.presetGroupBox.Location = new System.Drawing.Point(10, 10);
			this.presetGroupBox.Name = CollectionTools.DecodeString(2003251157, 1);
			this.presetGroupBox.Size = new System.Drawing.Size(375, 85);
			this.presetGroupBox.TabIndex = 0;
			this.presetGroupBox.TabStop = false;
			this.presetGroupBox.Text = CollectionTools.DecodeString(2003250982, 6);
			// 
			// unitLabel
			// 
			this.unitLabel.Location = new System.Drawing.Point(340, 20);
			this.unitLabel.Name = ResourceLookup.DecodeString(1731759892, 2);
			this.unitLabel.Size = new System.Drawing.Size(25, 21);
			this.unitLabel.TabIndex = 2;
			this.unitLabel.Text = TextFormatter.DecodeString(612960587, 6);
			this.unitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// valueTextBox
			// 
			this.valueTextBox.Location = new System.Drawing.Point(235, 20);
			this.valueTextBox.Name = DownloadItem.DecodeString(1853195732, 5);
			this.valueTextBox.ReadOnly = true;
			this.valueTextBox.TabIndex = 1;
			this.valueTextBox.Text = DownloadItem.DecodeString(1853195566, 3);
			this.valueTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// presetComboBox
			// 
			this.presetComboBox.Items.AddRange(new object[] {
									TextFormatter.DecodeString(612960603, 8),
									ConnectionSettings2.DecodeString(1663503517, 8),
									DownloadItem.DecodeString(1853195765, 8),
									StringTable.DecodeString(1456255239, 6),
									AppStrings.DecodeString(1202914454, 7),
									ResourceLookup.DecodeString(1731759778, 5),
									CollectionTools.DecodeString(2003250958, 6),
									LabelText.DecodeString(966356447, 6),
									DialogHelper.DecodeString(1789268141, 4),
									DialogHelper.DecodeString(1789268146, 2),
									DialogHelper.DecodeString(1789268111, 8),
									DialogHelper.DecodeString(1789268121, 5),
									DialogHelper.DecodeString(1789268065, 8)});
			this.presetComboBox.Location = new System.Drawing.Point(10, 20);
			this.presetComboBox.MaxDropDownItems = 13;
			this.presetComboBox.Name = DownloadItem.DecodeString(1853195760, 5);
			this.presetComboBox.Size = new System.Drawing.Size(215, 21);
			this.presetComboBox.TabIndex = 0;
			this.presetComboBox.Text = TextFormatter.DecodeString(612960594, 1);
			this.presetComboBox.SelectedIndexChanged += new System.EventHandler(this.presetComboBox_SelectedIndexChanged);
			// 
			// countLabel
			// 
			this.countLabel.Font = new System.Drawing.Font(DownloadItem.DecodeString(1853195281, 6), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.countLabel.Location = new System.Drawing.Point(10, 50);
			this.countLabel.Name = ResourceLookup.DecodeString(1731759900, 5);
			this.countLabel.Size = new System.Drawing.Size(150, 20);
			this.countLabel.TabIndex = 2;
			this.countLabel.Text = ConnectionSettings2.DecodeString(1663503500, 1);
			this.countLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// countComboBox
			// 
			this.countComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.countComboBox.Items.AddRange(new object[] {
									DialogHelper.DecodeString(1789268065, 0),
									TextFormatter.DecodeString(612960638, 7),
									ConnectionSettings2.DecodeString(1663503543, 1),
									DownloadItem.DecodeString(1853195322, 2),
									StringTable.DecodeString(1456255233, 8),
									AppStrings.DecodeString(1202914477, 2),
									ResourceLookup.DecodeString(1731759787, 1),
									CollectionTools.DecodeString(2003250946, 6),
									LabelText.DecodeString(966356263, 7),
									LabelText.DecodeString(966356284, 1),
									LabelText.DecodeString(966356278, 1),
									LabelText.DecodeString(966356281, 8),
									LabelText.DecodeString(966356240, 4),
									LabelText.DecodeString(966356331, 5),
									LabelText.DecodeString(966356329, 1),
									LabelText.DecodeString(966356326, 4),
									LabelText.DecodeString(966356303, 8),
									LabelText.DecodeString(966356292, 5),
									LabelText.DecodeString(966356314, 1),
									LabelText.DecodeString(966356310, 3)});
			this.countComboBox.Location = new System.Drawing.Point(160, 50);
			this.countComboBox.MaxDropDownItems = 21;
			this.countComboBox.Name = LabelText.DecodeString(966356657, 6);
			this.countComboBox.Size = new System.Drawing.Size(176, 21);
			this.countComboBox.TabIndex = 3;
			this.countComboBox.SelectedIndexChanged += new System.EventHandler(this.countComboBox_SelectedIndexChanged);
			// 
			// limitsGroupBox
			// 
			this.limitsGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
									this.thirdValueTextBox,
									this.secondValueTextBox,
									this.firstValueTextBox,
									this.secondValueLabel,
									this.thirdValueLabel,
									this.firstValueLabel});
			this.limitsGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.limitsGroupBox.Location = new System.Drawing.Point(10, 105);
			this.limitsGroupBox.Name = StringTable.DecodeString(1456255249, 3);
			this.limitsGroupBox.Size = new System.Drawing.Size(375, 55);
			this.limitsGroupBox.TabIndex = 1;
			this.limitsGroupBox.TabStop = false;
			this.limitsGroupBox.Text = StringTable.DecodeString(1456255256, 6);
			// 
			// thirdValueTextBox
			// 
			this.thirdValueTextBox.Location = new System.Drawing.Point(333, 20);
			this.thirdValueTextBox.Name = TextFormatter.DecodeString(612960634, 4);
			this.thirdValueTextBox.Size = new System.Drawing.Size(32, 20);
			this.thirdValueTextBox.TabIndex = 5;
			this.thirdValueTextBox.Text = DownloadItem.DecodeString(1853195566, 3);
			// 
			// secondValueTextBox
			// 
			this.secondValueTextBox.Location = new System.Drawing.Point(193, 20);
			this.secondValueTextBox.Name = StringTable.DecodeString(1456255284, 4);
			this.secondValueTextBox.Size = new System.Drawing.Size(32, 20);
			this.secondValueTextBox.TabIndex = 4;
			this.secondValueTextBox.Text = DownloadItem.DecodeString(1853195566, 3);
			// 
			// firstValueTextBox
			// 
			this.firstValueTextBox.Location = new System.Drawing.Point(90, 20);
			this.firstValueTextBox.Name = TextFormatter.DecodeString(612960415, 5);
			this.firstValueTextBox.Size = new System.Drawing.Size(32, 20);
			this.firstValueTextBox.TabIndex = 3;
			this.firstValueTextBox.Text = DownloadItem.DecodeString(1853195557, 8);
			// 
			// secondValueLabel
			// 
			this.secondValueLabel.Location = new System.Drawing.Point(143, 20);
			this.secondValueLabel.Name = DialogHelper.DecodeString(1789268971, 2);
			this.secondValueLabel.Size = new System.Drawing.Size(48, 20);
			this.secondValueLabel.TabIndex = 2;
			this.secondValueLabel.Text = TextFormatter.DecodeString(612960442, 2);
			this.secondValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// thirdValueLabel
			// 
			this.thirdValueLabel.Location = new System.Drawing.Point(261, 20);
			this.thirdValueLabel.Name = DownloadItem.DecodeString(1853195553, 3);
			this.thirdValueLabel.Size = new System.Drawing.Size(70, 20);
			this.thirdValueLabel.TabIndex = 1;
			this.thirdValueLabel.Text = DialogHelper.DecodeString(1789268095, 0);
			this.thirdValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// firstValueLabel
			// 
			this.firstValueLabel.Location = new System.Drawing.Point(10, 20);
			this.firstValueLabel.Name = StringTable.DecodeString(1456255467, 0);
			this.firstValueLabel.Size = new System.Drawing.Size(78, 20);
			this.firstValueLabel.TabIndex = 0;
			this.firstValueLabel.Text = ConnectionSettings2.DecodeString(1663503534, 5);
			this.firstValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numberGroupBox
			// 
			this.numberGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
									this.numberUpDown,
									this.numberLabel});
			this.numberGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.numberGroupBox.Location = new System.Drawing.Point(10, 170);
			this.numberGroupBox.Name = StringTable.DecodeString(1456255188, 7);
			this.numberGroupBox.Size = new System.Drawing.Size(375, 55);
			this.numberGroupBox.TabIndex = 2;
			this.numberGroupBox.TabStop = false;
			this.numberGroupBox.Text = StringTable.DecodeString(1456255212, 2);
			// 
			// numberUpDown
			// 
			this.numberUpDown.Location = new System.Drawing.Point(317, 20);
			this.numberUpDown.Maximum = new decimal(new int[] {
									9999,
									0,
									0,
									0});
			this.numberUpDown.Minimum = new decimal(new int[] {
									1,
									0,
									0,
									0});
			this.numberUpDown.Name = StringTable.DecodeString(1456255111, 5);
			this.numberUpDown.Size = new System.Drawing.Size(48, 20);
			this.numberUpDown.TabIndex = 1;
			this.numberUpDown.Value = new decimal(new int[] {
									1,
									0,
									0,
									0});
			// 
			// numberLabel
			// 
			this.numberLabel.Location = new System.Drawing.Point(10, 20);
			this.numberLabel.Name = StringTable.DecodeString(1456255466, 8);
			this.numberLabel.Size = new System.Drawing.Size(310, 20);
			this.numberLabel.TabIndex = 0;
			this.numberLabel.Text = TextFormatter.DecodeString(612960453, 6);
			this.numberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ConnectionSettingsPanel
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
									this.numberGroupBox,
									this.limitsGroupBox,
									this.presetGroupBox});
			this.Name = DownloadItem.DecodeString(1853195337, 4);
			this.Size = new System.Drawing.Size(400, 350);
			this.presetGroupBox.ResumeLayout(false);
			this.limitsGroupBox.ResumeLayout(false);
			this.numberGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numberUpDown)).EndInit();
			this.ResumeLayout(false);
		}
		private System.Windows.Forms.GroupBox presetGroupBox;
		private System.Windows.Forms.ComboBox presetComboBox;
		private System.Windows.Forms.TextBox valueTextBox;
		private System.Windows.Forms.Label unitLabel;
		private System.Windows.Forms.GroupBox limitsGroupBox;
		private System.Windows.Forms.Label firstValueLabel;
		private System.Windows.Forms.Label thirdValueLabel;
		private System.Windows.Forms.Label secondValueLabel;
		private System.Windows.Forms.TextBox firstValueTextBox;
		private System.Windows.Forms.TextBox secondValueTextBox;
		private System.Windows.Forms.TextBox thirdValueTextBox;
		private System.Windows.Forms.Label countLabel;
		private System.Windows.Forms.ComboBox countComboBox;
		private System.Windows.Forms.Label numberLabel;
		private System.Windows.Forms.NumericUpDown numberUpDown;
		private System.Windows.Forms.GroupBox numberGroupBox;
	}
}
