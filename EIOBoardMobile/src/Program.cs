using System;
using System.Windows.Forms;

namespace EIOBoardMobile
{
    internal static class Program
    {
        #region [ Methods ]
        /// <summary>
        /// The main Method of the Application which is a void Method.
        /// </summary>
        [MTAThread]
        private static void Main()
        {
            Application.Run(new MainForm());
                }
            
        #endregion
    }
}
