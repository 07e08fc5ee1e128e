using System;
using System.Windows.Forms;

namespace dalteNix
{
    static class Program
    {
        /// <summary>
        /// Main entry point of netSearch.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new frmNetSearch());
        }
    }
}
