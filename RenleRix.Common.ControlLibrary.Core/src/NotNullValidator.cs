namespace RenleRix.Common.ControlLibrary.Core
{
    using System;
    using System.Text;
    using System.Windows.Forms;
    using RenleRix.Common.Serialize;

    /// <summary>
    /// 检查非空验证器
    /// </summary>
    [Serializable]
    public class NotNullValidator : ValidatorBase
    {
        #region 重写

        /// <summary>
        /// A value is empty when it is null, when its ToString gives null or "", or when it is
        /// DateTime.MinValue. A string made only of spaces passes.
        /// </summary>
        protected override bool OnValidate(ValidateObjectInfo valueObjectInfo)
        {
            if (valueObjectInfo.Value != null)
            {
                // A DateTime never converts to empty text, so an empty date is shown by MinValue
                // instead.
                if (valueObjectInfo.Value is DateTime)
                {
                    DateTime value = (DateTime)valueObjectInfo.Value;
                    if (value == DateTime.MinValue)
                    {
                        this.Message = "此项内容不能为空";
                        return false;
                    }
                }
                else if (string.IsNullOrEmpty(valueObjectInfo.Value.ToString()))
                {
                    this.Message = "此项内容不能为空";
                    return false;
                }
            }
            else
            {
                this.Message = "此项内容不能为空";
                return false;
            }
            return true;
        }

        public override string ValidatorName
        {
            get
            {
                return EValidatorName.不为空验证.ToString();
            }
        }

        /// <summary>
        /// 序列化,成功返回序列化值
        /// </summary>
        public override string Serialize()
        {
            ISerializeObject so = SerializerCreator.CreateSerializer();
            return so.SerializeObject<NotNullValidator>(this, Encoding.UTF8);
        }

        /// <summary>
        /// 反序列化，成功返回控件对象
        /// </summary>
        public override Validator Deserialize(string text)
        {
            ISerializeObject so = SerializerCreator.CreateSerializer();

            // Gives null when the serializer returns null.
            return so.DeserializeObject<NotNullValidator>(text, Encoding.UTF8);
        }

        #endregion
    }
}
