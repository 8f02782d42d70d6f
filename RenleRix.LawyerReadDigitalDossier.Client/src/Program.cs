/*
 * Starts the Windows Forms client. It enables visual styles, routes unhandled UI-thread exceptions
 * to a prompt and sets the main thread's culture to zh-CN. It then begins clearing unvalidated
 * dossiers on a thread-pool thread and runs the login form until it closes.
 */
using System;
using System.Windows.Forms;
using RenleRix.LawyerReadDigitalDossier.Client.CommonLib;
using System.Threading;
using System.Globalization;
using DevExpress.XtraEditors;
using SCFBaseLib;
namespace RenleRix.LawyerReadDigitalDossier.Client
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Attached before Application.Run, so exceptions from the message loop reach the
            // prompt rather than the default error dialog.
            Application.ThreadException += Application_ThreadException;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");    //休息线程当前区域变量
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");  //休息线程当前区域语言

            //另起线程清除未验证过的Dossier
            new Action(() => {
                // Not awaited: the login form opens while this cleanup may still be running.
                DataSource.ClearUnvalidDossier();
            }).BeginInvoke(null,null);
            Application.Run(new FrmWebBrowerLogin());


        }
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)//捕获线程异常
        {
            // Answering No keeps the application running after the exception.
            if (ModuleBaseUserControl.ShowQuestion("系统出现无法处理的线程异常，是否退出？" + Environment.NewLine + e.Exception.Message + Environment.NewLine + e.Exception.StackTrace, "错误") == DialogResult.Yes)
            {
                Application.Exit();
            }
        }
    }
}
