/*
 * A demo view built on ModuleBaseUserControl that stacks demo panels in a scrolling flow panel,
 * starting with a group of buttons for the base class's information box, ProgressForm and alert
 * window. RegistToolBar puts a refresh button on the shell toolbar through the base class and
 * reports clicks through a status callback supplied by the caller. ShowProgress shows the splash
 * and then uses a one-shot timer to ask a question and close it.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Alerter;
using Microsoft.Practices.CompositeUI;
using SCFBaseLib;

namespace Example
{
    /// <summary>
    /// 示例视图：各示例面板依次排在视图里（AddPanel），自带消息、进度窗体和提醒的按钮
    /// </summary>
    public class ExampleView : ModuleBaseUserControl
    {
        /// <summary>
        /// Docking fills the view, and AutoScroll adds scroll bars when the panels take more room
        /// than the view has.
        /// </summary>
        private readonly FlowLayoutPanel panels = new FlowLayoutPanel() { Dock = DockStyle.Fill, AutoScroll = true, BackColor = System.Drawing.SystemColors.Window };
        private readonly AlertControl alertControl = new AlertControl();

        public ExampleView()
        {
            FunctionName = "示例";
            Controls.Add(panels);
            GroupBox box = new GroupBox() { Text = "SCFBaseLib", Width = 330, Height = 60 };
            FlowLayoutPanel buttons = new FlowLayoutPanel() { Dock = DockStyle.Fill };
            box.Controls.Add(buttons);
            AddButton(buttons, "提示信息", delegate { ShowInfomation(this, "这是ModuleBaseUserControl.ShowInfomation。"); });
            AddButton(buttons, "进度窗体", delegate { ShowProgress(); });
            AddButton(buttons, "提醒", delegate { ShowAlertControl(alertControl, new AlertInfo("提醒", "这是AlertControl的提醒窗口。")); });
            AddPanel(box);
        }

        /// <summary>
        /// 把一个示例面板加入视图
        /// </summary>
        public void AddPanel(Control panel)
        {
            panels.Controls.Add(panel);
        }

        /// <summary>
        /// 向壳的工具条注册本视图的按钮（随视图激活显示、失活隐藏，关闭时移除）
        /// </summary>
        public void RegistToolBar(WorkItem rootWorkItem, Action<string> status)
        {
            BarButtonItem refresh = new BarButtonItem() { Caption = "刷新", Name = "barButtonItemRefresh" };
            // Status text goes through the caller's delegate, so the view holds no reference to
            // the shell's status service.
            refresh.ItemClick += delegate { status("视图已刷新：" + DateTime.Now.ToLongTimeString()); };
            RegistToolBarItem(rootWorkItem, refresh);
        }

        private static void AddButton(Control parent, string text, EventHandler click)
        {
            Button button = new Button() { Text = text, AutoSize = true };
            button.Click += click;
            parent.Controls.Add(button);
        }

        private void ShowProgress()
        {
            ProgressForm.ShowForm(ParentForm, "进度", "正在处理，请稍候……");
            // A Windows Forms Timer raises Tick on the UI thread, so the handler can show dialogs
            // and close the splash directly.
            Timer timer = new Timer() { Interval = 1500 };
            timer.Tick += delegate
            {
                // Disposing the timer first stops it, so Tick runs only once even though the modal
                // question keeps the message loop running for longer than the interval.
                timer.Dispose();
                // 闪屏显示期间的问题显示在闪屏之上
                DialogResult result = ShowQuestion("处理完成，关闭进度窗体吗？");
                // The splash is closed only after the answer returns, and the information box
                // after it is shown once the splash is gone.
                ProgressForm.CloseForm();
                ShowInfomation(this, "回答：" + result);
            };
            timer.Start();
        }
    }
}
