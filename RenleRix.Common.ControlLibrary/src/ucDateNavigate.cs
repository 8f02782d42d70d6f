/*
 * Drop-down calendar panel. Picking a day and pressing the clear button both go through
 * SelectDate, which stores the value and then raises OnDateClosePopupEvent so the host can close
 * its popup. _dateTime holds the value, with DateTime.MinValue meaning no date. The calendar
 * itself moves only when a real date is set.
 */
namespace RenleRix.Common.ControlLibrary
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraScheduler;

    /// <summary>
    /// 日历选择面板：点选日期或“清除”后设置 DateTime 并引发 OnDateClosePopupEvent。
    /// 清除后 DateTime 为 DateTime.MinValue。
    /// </summary>
    public class ucDateNavigate : XtraUserControl
    {
        private DateNavigator dateNavigator1;
        private PanelControl panelControl1;
        private SimpleButton btnClear;
        private DateTime _dateTime;

        /// <summary>
        /// 选定日期后关闭下拉
        /// </summary>
        public event DateClosePopup OnDateClosePopupEvent;

        public ucDateNavigate()
        {
            this.InitializeComponent();
            this._dateTime = DateTime.MinValue;
            this.dateNavigator1.DateSelected += new DateRangeEventHandler(dateNavigator1_DateSelected);
            this.btnClear.Click += new EventHandler(btnClear_Click);
        }

        /// <summary>
        /// 选中的日期
        /// </summary>
        [Browsable(false)]
        public DateTime DateTime
        {
            get
            {
                return _dateTime;
            }
            set
            {
                _dateTime = value;
                // MinValue marks no date, so clearing leaves the calendar on whatever it last
                // showed.
                if (value != DateTime.MinValue)
                {
                    this.dateNavigator1.DateTime = value.Date;
                }
            }
        }

        /// <summary>
        /// 日历翻到指定的年月
        /// </summary>
        public void SetYearMoth(int year, int month)
        {
            // The day is fixed to 1, so any valid year and month work; a month such as 13 makes
            // the DateTime constructor throw ArgumentOutOfRangeException.
            this.dateNavigator1.ShownMonth = new DateTime(year, month, 1);
        }

        /// <summary>
        /// 是否显示清除按钮
        /// </summary>
        public void SetClearButtonDispaly(bool show)
        {
            this.btnClear.Visible = show;
        }

        private void dateNavigator1_DateSelected(object sender, DateRangeEventArgs e)
        {
            // .Date drops the time part, and only the start of the selected range is used.
            this.SelectDate(e.Start.Date);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            this.SelectDate(DateTime.MinValue);
        }

        private void SelectDate(DateTime date)
        {
            // The value is stored before the event fires, so a handler reading DateTime already
            // sees the new date, or MinValue after a clear.
            this.DateTime = date;
            if (OnDateClosePopupEvent != null)
            {
                OnDateClosePopupEvent();
            }
        }

        private void InitializeComponent()
        {
            this.dateNavigator1 = new DateNavigator();
            this.panelControl1 = new PanelControl();
            this.btnClear = new SimpleButton();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            this.dateNavigator1.Dock = DockStyle.Fill;
            this.dateNavigator1.Name = "dateNavigator1";
            this.panelControl1.Dock = DockStyle.Bottom;
            this.panelControl1.BorderStyle = BorderStyle.None;
            this.panelControl1.Size = new Size(200, 28);
            this.panelControl1.Controls.Add(this.btnClear);
            this.btnClear.Location = new Point(2, 2);
            this.btnClear.Size = new Size(60, 24);
            this.btnClear.Text = "清除";
            this.Controls.Add(this.dateNavigator1);
            this.Controls.Add(this.panelControl1);
            this.Name = "ucDateNavigate";
            this.Size = new Size(200, 190);
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
