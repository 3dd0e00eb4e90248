/*
 * A custom-drawn tool-bar with thirteen buttons. The constructor sets the image list, creates and
 * configures the buttons through InitializeButtons, turns on user painting and hooks up the mouse
 * handlers. The mouse handlers use FindButtonAt to track which button is hovered or pressed, and
 * they repaint only when that changes. OnPaint then hands each button to DrawButton with flags for
 * its state. DrawButton picks the image, frame and label, and reads the label option from the main
 * form's session state, which SetLabelsVisible also writes before refreshing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace App.Ui
{
    /// <summary>
    /// Represents the tool-bar on the top of the form that contains the buttons.
    /// </summary>
    /// <remarks>
    /// Uses Custom Drawing. See the <see cref="OnPaint"/> method.
    /// </remarks>
    public class ModeToolBar : ToolBar
    {
        /// <summary>
        /// These button fields are created in InitializeButtons, not where they are declared. They
        /// are added to Buttons in numeric order (First to Thirteenth), and each button's
        /// ImageIndex equals its zero-based position, 0 to 12.
        /// </summary>
        public ToolBarButton FirstButton;

        public ToolBarButton SecondButton;

        public ToolBarButton ThirdButton;

        public ToolBarButton FifthButton;

        public ToolBarButton EighthButton;

        public ToolBarButton NinthButton;

        public ToolBarButton TenthButton;

        public ToolBarButton EleventhButton;

        public ToolBarButton ThirteenthButton;

        public ToolBarButton FourthButton;

        public ToolBarButton SixthButton;

        public ToolBarButton SeventhButton;

        public ToolBarButton TwelfthButton;

        /// <summary>
        /// Holds a reference to the main form.
        /// </summary>
        private MainForm mainForm;

        /// <summary>
        /// The button that the mouse is over.
        /// </summary>
        private ToolBarButton hoveredButton;

        /// <summary>
        /// The button that the mouse has been pressed on.
        /// </summary>
        private ToolBarButton pressedButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModeToolBar"/> class.
        /// </summary>
        /// <param name="form">Represents the parent form (<see cref="MainForm"/>).</param>
        public ModeToolBar(MainForm form)
        {
            // DrawButton and SetLabelsVisible both read options through mainForm, so it must be
            // set before the first paint.
            mainForm = form;
            // The image list is set before the buttons are created. DrawButton indexes the images
            // from this list by ImageIndex and by ImageIndex + 13. A hovered last button (index
            // 12) therefore reads image 25.
            UiHelpers.SetImageList(this, form.StatusImages, 632, 552);
            this.InitializeButtons();
            // UserPaint makes OnPaint do all the drawing. AllPaintingInWmPaint skips the separate
            // background-erase message, and DoubleBuffer draws off-screen first, which together
            // reduce flicker on the frequent hover repaints.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            // Mouse move and mouse down are routed through helper calls, while mouse up and mouse
            // leave below are attached directly to the events.
            ControlStyler.AddMouseMoveHandler(this, new MouseEventHandler(this.HandleButtonHover), 315, 332);
            HashUtilities.AddMouseDownHandler(this, new MouseEventHandler(this.HandleButtonPress), 652, 647);
            MouseUp += new MouseEventHandler(this.HandleMouseUp);
            MouseLeave += new EventHandler(this.HandleMouseLeave);
        }

        /// <summary>
        /// Resets the hovered and the pressed button.
        /// </summary>
        protected void HandleMouseLeave(object sender, EventArgs e)
        {
            // Both states are cleared, so no button stays highlighted or pressed-looking after the
            // pointer leaves the bar.
            this.pressedButton = null;
            this.hoveredButton = null;
            ControlUpdater.Redraw(this, 19, 89);
        }

        /// <summary>
        /// Resets the pressed button.
        /// </summary>
        protected void HandleMouseUp(object sender, MouseEventArgs e)
        {
            // Only the pressed state is cleared: the pointer is still over the bar, so the hovered
            // button keeps its highlight.
            this.pressedButton = null;
            ControlUpdater.Redraw(this, 789, 863);
        }

        protected void HandleButtonHover(object sender, MouseEventArgs e)
        {
            ToolBarButton button;

            // Repaints only when the button under the pointer changes, so moving within one button
            // costs no repaint. Over a gap FindButtonAt returns null, which clears the hover.
            if ((button = this.FindButtonAt(e.X)) != this.hoveredButton)
            {
                this.hoveredButton = button;
                this.Refresh();
            }
        }

        protected void HandleButtonPress(object sender, MouseEventArgs e)
        {
            ToolBarButton button;

            // Same change test as hovering: pressing again on the already-pressed button causes no
            // repaint.
            if ((button = this.FindButtonAt(e.X)) != this.pressedButton)
            {
                this.pressedButton = button;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets the button (represented by a <see cref="ToolBarButton"/>) from the toolbar that is under the specified
        /// X coordinate.
        /// </summary>
        /// <param name="x">The X coordinate.</param>
        /// <returns>The <see cref="ToolBarButton"/> under the specified coordinate, or null if there is none.</returns>
        public ToolBarButton FindButtonAt(int x)
        {
            Rectangle bounds;

            // Only the X coordinate is tested, which works because the bar is kept to one row
            // (Wrappable is false). Buttons are scanned in collection order, and the first match
            // wins.
            foreach (ToolBarButton button in Buttons)
            {
                bounds = button.Rectangle; //Gets a rectangle representation of the coordinates and size of the button.

                // Both edges are inclusive. For a button with Left 40 and Width 40, x from 40
                // through 80 matches. If the next button starts at 80, x = 80 is given to this
                // earlier one.
                if (bounds.Left <= x && x <= bounds.Left + bounds.Width)
                {
                    return button;
                }
            }

            // Reached when x lies outside every button or the collection is empty.
            return null;
        }

        /// <summary>
        /// Paint event. Paints the tool-bar, along with the buttons.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> object that contains the event data.</param>
        /// <remarks>
        /// This method uses Custom Drawing. The pressed and the hovered button are drawn with their own look.
        /// The buttons are drawn by using the <see cref="DrawButton"/> method.
        /// </remarks>
        protected override void OnPaint(PaintEventArgs e)
        {
            foreach (ToolBarButton button in Buttons) //Iterates through the buttons
            {
                // Pressed takes priority over hovered, so DrawButton never receives both flags as
                // true.
                if (this.pressedButton == button)
                    this.DrawButton(e.Graphics, button, false, true);
                else if (this.hoveredButton == button)
                    this.DrawButton(e.Graphics, button, true, false);
                else
                    this.DrawButton(e.Graphics, button, false, false);
            }
        }

        /// <summary>
        /// Draws a single tool-bar button.
        /// </summary>
        /// <param name="g">The <see cref="Graphics"/> object to draw the button on.</param>
        /// <param name="button">The <see cref="ToolBarButton"/> to draw.</param>
        /// <param name="hovered">true if the mouse is over the button, otherwise, false.</param>
        /// <param name="pressed">true if the mouse has been pressed on the button, otherwise, false.</param>
        protected void DrawButton(Graphics g, ToolBarButton button, bool hovered, bool pressed)
        {
            int imageX, imageY;
            Image image;
            Rectangle bounds;
            StringFormat format;
            int textX, textY;

            // The normal image for the button. It may be swapped below for the hover image, and
            // whichever one is current is disposed at the end.
            image = ControlStyler.GetImages(this.ImageList, 627, 546)[button.ImageIndex];
            bounds = button.Rectangle;
            // Centres the image horizontally. For example, X 100, Width 50 and a 32-pixel image
            // give 100 + (50 - 32) / 2 = 109. The image top is fixed at 3, and labels sit at 47,
            // inside the bar's height of 65.
            imageX = bounds.X + (bounds.Width - image.Width) / 2;
            imageY = 3;
            format = new StringFormat();
            format.Alignment = StringAlignment.Center;

            if (button.Enabled)
            {
                textX = bounds.X;
                textY = 47;

                // A hovered button gets a flat frame, drawn before any pushed frame so the pushed
                // frame lands on top.
                if (hovered)
                    EntryList.DrawButtonState(g, button.Rectangle, ButtonState.Flat, 542, 593);

                // Pressed buttons and pushed toggle buttons share the sunken look. A pushed toggle
                // is drawn as Checked, a merely pressed one as Pushed.
                if (pressed || MenuStateController.IsButtonPushed(button, 911, 958))
                {
                    if (MenuStateController.IsButtonPushed(button, 744, 729))
                        EntryList.DrawButtonState(g, button.Rectangle, ButtonState.Checked, 423, 488);
                    else
                        EntryList.DrawButtonState(g, button.Rectangle, ButtonState.Pushed, 47, 96);

                    // Shifts image and label one pixel right and down so the content appears
                    // pressed in.
                    imageX++;
                    imageY++;
                    textX++;
                    textY++;
                }

                // A button that is hovered or pressed but not pushed uses the alternate image 13
                // slots further on. The first image is disposed before the reference is replaced.
                if (!MenuStateController.IsButtonPushed(button, 234, 219) && (hovered || pressed))
                {
                    image.Dispose();
                    image = ControlStyler.GetImages(this.ImageList, 177, 224)[button.ImageIndex + 13];
                }

                g.DrawImage(image, imageX, imageY);
                // Labels are drawn only when the session option is on, in the parent's fore
                // colour, centred across the button width.
                if (mainForm.GetSessionState().Options.ShowLabels)
                    using (SolidBrush brush = new SolidBrush(this.Parent.ForeColor))
                        g.DrawString(button.Text, this.Font, brush,
                                    new Rectangle(textX, textY, bounds.Width, this.Font.Height), format);
            }
            else
            {
                // Disabled buttons skip all frames, offsets and the alternate image. The base
                // image is greyed against the parent's back colour, and the label is drawn in the
                // disabled style at the unshifted position.
                ControlPaint.DrawImageDisabled(g, image, imageX, imageY, this.Parent.BackColor);
                if (mainForm.GetSessionState().Options.ShowLabels)
                    ControlPaint.DrawStringDisabled(g, button.Text, this.Font, Color.White,
                                    new Rectangle(bounds.X, 47, bounds.Width, this.Font.Height), format);
            }

            image.Dispose();
            format.Dispose();
        }

        public void SetLabelsVisible(bool visible)
        {
            // Writes the option that DrawButton reads, so the Refresh at the end redraws every
            // label in or out.
            mainForm.GetSessionState().Options.ShowLabels = visible;
            // Keeps the twelfth button, which is a toggle, pushed exactly when labels are shown.
            ConnectionSettings2.SetPushed(this.TwelfthButton, visible, 988, 955);
            // The tooltip combines the current mode with one of two texts, chosen by visible.
            this.TwelfthButton.ToolTipText = TextFormatter.Format(DownloadItem.Decode(1853197478, (byte)4), mainForm.GetSessionState().Options.Mode.ToString(), visible ? ConnectionSettings2.DecodeString(1663501695, (byte)0) : DialogHelper.Decode(1789270834, (byte)8), 411,
                        389);
            Refresh();
        }

        private void InitializeButtons()
        {
            FirstButton = new ToolBarButton();
            SecondButton = new ToolBarButton();
            ThirdButton = new ToolBarButton();
            FourthButton = new ToolBarButton();
            FifthButton = new ToolBarButton();
            SixthButton = new ToolBarButton();
            SeventhButton = new ToolBarButton();
            EighthButton = new ToolBarButton();
            NinthButton = new ToolBarButton();
            TenthButton = new ToolBarButton();
            EleventhButton = new ToolBarButton();
            TwelfthButton = new ToolBarButton();
            ThirteenthButton = new ToolBarButton();
            // The flat appearance is set before the buttons are added.
            Appearance = ToolBarAppearance.Flat;
            // This order fixes both hit-testing priority in FindButtonAt and paint order in
            // OnPaint.
            Buttons.AddRange(new ToolBarButton[]
            {
                FirstButton,
                SecondButton,
                ThirdButton,
                FourthButton,
                FifthButton,
                SixthButton,
                SeventhButton,
                EighthButton,
                NinthButton,
                TenthButton,
                EleventhButton,
                TwelfthButton,
                ThirteenthButton
            });
            LoginForm.SetToolBarDropDownArrows(this, true, 569, 584);
            RegexFilter.SetControlLabel(this, StringTable.Decode(1456257190, (byte)0), 868, 863);
            Program.SetShowToolTips(this, true, 217, 212);
            // The height of 65 leaves room for the image at 3 and the label row at 47.
            Size = new Size(738, 65);
            PageCache.SetTabIndex(this, 0, 543, 581);
            // Keeps a single row of buttons, which the X-only hit test in FindButtonAt depends on.
            Wrappable = false;
            FirstButton.ImageIndex = 0;
            TextHelpers.SetButtonText(FirstButton, DialogHelper.Decode(1789270843, (byte)8), 397, 385);
            Category.SetToolTipText(FirstButton, ConnectionSettings2.DecodeString(1663501682, (byte)5), 95, 79);
            SecondButton.ImageIndex = 1;
            TextHelpers.SetButtonText(SecondButton, ConnectionSettings2.DecodeString(1663502562, (byte)2), 405, 409);
            Category.SetToolTipText(SecondButton, DownloadItem.Decode(1853197533, (byte)0), 624, 608);
            ThirdButton.ImageIndex = 2;
            TextHelpers.SetButtonText(ThirdButton, DialogHelper.Decode(1789269762, (byte)6), 170, 166);
            Category.SetToolTipText(ThirdButton, StringTable.Decode(1456257199, (byte)3), 858, 842);
            FourthButton.ImageIndex = 3;
            TextHelpers.SetButtonText(FourthButton, DownloadItem.Decode(1853198092, (byte)2), 578, 590);
            Category.SetToolTipText(FourthButton, AppStrings.Decode(1202916762, (byte)6), 145, 129);
            FifthButton.ImageIndex = 4;
            TextHelpers.SetButtonText(FifthButton, StringTable.Decode(1456257111, (byte)6), 124, 112);
            Category.SetToolTipText(FifthButton, ResourceLookup.Decode(1731757926, (byte)2), 599, 583);
            // The sixth and seventh buttons start disabled, so DrawButton paints them through its
            // disabled branch until they are enabled.
            SixthButton.Enabled = false;
            SixthButton.ImageIndex = 5;
            TextHelpers.SetButtonText(SixthButton, ConnectionSettings2.DecodeString(1663501599, (byte)5), 734, 722);
            Category.SetToolTipText(SixthButton, StringTable.Decode(1456257109, (byte)8), 924, 908);
            SeventhButton.Enabled = false;
            SeventhButton.ImageIndex = 6;
            TextHelpers.SetButtonText(SeventhButton, DialogHelper.Decode(1789270797, (byte)0), 1019, 1015);
            Category.SetToolTipText(SeventhButton, ConnectionSettings2.DecodeString(1663501587, (byte)3), 511, 495);
            EighthButton.ImageIndex = 7;
            EighthButton.Text = ResourceLookup.Decode(1731759845, (byte)2);
            EighthButton.ToolTipText = DownloadItem.Decode(1853198107, (byte)2);
            NinthButton.ImageIndex = 8;
            NinthButton.Text = ConnectionSettings2.DecodeString(1663501620, (byte)5);
            NinthButton.ToolTipText = StringTable.Decode(1456257146, (byte)6);
            TenthButton.ImageIndex = 9;
            TenthButton.Text = ResourceLookup.Decode(1731758236, (byte)8);
            TenthButton.ToolTipText = StringTable.Decode(1456257064, (byte)4);
            EleventhButton.ImageIndex = 10;
            EleventhButton.Text = DownloadItem.Decode(1853197657, (byte)1);
            EleventhButton.ToolTipText = StringTable.Decode(1456258035, (byte)7);
            TwelfthButton.ImageIndex = 11;
            // The twelfth button is a toggle, whose pushed state SetLabelsVisible drives. Its
            // tooltip is not set here; SetLabelsVisible sets it.
            TwelfthButton.Style = ToolBarButtonStyle.ToggleButton;
            TwelfthButton.Text = LabelText.Decode(966356722, (byte)6);
            ThirteenthButton.ImageIndex = 12;
            ThirteenthButton.Text = ResourceLookup.Decode(1731757974, (byte)8);
            ThirteenthButton.ToolTipText = LabelText.Decode(966354862, (byte)4);
        }

        /// <summary>
        /// Returns the Graphics object carried by the given paint event arguments.
        /// </summary>
        internal static Graphics GetPaintGraphics(PaintEventArgs e, int key1, int key2)
        {
            return e.Graphics;
        }

        /// <summary>
        /// Copies with File.Copy. When overwrite is false and the destination exists, File.Copy
        /// throws an IOException.
        /// </summary>
        internal static void CopyFile(string source, string destination, bool overwrite, int key1, int key2)
        {
            File.Copy(source, destination, overwrite);
        }
    }
}
