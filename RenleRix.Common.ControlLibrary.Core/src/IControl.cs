namespace RenleRix.Common.ControlLibrary.Core
{
    /// <summary>
    /// Members a form control in this library provides for validation, data binding, property
    /// access and serialization.
    /// </summary>
    public interface IControl
    {
        IValidatorOperator ValidatorOperator { get; }

        /// <summary>
        /// 数据交互接口
        /// </summary>
        IDataProvider DataProvider { get; set; }

        /// <summary>
        /// 扩展数据承载对象
        /// </summary>
        ExDataObject DataTag { get; set; }

        /// <summary>
        /// 属性操作器
        /// </summary>
        IPropertyOperator PropertyOperator { get; }

        /// <summary>
        /// 序列化接口
        /// </summary>
        ICustomSerializer CustomSerializer { get; }
    }

    public interface ICustomSerializer
    {
        void Serialize(System.IO.Stream stream);

        void Deserialize(System.IO.Stream stream);
    }

    /// <summary>
    /// Disposable, so whoever owns a provider must dispose it.
    /// </summary>
    public interface IDataProvider : System.IDisposable
    {
        /// <summary>
        /// 数据源
        /// </summary>
        object DataSource
        { get; set; }

        /// <summary>
        /// 数据值
        /// </summary>
        object Value
        { get; set; }

        /// <summary>
        /// 数据提供数据
        /// </summary>
        DataProviderData ProviderData
        {
            get; set;
        }
    }

    /// <summary>
    /// Gets and sets control properties by name. PropertyOperator returns an empty string for
    /// unknown names and ignores unknown names when setting.
    /// </summary>
    public interface IPropertyOperator
    {
        void SetPropertyValue(string name,object value);

        object GetPropertyValue(string name);
    }

    public interface IValidatorOperator
    {
        /// <summary>
        /// Content visibility makes the designer serialize the items in the collection rather than
        /// replace the collection object.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        ValidatorCollection Validators { get; set; }

        /// <summary>
        /// IsShowErrIco decides whether error icons are shown on the controls while they are
        /// checked.
        /// </summary>
        ValidateResultCollection ValidateAll(bool IsShowErrIco);
    }
}
