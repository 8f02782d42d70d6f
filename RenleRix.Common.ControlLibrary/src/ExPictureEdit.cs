/*
 * Extends the DevExpress picture editor with the data provider, property operator, serializer slot
 * and validation members the control library works with. DataProvider and PropertyOperator are
 * created lazily on first read and then reused. Dispose runs the base dispose first and then
 * disposes the data provider. ValidateAll hands the control and its error provider field to a new
 * validation operator on each call.
 */
using System;
using DevExpress.XtraEditors;
using System.ComponentModel;
using RenleRix.Common.ControlLibrary.Core;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
namespace RenleRix.Common.ControlLibrary
{
    [Serializable]
    [ToolboxBitmap(typeof(PictureEdit))]
    public class ExPictureEdit : PictureEdit, IControl, IValidatorOperator
    {
        private IDataProvider dataSourceProvider;

        [Browsable(false)]
        public IDataProvider DataProvider
        {
            get
            {
                if (this.dataSourceProvider == null)
                {
                    // Created on first read around this editor. A null assignment leads to a new
                    // one on the next read.
                    this.dataSourceProvider = new ExTextEditDataProvider(this);
                }
                return this.dataSourceProvider;
            }
            set
            {
                this.dataSourceProvider = value;
            }
        }
        private ExDataObject dataTag;

        [Browsable(false)]
        public ExDataObject DataTag
        {
            get
            {
                return this.dataTag;
            }
            set
            {
                this.dataTag = value;
            }
        }

        private IPropertyOperator propertyOperator;

        [Browsable(false)]
        public IPropertyOperator PropertyOperator
        {
            get
            {
                if (this.propertyOperator == null)
                {
                    // Built once and cached.
                    this.propertyOperator = new PropertyOperator(this);
                }
                return this.propertyOperator;
            }
        }
        private ICustomSerializer customSerializer;

        [Browsable(false)]
        public ICustomSerializer CustomSerializer
        {
            get
            {
                return this.customSerializer;
            }
            set
            {
                this.customSerializer = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Reading DataProvider here creates a provider if none was made yet, so the check
            // always passes and such a fresh provider is disposed at once.
            if (this.DataProvider != null)
            {
                this.DataProvider.Dispose();
            }
        }

        public ExPictureEdit()
        {
            this.Validators = new ValidatorCollection();
        }

        protected DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider;
        private ValidatorCollection validators;
        /// <summary>
        /// Hidden from the property grid. Content marks that the designer serializes the
        /// collection's contents rather than the reference.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public ValidatorCollection Validators
        {
            get { return this.validators; }
            set { this.validators = value; }
        }

        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            // dxErrorProvider is passed by ref, so the callee may assign the field, and later
            // calls pass that provider back.
            ValidateAllOperator validateAllOperator = new ValidateAllOperator();
            return validateAllOperator.ValidateAll(this,
                this,
                IsShowErrIco,
                ref dxErrorProvider);
        }

        [Browsable(false)]
        public IValidatorOperator ValidatorOperator
        {
            get
            {
                // Returns the control itself.
                return this;
            }
        }

    }
}
