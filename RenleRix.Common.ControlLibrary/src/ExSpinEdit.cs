/*
 * Extends the DevExpress spin editor with a copy command in its context menu and a Decimals
 * setting that chooses the input mask. Setting Decimals switches between a numeric mask and a
 * regular expression that limits the digits after the point, and the choice depends on
 * Properties.IsFloatValue at the moment of setting. The data provider, the property operator and
 * validation work as in the other editors, except that the validator collection is shown and
 * edited in the designer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using RenleRix.Common.ControlLibrary.Core;
using RenleRix.Common.ControlLibrary.Design;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Mask;
using DevExpress.Utils.Menu;

namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// Custom SpinEdit
    /// </summary>
    [Serializable,ToolboxBitmap(typeof(SpinEdit))]
    public class ExSpinEdit : SpinEdit, IControl, IValidatorOperator
    {
        private IDataProvider dataSourceProvider = null;
        private IPropertyOperator propertyOperator = null;
        protected DXErrorProvider dxErrorProvider;

        

        /// <summary>
        /// The field defaults to 0, and the base editor's own mask stays in place until Decimals is
        /// first assigned.
        /// </summary>
        private int _decimals = 0;//0：是整型输入   1或1以上是小数
        /// <summary>
        /// 构造…
        /// </summary>
        public ExSpinEdit()
        {
            Validators = new ValidatorCollection();

            //添加菜单复制项
            Menu.Items[2].Visible = false;
            // The image argument is read before Insert runs, so the copy item takes index 2 with
            // the hidden item's image and the hidden item moves to index 3.
            Menu.Items.Insert(2, new DXMenuItem("复制", new EventHandler(CopyMenuItem_Click), Menu.Items[2].Image));
        }

        /// <summary>
        ///TextEdit菜单点击事件处理（复制）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CopyMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing is copied when the text is empty, and passing true keeps the text on the
            // clipboard after the application exits.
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

         /// <summary>
        /// 控件小数位数
        /// </summary>
        /// <remarks>0:表示输入的小数位数为0，也就整数，输入小数点无效。大于0，表示输入的小数不能大于此位数</remarks>
        [DisplayName("小数位数"), 
            Browsable(true), 
            Description("输入的小数位数，输入超过此位数的小数无效"), 
            Category("验证")]
        public int Decimals
        {
            get
            {
                return _decimals;
            }
            set
            {
                _decimals = value;
                // The regex mask is applied only when Decimals is positive and the editor holds
                // float values. Zero, a negative value or an integer editor fall back to the
                // numeric mask with an empty edit mask. This class recomputes the mask only when
                // Decimals is set, so Decimals should be assigned after IsFloatValue.
                if (_decimals > 0 && Properties.IsFloatValue)
                {
                    this.Properties.Mask.MaskType = MaskType.RegEx;
                    // Allows an optional minus sign, then either a single 0 or a number with no
                    // leading zero, then optionally a point and up to Decimals digits. For example,
                    // with Decimals = 2 the mask accepts "12" and "-12.5" but rejects "12.345".
                    this.Properties.Mask.EditMask = @"([-]{0,1}([1-9]{1,1}\d*|0{1,1})([.]\d{0," + _decimals + "})?)";
                }
                else
                {
                    this.Properties.Mask.MaskType = MaskType.Numeric;
                    this.Properties.Mask.EditMask = string.Empty;
                }
            }
        }

        #region IControl 成员

        [Browsable(false)]
        public IDataProvider DataProvider
        {
            get
            {
                return dataSourceProvider = dataSourceProvider ?? new ExTextEditDataProvider(this);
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

            // The data provider is disposed after the base control has been disposed.
            if (this.DataProvider != null)
                this.DataProvider.Dispose();
        }

        #endregion

        /// <summary>
        /// Unlike the hidden collections in the other editors, this one is shown under the
        /// validation category and edited with ValidatorsEditor.
        /// </summary>
        [Description("验证方式集合")]
        [Browsable(true)]
        [Category("验证")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DisplayName("验证方式集合")]
        [Editor(typeof(ValidatorsEditor), typeof(UITypeEditor))]
        public ValidatorCollection Validators
        {
            get;
            set;
        }

        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            ValidateAllOperator vOperator = new ValidateAllOperator();
            // The error provider field is passed by ref, so a value the operator stores there is
            // kept for later calls.
            return vOperator.ValidateAll(this, this, IsShowErrIco, ref this.dxErrorProvider);
        }


        #region"IValidatorOperator 接口实现"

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
