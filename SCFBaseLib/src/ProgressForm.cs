/*
 * Shows a single borderless window with a title and a marquee bar, kept in a static field, and
 * routes message boxes through it. ShowForm first closes any existing splash, then positions the
 * new one and shows it non-modally. CloseForm closes and disposes the splash and clears the field.
 * The Show* helpers all go through Ask, which makes the splash the owner of the XtraMessageBox
 * while it is visible, so the box appears above it.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;

namespace SCFBaseLib
{
    /// <summary>
    /// 进度提示窗体：显示标题和提示信息的闪屏（同时只有一个），
    /// 闪屏显示期间的消息框以闪屏为所有者，显示在闪屏之上。
    /// </summary>
    public class ProgressForm : XtraForm
    {
        /// <summary>
        /// The single live splash instance, or null when none is shown.
        /// </summary>
        private static ProgressForm splashForm;

        private ProgressForm(string title, string message)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 110);
            BackColor = SystemColors.ActiveCaption;
            // The 1-pixel padding lets the ActiveCaption back color show as a thin border around
            // the docked children.
            Padding = new Padding(1);
            Label lblTitle = new Label() { Text = title, Dock = DockStyle.Top, Height = 22, ForeColor = SystemColors.ActiveCaptionText, TextAlign = ContentAlignment.MiddleLeft };
            lblTitle.Font = new Font(lblTitle.Font, FontStyle.Bold);
            Label lblMessage = new Label() { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, BackColor = SystemColors.Control };
            ProgressBar progressBar = new ProgressBar() { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Bottom, Height = 18, BackColor = SystemColors.Control };
            // Docking processes the last-added control first, so lblTitle takes the top,
            // progressBar the bottom, and lblMessage fills the space left between them.
            Controls.Add(lblMessage);
            Controls.Add(progressBar);
            Controls.Add(lblTitle);
        }

        /// <summary>
        /// 闪屏是否正在显示
        /// </summary>
        public static bool IsSplashFormVisible
        {
            // Checking IsDisposed and Visible covers a splash that was closed or hidden without
            // going through CloseForm while the field still refers to it.
            get { return splashForm != null && !splashForm.IsDisposed && splashForm.Visible; }
        }

        /// <summary>
        /// 显示闪屏（非模式，居中于父窗体），已有的闪屏先关闭
        /// </summary>
        public static void ShowForm(Form parent, string title, string message)
        {
            CloseForm();
            splashForm = new ProgressForm(title, message);
            if (parent != null && parent.Visible)
            {
                splashForm.StartPosition = FormStartPosition.Manual;
                // The splash is centred on the parent by hand: with a parent Left of 100 and Width
                // of 1000, and a splash width of 360, x = 100 + (1000 - 360) / 2 = 420.
                splashForm.Location = new Point(parent.Left + (parent.Width - splashForm.Width) / 2, parent.Top + (parent.Height - splashForm.Height) / 2);
                splashForm.Show(parent);
            }
            else
            {
                splashForm.StartPosition = FormStartPosition.CenterScreen;
                splashForm.Show();
            }
            // 调用方随后在界面线程上继续工作，先把闪屏画出来
            splashForm.Refresh();
        }

        /// <summary>
        /// 关闭闪屏
        /// </summary>
        public static void CloseForm()
        {
            if (splashForm != null)
            {
                splashForm.Close();
                splashForm.Dispose();
                // Clearing the field makes IsSplashFormVisible false, so later message boxes get
                // no owner.
                splashForm = null;
            }
        }

        public static void ShowInfomation(string text)
        {
            Ask(text, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowError(string text)
        {
            Ask(text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarning(string text)
        {
            Ask(text, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowQuestion(string text)
        {
            return Ask(text, "问题", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        private static DialogResult Ask(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // With no visible splash the owner is null, and XtraMessageBox picks its default
            // owner.
            IWin32Window owner = IsSplashFormVisible ? splashForm : null;
            return XtraMessageBox.Show(UserLookAndFeel.Default, owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }
    }
}
