namespace RenleRix.Common.ControlLibrary.Core
{
    using System;

    /// <summary>
    /// Base description of how a control gets its data. EnumDataType is the first member, String,
    /// unless it is set.
    /// </summary>
    public class DataProviderData
    {
        private DataSourceType _eDataType;

        public DataProviderData()
        {
        }

        public DataProviderData(DataSourceType eDataType)
        {
            this.EnumDataType = eDataType;
        }

        public DataSourceType EnumDataType
        {
            get { return _eDataType; }
            set { _eDataType = value; }
        }
    }

    /// <summary>
    /// For controls that show one field and store another, as ComboBox does with DisplayMember and
    /// ValueMember.
    /// </summary>
    public class KeyValueDataProviderData : DataProviderData
    {
        private string _valueMember;
        private string _displayMember;

        public string DisplayMember
        {
            get { return _displayMember; }
            set { _displayMember = value; }
        }

        public string ValueMember
        {
            get { return _valueMember; }
            set { _valueMember = value; }
        }
    }

    public class ValueDataProviderData : DataProviderData
    {
        private string _valueMember;

        public string ValueMember
        {
            get { return _valueMember; }
            set { _valueMember = value; }
        }
    }

    /// <summary>
    /// Builds a tree from rows: each row's ParentFieldName value refers to another row's
    /// KeyFieldName value. ColumnNames may be null.
    /// </summary>
    public class TreeDataProviderData : DataProviderData
    {
        private string _keyFieldName;
        private string _parentFieldName;
        private string[] _columnNames;

        public string KeyFieldName
        {
            get { return _keyFieldName; }
            set { _keyFieldName = value; }
        }

        public string ParentFieldName
        {
            get { return _parentFieldName; }
            set { _parentFieldName = value; }
        }

        public string[] ColumnNames
        {
            get { return _columnNames; }
            set { _columnNames = value; }
        }
    }

    /// <summary>
    /// 数据源类型
    /// </summary>
    public enum DataSourceType
    { 
        String,
        Collection,
        DataTable,
        None,
        // 同一种数据源的别名：对象集合、DataTable
        DataCollection = Collection,
        EntityResource = Collection,
        DataTableResource = DataTable
    }
}
