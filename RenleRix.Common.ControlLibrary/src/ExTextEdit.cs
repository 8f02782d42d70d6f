/*
 * Extends the DevExpress text editor with a copy entry in its context menu, a validator
 * collection, and helpers for data access and property handling that are created on first use.
 * ExTextEditDataProvider, created on the first read of DataProvider, maps both DataSource and
 * Value onto the editor's EditValue, so the two properties read and write the same value.
 * ValidateAll passes the control and its error provider field to ValidateAllOperator.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using System.Drawing;
using RenleRix.Common.ControlLibrary.Core;
namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// 成型TextEdit
    /// </summary>
    [Serializable]
    [ToolboxBitmap(typeof(TextEdit))]
    public class ExTextEdit : TextEdit, IControl, IValidatorOperator
    {
        #region 初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExTextEdit()
        {
            Validators = new ValidatorCollection();
            //菜单项
            Menu.Items[2].Visible = false;
            // Same menu change as in the combo box: the copy item takes index 2 along with the
            // hidden item's image, which is read before the insert.
            Menu.Items.Insert(2, new DXMenuItem("复制", new EventHandler(CopyMenuItem_Click), Menu.Items[2].Image));
        }

        /// <summary>
        /// Selects the whole text and copies it so that it stays on the clipboard after exit; empty
        /// text copies nothing.
        /// </summary>
        private void CopyMenuItem_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(this.Text))
            {
                SelectAll();
                System.Windows.Forms.Clipboard.SetDataObject(this.Text, true);
            }
        }
        protected override DXPopupMenu Menu
        {
            get
            {
                return base.Menu;
            }
        }
        #endregion

        #region 实现IControl
        /// <summary>
        /// 数据提供者
        /// </summary>
        [Browsable(false)]
        public IDataProvider DataProvider
        {
            get
            {
                // Created on first read, so the getter never returns null; assigning null brings a
                // fresh default back on the next read.
                return dataSourceProvider = dataSourceProvider ?? new ExTextEditDataProvider(this);
            }
            set
            {
                dataSourceProvider = value;
            }
        }

        [Browsable(false)]
        public ExDataObject DataTag { get; set; }

        [Browsable(false)]
        public IPropertyOperator PropertyOperator
        {
            get
            {
                // Created on first read and cached.
                return propertyOperator = propertyOperator ?? new PropertyOperator(this);
            }
        }

        [Browsable(false)]
        public virtual ICustomSerializer CustomSerializer { get; set; }
        #endregion

        #region 释放
        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first. Reading DataProvider afterwards creates the default
            // provider if none existed, so the check always passes and the provider's Dispose is
            // called.
            base.Dispose(disposing);

            //释放DataProvider
            if (this.DataProvider != null)
            {
                this.DataProvider.Dispose();
            }
        }
        #endregion
        #region 实现IControl接口

        /// <summary>
        /// 验证数据方法接口
        /// </summary>
        [Browsable(false)]
        public IValidatorOperator ValidatorOperator
        {
            get { return this; }
        }
        #endregion

        #region 实现IValidator接口
        /// <summary>
        /// 验证方式集合
        /// </summary>
        [Description("验证方式集合")]
        [Category("验证")]
        [Browsable(true)]
        [Editor(typeof(ValidatorsEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("验证方式集合")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public ValidatorCollection Validators { get; set; }

        /// <summary>
        /// 验证全部
        /// </summary>
        /// <param name="IsShowErrIco"></param>
        /// <returns>验证结果</returns>
        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            ValidateAllOperator validateAllOperator = new ValidateAllOperator();
            // dxErrorProvider is passed by reference, so a provider stored there is kept for later
            // calls.
            return validateAllOperator.ValidateAll(this, this, IsShowErrIco, ref dxErrorProvider);
        }
        #endregion


        #region 变量定义
        private IDataProvider dataSourceProvider = null;
        private IPropertyOperator propertyOperator = null;
        protected DXErrorProvider dxErrorProvider = null;
        #endregion


    }

    class ExTextEditDataProvider : IDataProvider
    {
        /// <summary>
        /// DataSource and Value both read and write this editor's EditValue.
        /// </summary>
        private BaseEdit ctrl;
        public object DataSource
        {
            get
            {
                return ctrl.EditValue;
            }
            set
            {
                ctrl.EditValue = value;
            }
        }

        public object Value
        {
            get
            {
                return ctrl.EditValue;
            }
            set
            {
                ctrl.EditValue = value;
            }
        }

        public ExTextEditDataProvider(BaseEdit ctrl)
        {
            this.ctrl = ctrl;
        }
        public void Dispose()
        {

        }

        public DataProviderData ProviderData { get; set; }
    }
}
