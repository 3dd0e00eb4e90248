using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;

namespace App.Ui
{
	/// <summary> Always-on-top target that accepts links dragged onto it.</summary>
	public partial class DropIconForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;			// required by designer


        private bool leftButtonDown = false;						// Is left mouse key pressed
		private bool dragOver = false;						// Is something dragged over the form
		
		private MainForm mainForm;					// The main application, required to pick up data
		private Point moveStart;				// Cursor position when moving of this form started
		
		private ImageList imageList;			// The icon image
        private System.Windows.Forms.Timer timer;

		public DropIconForm(MainForm owner)
		{
			AllowDrop = true;
			mainForm = owner;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent ();

			// UserPaint, no default background painting
			SetStyle (ControlStyles.UserPaint, true);
			SetStyle (ControlStyles.AllPaintingInWmPaint, true);
			SetStyle (ControlStyles.DoubleBuffer, true);
			SetStyle (ControlStyles.SupportsTransparentBackColor, true);

			InitialiseUI ();
			InitialiseTimer ();
            GC.Collect();
        }

        private void InitialiseUI()
        {
            this.ContextMenu = mainForm.TrayMenu;
		}

		private void InitialiseTimer ()
		{
			timer = new System.Windows.Forms.Timer ();
			timer.Interval = 500;
			timer.Tick += new EventHandler (HandleTimerTick);
		}
		
		/// <summary>
		/// Each tick shows the dimmed icon, then the lit one, so the icon blinks every 500 ms while
		/// a drag is over the form.
		/// </summary>
		protected void HandleTimerTick (Object sender, EventArgs e)
		{
            Graphics graphics= CreateGraphics();
            
            DrawDisabledIcon(graphics);

            // The pause runs on the UI thread, so each tick holds the form for 250 ms.
            Thread.Sleep(250);
            
            DrawIcon(graphics);
            graphics.Dispose();

            System.GC.Collect();
        }
		
		protected override void OnPaint (PaintEventArgs e)
		{
            if (imageList != null)
            {
                // A form first shown wider (Mono) is shrunk here and needs one more paint.
                bool resized = Width != 48 || Height != 48;
                Width = 48;
                Height = 48;
                if (resized) Invalidate();
                // The icon is drawn lit only while an accepted drag is over the form, and dimmed
                // otherwise.
                if (dragOver)
                {
                    DrawIcon (e.Graphics);
                }
                else
                {
                    DrawDisabledIcon (e.Graphics);
                }
            }
		}
		
		protected void DrawIcon (Graphics graphics)
		{
            if (graphics != null)
            {
                graphics.DrawImage(imageList.Images[0], 0, 0,48,48);
            }
		}
		
		protected void DrawDisabledIcon (Graphics graphics)
		{
            if (graphics != null)
            {
                ControlPaint.DrawImageDisabled(graphics, imageList.Images[0], 0, 0, imageList.TransparentColor);
            }
	}
		
		// Moving of the form 
		private void HandleMouseDown (object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Screen position is stored so later movement can be measured from where the press
				// started.
				moveStart = Control.MousePosition;
                leftButtonDown = true;
            }
		}
		
		// Moving of the form: follows the cursor while the left button is held
		private void HandleMouseMove (object sender, MouseEventArgs e)
		{
			if (leftButtonDown)
			{
				Point now = Control.MousePosition;
				Location = new Point(Location.X + now.X - moveStart.X, Location.Y + now.Y - moveStart.Y);
				moveStart = now;
			}
		}

		// Moving of the form 
		private void HandleMouseUp (object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
                leftButtonDown = false;
            }
        }
		
		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
			imageList = new System.Windows.Forms.ImageList (this.components);
			
			// 
			// imageList
			// 
			imageList.ColorDepth = ColorDepth.Depth32Bit;

            imageList.ImageSize = new System.Drawing.Size(48, 48);
            Bitmap placeholder = new Bitmap(48, 48);
            using (Graphics g = Graphics.FromImage(placeholder)) g.Clear(Color.SteelBlue);
            imageList.Images.Add(placeholder);
            imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// DropForm
			// 
			ControlBox = false;
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(48, 48);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DropForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			TransparencyKey = SystemColors.Control;
			MouseDown += new MouseEventHandler (this.HandleMouseDown);
			MouseUp += new MouseEventHandler (this.HandleMouseUp);
			DragDrop += new DragEventHandler (this.HandleDrop);
			MouseMove += new MouseEventHandler (this.HandleMouseMove);
			DragEnter += new DragEventHandler (this.HandleDragEnter);
			DragLeave += new EventHandler (this.HandleDragLeave);
		}
        #endregion

		public void HandleDrop (Object sender, DragEventArgs e)
		{
			try
			{
				String url = e.Data.GetData (typeof(String)) as String;
				String title = null;
                // A text drop with more than one line carries the link on its first line and the
                // title on its second.
                String[] lines = url == null ? new String[0] : url.Split('\n');
                if (lines.Length > 1)
				{
                    // FF or most newsgroup readers 
                    url = lines[0];
                    title = lines[1];
				}
                else if (e.Data.GetDataPresent("FileGroupDescriptorW"))
				{
                    // IE: the title comes from the dragged link file
					Stream stream = (Stream) e.Data.GetData ("FileGroupDescriptorW");
					byte[] buffer = new byte[512];
					stream.Read (buffer, 0, 512);
					stream.Close ();
					StringBuilder name = new StringBuilder ();
					// The file name is read from byte 76 onward, one UTF-16 character per two bytes,
					// until a zero character or the end of the 512-byte buffer.
					for (int i = 76; i + 1 < buffer.Length && (buffer[i] | buffer[i + 1]) != 0; i += 2)
					{
						name.Append((char)(buffer[i] | buffer[i + 1] << 8));
					}
                    // Only a link file, a name ending in ".url", is accepted. Any other name throws,
                    // the catch below swallows it, and nothing is queued. For example, "News.url"
                    // gives the title "News".
                    if (name.ToString(name.Length - 4, 4).ToLower() != ".url")
                    {
                        throw new Exception();
                    }
                    title = name.ToString(0, name.Length - 4);
				}
                // Data that is not a string leaves url null, so nothing is queued.
                if (url != null)
                {
                    DownloadItem item = new DownloadItem();
                    item.Url = url.Trim();
                    // A null title stays null.
                    item.Title = title == null ? null : title.Trim();
                    mainForm.StartItem(item);
                }
			}
			catch (Exception)
			{
			}
			// This runs after the catch, so the icon returns to its idle look whether or not the
			// drop was queued.
			timer.Stop ();
			dragOver = false;
			this.Refresh ();
		}
		
		public void HandleDragEnter (Object sender, DragEventArgs e)
		{
			// The form accepts plain text, file drops and link descriptors. HandleDrop reads only
			// a string or a FileGroupDescriptorW stream.
			if (e.Data.GetDataPresent(DataFormats.Text)
                || e.Data.GetDataPresent(DataFormats.FileDrop, true)
                || e.Data.GetDataPresent("FileGroupDescriptorW", true))
			{
				e.Effect = DragDropEffects.Link;
				dragOver = true;
				// Refresh repaints at once so the icon lights before the first timer tick.
				this.Refresh ();
				timer.Start ();
			}
            else
			{
                // Setting None refuses the drop, so HandleDrop is not called for this data.
                e.Effect = DragDropEffects.None;
			}
		}
		
		private void HandleDragLeave (Object sender, EventArgs e)
		{
			timer.Stop ();
			dragOver = false;
			this.Refresh ();
        }

		internal static void SetFlatStyle(ButtonBase button, FlatStyle style, int key1, int key2)
		{
			button.FlatStyle = style;
		}
    }
}
