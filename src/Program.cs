/*
 * Turns on visual styles, scans the command line for the exact argument --update in any position
 * and runs MainForm with that flag until it closes.
 */
using System;
using System.Windows.Forms;

namespace BrideLin.eXircMini
{
    sealed class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            #region Parse started parameters

            bool update = false;

            foreach (string arg in args)
            {
                if (arg == "--update")
                    update = true;
            }

            #endregion

            Application.Run(new MainForm(update));
        }
    }
}
