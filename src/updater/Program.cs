/*
 * Runs frmMain on a single-threaded apartment thread until the form closes.
 */
using System;
using System.Windows.Forms;
namespace updater
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new frmMain());
		}
	}
}
