/*
 * Runs the server list as the main window; closing it exits.
 */
using System;
using System.Windows.Forms;
namespace MOHQueryLauncher
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new ServerList());
        }
    }
}
