/*
 * Standard mouse event arguments plus a writable IsHandled flag, set from the constructor and
 * changeable by any receiver.
 */
using System.Windows.Forms;

internal sealed class ExtendedMouseEventArgs : MouseEventArgs
{
	public bool IsHandled;

	public ExtendedMouseEventArgs(
		bool isHandled,
		MouseButtons button,
		int clicks,
		int x,
		int y,
		int delta)
		: base(button, clicks, x, y, delta)
	{
		IsHandled = isHandled;
	}
}
