/*
 * Extends the DevExpress check box so it can take part in the library's data binding, property
 * handling and validation. The data provider and the property operator are built lazily on first
 * read and then cached in their fields, while the data tag and the serializer are plain stored
 * values. Validation is handed to a new ValidateAllOperator on each call, with the control passed
 * as both arguments and its error provider field passed by reference.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RenleRix.Common.ControlLibrary.Core;
using RenleRix.Common.ControlLibrary.Design;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.DXErrorProvider;

namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// Custom CheckEdit
    /// </summary>
    [Serializable,ToolboxBitmap(typeof(CheckEdit))]
    public class ExCheckEdit : CheckEdit, IControl, IValidatorOperator
    {
        private IDataProvider dataSourceProvider = null;
        private IPropertyOperator propertyOperator = null;
        protected DXErrorProvider dxErrorProvider;

        /// <summary>
        /// 构造…
        /// </summary>
        public ExCheckEdit()
        {
            // The collection is created here so that Validators is not null on a freshly built
            // control before a designer or caller fills it.
            Validators = new ValidatorCollection();
        }

        #region"IControl 接口实现"
        [Browsable(false)]
        public IDataProvider DataProvider
        {
            get
            {
                // The ?? assignment keeps the first provider built, and setting the property to
                // null makes the next read build a new ExTextEditDataProvider.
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
        }
        #endregion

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

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public ValidatorCollection Validators
        {
            get;
            set;
        }

        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            ValidateAllOperator vOperator = new ValidateAllOperator();
            // Because the field is passed by ref, whatever the operator stores there stays in
            // dxErrorProvider for later calls.
            return vOperator.ValidateAll(this, this, IsShowErrIco, ref this.dxErrorProvider);
        }
    }
}
