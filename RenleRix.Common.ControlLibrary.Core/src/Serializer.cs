namespace RenleRix.Common.ControlLibrary.Core
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Stores one validator as text together with its namespace and full type name, so the matching
    /// type can be found again when it is read back.
    /// </summary>
    [Serializable]
    public class ValidatorsSerializeData
    {
        #region 字段

        private string validatorNamespace;
        private string validatorFullName;
        private string validatorXML;

        #endregion 字段

        #region 属性

        /// <summary>
        /// 验证器命名空间
        /// </summary>
        public string ValidatorNamespace
        {
            get { return this.validatorNamespace; }
            set { this.validatorNamespace = value; }
        }


        /// <summary>
        /// 验证器名字
        /// </summary>
        public string ValidatorFullName
        {
            get { return this.validatorFullName; }
            set { this.validatorFullName = value; }
        }


        /// <summary>
        /// 验证器值
        /// </summary>
        public string ValidatorXML
        {
            get { return this.validatorXML; }
            set { this.validatorXML = value; }
        }

        #endregion

    }

    /// <summary>
    /// Serializable list of stored validators. Order and duplicates are kept as added.
    /// </summary>
    [Serializable]
    public class ValidatorsSerializeDataList : Collection<ValidatorsSerializeData>
    {

    }
}
