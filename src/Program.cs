/*
 * Runs the Creater window as the main form until it closes.
 */
using System;
using System.Windows.Forms;

namespace PDFCreater
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new Creater());
		}
	}
}
