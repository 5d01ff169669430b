/*
 * Runs the message loop with MainForm until that window closes.
 */
using System;
using System.Windows.Forms;

namespace RegEdit
{
	public class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
