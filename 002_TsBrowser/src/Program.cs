/*
 * Starts the message loop with Form2 as the main form.
 */
using System;
using System.Windows.Forms;

namespace TsBrowser
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new Form2());
		}
	}
}
