/*
 * Extends the DevExpress date editor to show, edit and mask values with the culture's general
 * date-and-time pattern, to open its calendar on focus when AllowAutoPopup is set, and to put a
 * copy command in its context menu. A focus flag set by GotFocus and cleared by LostFocus decides
 * whether a button press may open the popup. The DateTime property converts between the editor's
 * text and a DateTime, and uses DateTime.MinValue for an empty editor. The data provider, the
 * property operator and validation hook into the library as in the other editors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RenleRix.Common.ControlLibrary.Core;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.DXErrorProvider;
using System.Drawing.Design;
using RenleRix.Common.ControlLibrary.Design;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Drawing;

namespace RenleRix.Common.ControlLibrary
{
    [Serializable,ToolboxBitmap(typeof(DateEdit))]
    public class ExDateEdit : DateEdit, IControl, IValidatorOperator
    {
        private IDataProvider dataSourceProvider;
        private IPropertyOperator propertyOperator = null;
        protected DXErrorProvider dxErrorProvider;

        public Boolean AllowAutoPopup
        {
            get;
            set;
        } 

        bool isAlreadyInvokEvent;
        public ExDateEdit()
        {
            Validators = new ValidatorCollection();

            isAlreadyInvokEvent = false;
            Properties.VistaDisplayMode = DevExpress.Utils.DefaultBoolean.True;
            Properties.VistaEditTime = DevExpress.Utils.DefaultBoolean.True;
            // Edit, display and mask all use the "G" pattern, so typed text, shown text and the
            // mask follow one culture-dependent layout.
            Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            Properties.EditFormat.FormatString = "G";
            Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            Properties.DisplayFormat.FormatString = "G";
            Properties.Mask.MaskType = MaskType.DateTime;
            Properties.Mask.EditMask = "G";
            // The editor starts empty rather than holding a date, and the DateTime getter reads
            // this as DateTime.MinValue.
            EditValue = "";
            AllowAutoPopup = false;
            this.GotFocus += new EventHandler(ExDateEdit_GotFocus);
            this.LostFocus += new EventHandler(ExDateEdit_LostFocus);
            // The hidden item's image is read as an argument before Insert runs, so the copy item
            // takes index 2 with that image and the hidden item moves to index 3.
            Menu.Items[2].Visible = false;
            Menu.Items.Insert(2, new DXMenuItem("复制", new EventHandler(CopyMenuItem_Click), Menu.Items[2].Image));
        }


        /// <summary>
        ///TextEdit菜单点击事件处理（复制）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CopyMenuItem_Click(object sender, EventArgs e)
        {
            // Empty text copies nothing and leaves the clipboard as it was, and passing true to
            // SetDataObject keeps the text on the clipboard after the application exits.
            if (!string.IsNullOrEmpty(this.Text))
            {
                this.SelectAll();
                Clipboard.SetDataObject(this.Text, true);
            }
        }

        protected override DXPopupMenu Menu
        {
            get
            {
                return base.Menu;
            }
        }

        bool focusFlag = false;
        protected override void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            // && binds before ||, so the press goes through when a popup form exists and is
            // hidden, or whenever the editor has focus. With no popup form yet and no focus, the
            // press is ignored.
            if (PopupForm != null && PopupForm.Visible == false || focusFlag == true)
                base.OnPressButton(buttonInfo);
            else
            {

            }
        }

        protected override void OnMouseDownClosePopup()
        {
            // avoid reshowing DateTimePicker's Calendar again
        }

        private void ExDateEdit_LostFocus(object sender, EventArgs e)
        {
            focusFlag = false;
        }

        private void ExDateEdit_GotFocus(object sender, EventArgs e)
        {
            focusFlag = true;
            // Auto-popup runs only when no popup is already visible, so a calendar that is already
            // showing is not shown a second time.
            if (PopupForm != null && PopupForm.Visible == true)
            {
            }
            else
            {
                if (AllowAutoPopup)
                {
                    ShowPopup();
                }
            }
        }

        public override void ShowPopup()
        {
            base.ShowPopup();
            // Focus moves to the popup form right after it opens, so keyboard input goes to the
            // calendar.
            PopupForm.Focus();
            if (isAlreadyInvokEvent)
            {
                isAlreadyInvokEvent = false;
            }
        }

        /// <summary>
        /// date value
        /// </summary>
        DateTime _dateTime;
        public DateTime DateTime
        {
            get
            {
                // Empty text maps to DateTime.MinValue, and text that fails TryParse leaves the
                // previously stored value to be returned.
                if (string.IsNullOrEmpty(this.Text))
                    _dateTime = DateTime.MinValue;
                else
                {
                    DateTime parsed;
                    if (DateTime.TryParse(this.Text, out parsed))
                    {
                        _dateTime = parsed;
                    }
                }
                return _dateTime;
            }
            set
            {
                // MinValue marks an empty editor both ways: setting it clears the editor, and an
                // empty editor reads back as MinValue. Any other value is written as yyyy-MM-dd
                // HH:mm:ss text, which the getter later parses back.
                if (value == DateTime.MinValue)
                    this.EditValue = "";
                else
                    this.EditValue = value.ToString("yyyy-MM-dd HH:mm:ss"); 
                _dateTime = value;
            }
        }


        #region"IControl 接口实现"
        [Browsable(false)]
        public IDataProvider DataProvider
        {
            get
            {
                return dataSourceProvider = dataSourceProvider ?? new ExDateTimeEditDataProvider(this);
            }
            set
            {
                dataSourceProvider = value;
            }
        }

        private ExDataObject dataTag;
        [Browsable(false)]
        public ExDataObject DataTag
        {
            get
            {
                return dataTag;
            }
            set
            {
                dataTag = value;
            }
        }
        [Browsable(false)]
        public IPropertyOperator PropertyOperator
        {
            get
            {
                return propertyOperator = propertyOperator ?? new PropertyOperator(this);
            }
        }
        private ICustomSerializer customSerializer;
        [Browsable(false)]
        public ICustomSerializer CustomSerializer
        {
            get
            {
                return customSerializer;
            }
            set
            {
                customSerializer = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The data provider is disposed after the base control has released its own resources.
            if (this.DataProvider != null)
                this.DataProvider.Dispose();
        }
        #endregion

        /// <summary>
        /// This bound is shown in the designer and holds default(DateTime) until it is set.
        /// </summary>
        private DateTime minDateValue;
        [Category("时间限制"), DisplayName("最小时间")]
        [Description("输入的最小时间")]
        [Browsable(true)]
        public DateTime MinDateValue
        {
            get { return minDateValue; }
            set { minDateValue = value; }
        }


        private DateTime maxDateValue;
        [Browsable(true)]
        [Description("输入的最大时间")]
        [DisplayName("最大时间")]
        [Category("时间限制")]
        public DateTime MaxDateValue
        {
            get { return maxDateValue; }
            set { maxDateValue = value; }
        }

        #region"IValidatorOperator 接口实现"

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]        
        public ValidatorCollection Validators { get; set; }

        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            ValidateAllOperator vOperator = new ValidateAllOperator();
            return vOperator.ValidateAll(this, this, IsShowErrIco, ref this.dxErrorProvider);
        }

        [Browsable(false)]
        public IValidatorOperator ValidatorOperator
        {
            get
            {
                return this;
            }
        }
        #endregion
    }
}
