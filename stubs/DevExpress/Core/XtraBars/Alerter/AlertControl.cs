// Stand-in for DevExpress.XtraBars.Alerter.AlertControl / AlertInfo (DevExpress WinForms): a small top-most alert window at the lower right of the screen that closes itself after a delay.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Alerter
{
    public class AlertInfo
    {
        public AlertInfo(string caption, string text)
        {
            Caption = caption;
            Text = text;
        }

        public string Caption { get; private set; }

        public string Text { get; private set; }
    }

    public class AlertControl : Component
    {
        /// <summary>
        /// 提示窗口自动关闭前停留的毫秒数
        /// </summary>
        private const int AutoFormDelay = 7000;

        public void Show(Form owner, AlertInfo info)
        {
            Form alert = new Form();
            alert.Text = info.Caption;
            alert.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            alert.ShowInTaskbar = false;
            alert.TopMost = true;
            alert.StartPosition = FormStartPosition.Manual;
            alert.Size = new Size(280, 110);
            Label label = new Label() { Text = info.Text, Dock = DockStyle.Fill, Padding = new Padding(8) };
            alert.Controls.Add(label);
            Rectangle area = (owner != null ? Screen.FromControl(owner) : Screen.PrimaryScreen).WorkingArea;
            alert.Location = new Point(area.Right - alert.Width - 8, area.Bottom - alert.Height - 8);
            Timer timer = new Timer() { Interval = AutoFormDelay };
            timer.Tick += delegate { timer.Dispose(); alert.Close(); };
            alert.FormClosed += delegate { timer.Dispose(); alert.Dispose(); };
            if (owner != null)
                alert.Show(owner);
            else
                alert.Show();
            timer.Start();
        }
    }
}
