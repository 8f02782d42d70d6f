/*
 * Extends the DevExpress checked combo box so its item list is filled from whatever is assigned to
 * DataSource, and ProviderData decides how that source is read: as a comma-separated string, as a
 * collection, or as a DataTable. Assigning DataSource clears the items first. DataBingd then picks
 * one of three binders by ProviderData.EnumDataType, and only after that is the value stored.
 * Without ProviderData nothing is bound. The collection and table binders look up a ValueMember
 * property on ProviderData by reflection. They add that member of each item or row, or the whole
 * item when no such property exists. The edit value is exposed through Value, and ValidateAll runs
 * validation.
 */
using System;
using DevExpress.XtraEditors;
using System.ComponentModel;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using System.Data;
using System.Collections;
using RenleRix.Common.ControlLibrary.Core;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// The control implements IControl, IDataProvider and IValidatorOperator itself, so
    /// DataProvider and ValidatorOperator fall back to this same instance.
    /// </summary>
    [Serializable]
    [ToolboxBitmap(typeof(CheckedComboBoxEdit))]
    public class ExCheckedComboBoxEdit : CheckedComboBoxEdit, IControl, IDataProvider, IValidatorOperator
    {
        private IPropertyOperator propertyOperator;
        private IDataProvider dataProvider;
        /// <summary>
        /// Holds the last value assigned to DataSource. It is stored only after binding, so during
        /// binding it still holds the previous value.
        /// </summary>
        protected object dataSource;

        public ExCheckedComboBoxEdit()
        {
            // Starting with an empty collection keeps Validators from being null unless it is set
            // to null later. With Content serialization, designer code fills this instance instead
            // of assigning a new one.
            this.Validators = new ValidatorCollection();
        }

        protected DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider;

        private ValidatorCollection validators;

        [Browsable(true)]
        [DisplayName("验证方式集合")]
        [Description("验证方式集合")]
        [Editor(typeof(ValidatorsEditor), typeof(UITypeEditor))]
        [Category("验证")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ValidatorCollection Validators
        {
            get { return this.validators; }
            set { this.validators = value; }
        }

        [Browsable(false)]
        public IDataProvider DataProvider
        {
            get
            {
                // A null provider, including one explicitly set to null, falls back to the control
                // itself, so this getter never returns null.
                if (this.dataProvider == null)
                {
                    this.dataProvider = this;
                }
                return this.dataProvider;
            }
            set
            {
                this.dataProvider = value;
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


        [Browsable(false)]
        public IPropertyOperator PropertyOperator
        {
            get
            {
                if (this.propertyOperator == null)
                {
                    // Built on first access and cached for later calls.
                    this.propertyOperator = new PropertyOperator(this);
                }
                return this.propertyOperator;
            }
        }

        /// <summary>
        /// 自定义序列化操作者
        /// </summary>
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

        public object DataSource
        {
            get
            {
                return this.dataSource;
            }
            set
            {
                // Items are cleared before binding so that reassigning DataSource replaces the
                // list rather than appending to it.
                if (this.Properties.Items != null)
                {
                    this.Properties.Items.Clear();
                }
                DataBingd(value);

                // Stored after binding, so DataSource still reads the old value while DataBingd
                // runs.
                this.dataSource = value;

            }
        }

        public object Value
        {
            set
            {
                this.EditValue = value;
            }
            get
            {
                return this.EditValue;
            }
        }

        private void DataBingd(object dataSource)
        {
            // A null source leaves the list empty; Dispose takes this path.
            if (dataSource == null)
            {
                this.Properties.Items.Clear();
                return;
            }

            // Without ProviderData the kind of source is unknown, so the list stays as the
            // DataSource setter cleared it.
            if (this.ProviderData == null)
            {
                return;
            }


            if (this.ProviderData.EnumDataType == DataSourceType.String)
            {
                // Example: "A,B,C" gives three items A, B and C. "A,,B" also gives an empty item
                // between them, because Split keeps empty parts.
                DataBindingByString(dataSource.ToString(), ',');
            }
            else if (this.ProviderData.EnumDataType == DataSourceType.Collection)
            {
                DataBingdByCollection(dataSource);
            }
            else if (this.ProviderData.EnumDataType == DataSourceType.DataTable && dataSource is DataTable)
            {
                // A source that is not a DataTable binds nothing, as for the other types.
                DataBingdByDataTable(dataSource as DataTable);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // DataProvider never returns null, so this runs on each dispose. Assigning null to
            // DataSource clears the item list and the stored source, and then the data bindings
            // are removed.
            if (this.DataProvider != null)
            {
                this.DataSource = null;
                this.DataBindings.Clear();
            }
        }


        private DataProviderData providerData;
        [Browsable(false)]
        public DataProviderData ProviderData
        {
            get
            {
                return this.providerData;
            }
            set
            {
                this.providerData = value;
            }
        }

        #region 绑定下拉的数据源

        /// <summary>
        /// 将字符串作为初始化数据源
        /// </summary>
        /// <param name="text"></param>
        /// <param name="SeparatorChar"></param>
        private void DataBindingByString(string text, char SeparatorChar)
        {
            // A null or empty text adds nothing.
            if (!string.IsNullOrEmpty(text))
            {
                string[] parts = text.Split(SeparatorChar);
                if (parts != null && parts.Length > 0)
                {
                    this.Properties.Items.AddRange(parts);
                }
            }
        }

        private void DataBingdByCollection(object dataSource)
        {
            // A source that is not an ICollection binds nothing.
            ICollection list = dataSource as ICollection;
            if (list != null)
            {
                // ValueMember is looked up on the runtime type of ProviderData. A type without it
                // makes every item be added whole.
                System.Reflection.PropertyInfo valueMemberProperty = this.ProviderData.GetType().GetProperty("ValueMember");
                if (valueMemberProperty != null)
                {
                    object valueMember = valueMemberProperty.GetValue(this.ProviderData, null);
                    // If the property exists but holds null, no items are added at all.
                    if (valueMember != null)
                    {
                        foreach (object item in list)
                        {
                            // Example: with ValueMember "Id", an item whose Id is 5 adds 5. An
                            // item without an Id property, or whose Id is null, is skipped.
                            var valueProperty = item.GetType().GetProperty(valueMember.ToString());
                            if (valueProperty != null)
                            {
                                object value = valueProperty.GetValue(item, null);
                                if (value != null)
                                {
                                    this.Properties.Items.Add(value);
                                }
                            }

                        }
                    }
                }
                else
                {
                    foreach (object item in list)
                    {
                        this.Properties.Items.Add(item);
                    }
                }
            }
        }
        private void DataBingdByDataTable(DataTable dataSource)
        {
            // Same reflective ValueMember lookup as the collection binder uses.
            System.Reflection.PropertyInfo valueMemberProperty = this.ProviderData.GetType().GetProperty("ValueMember");
            if (valueMemberProperty != null)
            {
                object valueMember = valueMemberProperty.GetValue(this.ProviderData, null);
                if (valueMember != null)
                {
                    foreach (DataRow row in dataSource.Rows)
                    {
                        // Adds the cell of the named column for each row. A name that is not a
                        // column of the table makes the DataRow indexer throw ArgumentException. A
                        // DBNull cell is added as it is.
                        this.Properties.Items.Add(row[valueMember.ToString()]);
                    }
                }
            }
            else
            {
                foreach (DataRow row in dataSource.Rows)
                {
                    // Without a ValueMember property on the ProviderData type, each DataRow object
                    // itself becomes an item.
                    this.Properties.Items.Add(row);
                }
            }
        }
        #endregion

        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            // A new operator is made per call. dxErrorProvider is passed by ref, so the callee may
            // assign the field, and later calls hand that provider back.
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
                // The control serves as its own validator operator.
                return this;
            }
        }
    }
}
