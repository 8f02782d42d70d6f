/*
 * Extends the DevExpress radio group so that it acts as its own data provider and fills its items
 * from a bound source. Setting DataSource clears the items and rebuilds them according to
 * ProviderData, reading a comma-separated string, an ICollection of objects either through
 * reflection or directly, or a DataTable by column name. ProviderData therefore has to be set
 * before DataSource, because items are built only at the moment DataSource is assigned. The
 * selected item is read and written through Value, and validation is handed to ValidateAllOperator
 * as in the other editors.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RenleRix.Common.ControlLibrary.Core;
using RenleRix.Common.ControlLibrary.Design;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Controls;

namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// Custom RadioGroup
    /// </summary>
    [Serializable,ToolboxBitmap(typeof(RadioGroup))]
    public class ExRadioGroup : RadioGroup, IControl, IDataProvider, IValidatorOperator
    {
        private IDataProvider dataProvider = null;
        private IPropertyOperator propertyOperator = null;
        protected DXErrorProvider dxErrorProvider;

        /// <summary>
        /// 构造…
        /// </summary>
        public ExRadioGroup()
        {
            Validators = new ValidatorCollection();
        }

        #region"IControl 接口实现"

        [Browsable(false)]
        public IDataProvider DataProvider
        {
            get
            {
                // The provider defaults to the control itself because the class implements
                // IDataProvider, and a provider assigned here replaces that default until the
                // property is set back to null.
                return dataProvider = dataProvider ?? this;
            }
            set
            {
                dataProvider = value;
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

            // Only the stored source reference is dropped, and the radio items are left as they
            // are.
            if (this.DataProvider != null)
                this.dataSource = null;
        }
        #endregion

        #region"IDataProvider接口实现"

        private object dataSource;
        public object DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                // The items are rebuilt before the field is stored, so the binding methods read
                // the new source from their parameter and not from the field.
                DataBingd(value);
                dataSource = value;
            }
        }

        private void DataBingd(object dataSource)
        {
            // The items are cleared first, so a new source replaces the old items and a null
            // source leaves none.
            this.Properties.Items.Clear();
            if (dataSource == null)
            {
                return;
            }

            // Without ProviderData to say how to read the source, nothing is bound.
            if (ProviderData != null)
            {
                // A DataTable setting paired with a source that is not a DataTable falls through
                // every branch and leaves the group empty.
                if (ProviderData.EnumDataType == DataSourceType.String)
                {
                    DataBindingByString(dataSource.ToString(), ',');
                }
                else if (ProviderData.EnumDataType == DataSourceType.Collection)
                {
                    DataBingdByCollection(dataSource);
                }
                else if (ProviderData.EnumDataType == DataSourceType.DataTable && dataSource is DataTable)
                {
                    DataBingdByDataTable(dataSource as DataTable);
                }
            }
        }
        #endregion
        /// <summary>
        /// Gets or sets selected value
        /// </summary>
        public object Value
        {
            get
            {
                // RadioGroup selects the item whose value equals EditValue, so Value must match an
                // item value built by the binding methods, such as a ValueMember value.
                return this.EditValue;
            }
            set
            {
                this.EditValue = value;
            }
        }

        #region DataBinding规则
        private DataProviderData providerData = null;
        [Browsable(false)]
        public DataProviderData ProviderData
        {
            get
            {
                return providerData;
            }
            set
            {
                providerData = value;
            }
        }

        private void DataBindingByString(string text, char SeparatorChar)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Split keeps empty parts, so "A,,B" gives three items and the middle one has an
                // empty value and caption. Each part serves as both the value and the caption.
                string[] parts = text.Split(SeparatorChar);
                if (parts != null && parts.Length > 0)
                {
                    foreach (string part in parts)
                    {
                        this.Properties.Items.Add(new RadioGroupItem(part, part));
                    }
                }
            }
        }

        private void DataBingdByCollection(object dataSource)
        {
            try
            {
                // A source that is not an ICollection adds nothing and raises no error.
                ICollection collection = dataSource as ICollection;
                if (collection != null)
                {
                    if (ProviderData is KeyValueDataProviderData)
                    {
                        KeyValueDataProviderData keyValueProviderData = (KeyValueDataProviderData)ProviderData;

                        foreach (object item in collection)
                        {
                            string display = null;
                            object value = null;

                            // Properties are looked up on each item's own runtime type, so items
                            // of different classes can share one member name. A missing property
                            // leaves that item's caption or value null, and a null element throws
                            // here.
                            PropertyInfo displayProperty = item.GetType().GetProperty(keyValueProviderData.DisplayMember);

                            PropertyInfo valueProperty = item.GetType().GetProperty(keyValueProviderData.ValueMember);

                            if (displayProperty != null)
                            {
                                // A display member that is not a string is shown as its text.
                                display = Convert.ToString(displayProperty.GetValue(item, null));
                            }
                            if (valueProperty != null)
                            {
                                value = valueProperty.GetValue(item, null);
                            }

                            this.Properties.Items.Add(new RadioGroupItem(value, display));
                        }
                    }
                    else
                    {
                        foreach (object item in collection)
                        {
                            // Without key/value settings, each element is its own value and its
                            // ToString text is the caption, so a null element throws here.
                            this.Properties.Items.Add(new RadioGroupItem(item, item.ToString()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void DataBingdByDataTable(DataTable dataSource)
        {
            try
            {
                // Column names come from ValueMember and DisplayMember, and a name missing from
                // the table makes the row indexer throw ArgumentException, which the catch passes
                // on.
                KeyValueDataProviderData keyValueProviderData = ProviderData as KeyValueDataProviderData;
                if (keyValueProviderData != null)
                {
                    foreach (DataRow row in dataSource.Rows)
                    {
                        // A display column that is not a string is shown as its text.
                        this.Properties.Items.Add(new RadioGroupItem(row[keyValueProviderData.ValueMember], Convert.ToString(row[keyValueProviderData.DisplayMember])));
                    }
                }
                else
                {
                    foreach (DataRow row in dataSource.Rows)
                    {
                        // Without key/value settings, the whole DataRow becomes the value and its
                        // ToString text becomes the caption.
                        this.Properties.Items.Add(new RadioGroupItem(row, row.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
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
            // dxErrorProvider is passed by ref, so whatever the operator stores there is kept for
            // later calls.
            return vOperator.ValidateAll(this, this, IsShowErrIco, ref this.dxErrorProvider);
        }
        #endregion

    }
}
