/*
 * A text editor whose dropdown holds a ucDateNavigate calendar, with the date stored as yyyy-MM-dd
 * text in EditValue. The DateTime property connects the two: reading parses Text, writing formats
 * the value, and DateTime.MinValue means empty in both directions. Opening the popup seeds the
 * calendar from the current date, or from now when empty, and the calendar's close event writes
 * its date back and closes the popup. Focus is tracked to decide whether button presses reach the
 * base editor. Data access and validation go through a lazily created DataProvider and a
 * ValidateAllOperator.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using RenleRix.Common.ControlLibrary.Core;
using System.Windows.Forms;
using DevExpress.XtraEditors.DXErrorProvider;
using System.Drawing.Design;
using System.ComponentModel;
using DevExpress.XtraScheduler;
using System.Drawing;

namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// 增强的日历控件,可绑定数据
    /// </summary>
    [ToolboxBitmap(typeof(DateNavigator))]
    [Serializable]
    public class ExDateNavigateEdit : PopupContainerEdit, IControl, IValidatorOperator
    {

        /// <summary>
        /// Created on first read of DataProvider unless one has been assigned.
        /// </summary>
        private IDataProvider dataSourceProvider;    
        private IPropertyOperator propertyOperator;

        public bool AllowAutoPopup
        {
            get { return _allowAutoPopup; }
            set { _allowAutoPopup = value; }
        }

        
        /// <summary>
        /// 验证组件
        /// </summary>
        protected DXErrorProvider dxErrorProvider;

        private PopupContainerControl popupContainerControl;
        private ucDateNavigate dateNavigate;
        /// <summary>
        /// Cache of the last date read or written; the getter always recomputes it from Text before
        /// returning it.
        /// </summary>
        private DateTime _dateTime;
        /// <summary>
        /// When true, gaining focus opens the popup if it is closed; the constructor turns this
        /// off.
        /// </summary>
        private bool _allowAutoPopup;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ExDateNavigateEdit()
            : base()
        {
            focusFlag = false;
            // Set through the field, not the property, because the property setter calls into
            // dateNavigate, which is only created further down in this constructor.
            _allowClearButtonShow = true;
            this.Validators = new ValidatorCollection();
            this.popupContainerControl = new PopupContainerControl();
            this.popupContainerControl.Height = 190;
            this.Properties.OwnerEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            // Accepts hyphen-separated year-month-day: a two-digit year or a four-digit year
            // starting with 1, 2 or 3, a month 1 to 12 with an optional leading zero, and a day up
            // to 31 whatever the month.
            this.Properties.OwnerEdit.Properties.Mask.EditMask = @"([123][0-9])?[0-9][0-9]-(0?[1-9]|1[012])-([012]?[1-9]|[123]0|31)";
            this.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.None;
            this.Properties.ShowPopupCloseButton = false;
            this.Properties.ShowPopupShadow = false;
            this.Properties.PopupSizeable = false;
            this.Properties.TextEditStyle = TextEditStyles.Standard;
            this.dateNavigate = new ucDateNavigate();
            this.dateNavigate.Dock = DockStyle.Fill;
            this.popupContainerControl.Controls.Add(this.dateNavigate);
            // The calendar fills the container, and the container becomes the editor's dropdown.
            this.Properties.PopupControl = this.popupContainerControl;
            this.dateNavigate.OnDateClosePopupEvent += new DateClosePopup(dateNavigate_OnDateClosePopupEvent);
            this.AllowAutoPopup = false;//默认不开启自动弹出

            this.GotFocus += new EventHandler(ExDateNavigateEdit_GotFocus);
            this.LostFocus += new EventHandler(ExDateNavigateEdit_LostFocus);

            // Hides the built-in item at index 2 and inserts a Copy item there; the arguments are
            // evaluated before Insert runs, so the image comes from the hidden item, which then
            // moves to index 3.
            this.Menu.Items[2].Visible = false;
            this.Menu.Items.Insert(2, new DevExpress.Utils.Menu.DXMenuItem("复制", new EventHandler(CopyMenuItem_Click), this.Menu.Items[2].Image));  
        }

        #region 菜单

        /// <summary>
        /// True between GotFocus and LostFocus; OnPressButton reads it.
        /// </summary>
        private bool focusFlag;

        private void CopyMenuItem_Click(object sender, EventArgs e)
        {
            // With empty text, nothing is selected or copied.
            if (!string.IsNullOrEmpty(this.Text))
            {
                this.SelectAll();
                Clipboard.SetDataObject(this.Text, true);
            }
        }

        protected override DevExpress.Utils.Menu.DXPopupMenu Menu
        {
            get
            {
                return base.Menu;
            }
        }

        protected override void OnPressButton(DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs buttonInfo)
        {
            // A press is passed to the base editor when the popup is closed or the editor has
            // focus; it is dropped only while the popup is open and focus is elsewhere.
            if (popupContainerControl.Visible == false || focusFlag == true)
            {
                base.OnPressButton(buttonInfo);
            }
        }

        /// <summary>
        /// The empty body keeps the base close-on-mouse-down handling from running.
        /// </summary>
        protected override void OnMouseDownClosePopup()
        {
        }

        void ExDateNavigateEdit_LostFocus(object sender, EventArgs e)
        {
            focusFlag = false;
        }

        void ExDateNavigateEdit_GotFocus(object sender, EventArgs e)
        {
            focusFlag = true;
            // Opens the popup only if it is closed and AllowAutoPopup is set.
            if (this.popupContainerControl.Visible == false)
            {
                if (AllowAutoPopup)
                {
                    this.ShowPopup();
                }
            }
        }

        #endregion

        void dateNavigate_OnDateClosePopupEvent()
        {
            // Assigning through DateTime turns the calendar date into yyyy-MM-dd text, or clears
            // it for MinValue, before the popup closes.
            this.DateTime = this.dateNavigate.DateTime;
            this.ClosePopup();
        }

        public override void ShowPopup()
        {
            base.ShowPopup();
            // The height is set again after the base call, as in the constructor.
            this.popupContainerControl.Height = 190;
            DateTime date = DateTime;
            // Empty or unparsable text reads as MinValue, so the calendar opens on the current
            // month rather than on year 1.
            if (date == DateTime.MinValue)
            {
                date = DateTime.Now;
            }
            // The calendar's year and month are set before its selected date.
            this.dateNavigate.SetYearMoth(date.Year, date.Month);
            this.dateNavigate.DateTime = date;
        }

        #region IControl 成员

        /// <summary>
        /// 数据源操作及转换引用
        /// </summary>
        [Browsable(false)]
        public IDataProvider DataProvider
        {
            get
            {
                // Created on first access and cached; assigning null makes the next read create a
                // fresh provider bound to this control.
                return dataSourceProvider ?? (dataSourceProvider = new ExDateEditDataProvider(this));
            }
            set
            {
                dataSourceProvider = value;
            }
        }


        private ExDataObject dataTag;
        /// <summary>
        /// 相关信息记录,xml的外设备
        /// </summary>
        [Browsable(false)]
        public ExDataObject DataTag
        {
            get { return dataTag; }
            set { dataTag = value; }
        }


        /// <summary>
        /// 操作组件外观属性
        /// </summary>
        [Browsable(false)]
        public IPropertyOperator PropertyOperator
        {
            get
            {
                // Created on first access and cached; there is no setter.
                return propertyOperator ?? (propertyOperator = new PropertyOperator(this));
            }
        }


        private ICustomSerializer _customSerlizable;
        /// <summary>
        /// 自定义序列化操作器
        /// </summary>
        [Browsable(false)]
        public ICustomSerializer CustomSerializer
        {
            get { return _customSerlizable; }
            set { _customSerlizable = value; }
        }

        #endregion

        #region Dispose 释放组件

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The getter creates a default provider if none is set, so this check is always true
            // and some provider's Dispose is always called.
            if (DataProvider != null)
            {
                //释放
                DataProvider.Dispose();
            }
        }
        #endregion




        /// <summary>
        /// 独立提供时间格式的属性
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                // Empty text reads as MinValue, and so does text that is no date, such as a day 31
                // in a 30-day month that the mask lets through.
                if (string.IsNullOrEmpty(this.Text))
                {
                    _dateTime = DateTime.MinValue;
                }
                else
                {
                    DateTime dateTime;
                    if (DateTime.TryParse(this.Text, out dateTime))
                    {
                        _dateTime = dateTime;
                    }
                    else
                    {
                        _dateTime = DateTime.MinValue;
                    }
                }
                return _dateTime;
            }
            set
            {
                // MinValue clears EditValue to an empty string rather than writing a year-1 date.
                if (value == DateTime.MinValue)
                {
                    this.EditValue = "";
                }
                else
                {
                    // Zero-padded year-month-day text matches the edit mask's form.
                    this.EditValue = value.ToString("yyyy-MM-dd");
                }
                _dateTime = value;
            }
        }

        #region 验证
        ValidatorCollection _validators;

        /// <summary>
        /// 验证方式集合         
        /// </summary>
        [Category("验证")]
        [Editor(typeof(ValidatorsEditor), typeof(UITypeEditor))]
        [Browsable(true)]
        [Description("验证方式集合")]
        [DisplayName("验证方式集合")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ValidatorCollection Validators
        {
            // The constructor starts this as an empty collection; if it is set to null,
            // ValidateAll returns an empty result.
            get { return _validators; }
            set { _validators = value; }
        }


        /// <summary>
        /// 验证自身
        /// </summary>
        /// <returns></returns>
        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            // A new operator is made on each call, but dxErrorProvider is passed by ref, so a
            // provider it creates is kept on this control for later calls.
            ValidateAllOperator validateAllOperator = new ValidateAllOperator();
            return validateAllOperator.ValidateAll(this, this, IsShowErrIco, ref dxErrorProvider);
        }

        [Browsable(false)]
        public IValidatorOperator ValidatorOperator
        {
            get
            {
                // The control is its own validator operator, so ValidateAll reads Validators from
                // this instance.
                return this;
            }
        }

        #endregion

        private bool _allowClearButtonShow;
        /// <summary>
        /// 是否显示清除按钮
        /// </summary>
        [Browsable(true)]
        public bool AllowClearButtonShow
        {
            get
            {
                return _allowClearButtonShow;
            }
            set
            {
                _allowClearButtonShow = value;
                // Updates the calendar's clear button straight away.
                SetClearButtonShow(_allowClearButtonShow);
            }
        }
        private void SetClearButtonShow(bool show)
        {
            this.dateNavigate.SetClearButtonDispaly(show);
        }
    }
}
