/*
 * Shows a message box and picks a back color, each taking an integer key pair.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class MessageBoxHelper
{
	internal static DialogResult ShowMessage(IWin32Window owner, String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Int32 keyA, Int32 keyB)
	{
		// Both branches make the same call, so the keys never change the result.
		switch (keyB ^ keyA)
		{
			case 0x0000002E:
				return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
		}
		return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
	}

	internal static Color PickBackColor(Int32 keyA, Int32 keyB)
	{
		// Keys that XOR to 0x72 give the highlight color, and every other pair, including 0x71,
		// gives white.
		switch (keyB ^ keyA)
		{
			case 0x00000071:
				return Color.White;
			case 0x00000072:
				return SystemColors.Highlight;
		}
		return Color.White;
	}
}
