namespace RenleRix.Common.ControlLibrary.Core
{
    using System;
    using System.ComponentModel;
    using System.Text;
    using System.Windows.Forms;
    using RenleRix.Common.Serialize;

    /// <summary>
    /// 检查长度限制验证器
    /// </summary>
    [Serializable]
    public class LengthValidator : ValidatorBase
    {
        #region 字段

        /// <summary>
        /// Zero for MaxLength means no limit. OnValidate then skips both the maximum and the
        /// minimum check.
        /// </summary>
        private int m_minLength = 0;//最小长度
        private int m_maxLength = 0;//最大长度

        #endregion

        #region 属性

        [Description("控件值的最小长度")]
        [DisplayName("最小长度")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int MinLength
        {
            get
            {
                return this.m_minLength;
            }
            set
            {
                // Keeps MinLength at or below MaxLength. With max 10, setting min 15 gives min 10.
                // With max 0, setting min 5 sets both to 5, so the check becomes active.
                if (value > this.m_maxLength)
                {
                    if (this.m_maxLength != 0)
                    {
                        this.m_minLength = this.m_maxLength;
                    }
                    else
                    {
                        this.m_maxLength = value;
                        this.m_minLength = value;
                    }
                }
                else
                {
                    this.m_minLength = value;

                }
            }

        }

        [Description("控件值的最大长度")]
        [DisplayName("最大长度")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int MaxLength
        {
            get
            {
                return this.m_maxLength;
            }
            set
            {
                // Raises the new value to MinLength when it is lower. With min 5, setting max 3
                // gives max 5.
                if (value < this.m_minLength)
                {
                    this.m_maxLength = this.m_minLength;
                }
                else
                {
                    this.m_maxLength = value;
                }
            }
        }

        #endregion

        #region 重写

        protected override bool OnValidate(ValidateObjectInfo valueObjectInfo)
        {
            // With MaxLength 0 every value passes, even when MinLength is set.
            if (MaxLength > 0)
            {
                int length = 0;
                // Null and empty values count as length 0, so they fail whenever MinLength is
                // above 0.
                if (valueObjectInfo.Value != null && !string.IsNullOrEmpty(valueObjectInfo.Value.ToString()))
                {
                    // Leading and trailing spaces are not counted: "  ab " has length 2.
                    length = valueObjectInfo.Value.ToString().Trim().Length;
                }

                if (length > this.MaxLength)
                {
                    this.Message = "内容长度过长，不能超过"+this.MaxLength+"个字符";
                    return false;
                }

                if (length < this.MinLength)
                {
                    this.Message = "内容长度过短，不能少于" + this.MinLength + "个字符";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The name is the enum member's text, so renaming that member changes this value.
        /// </summary>
        public override string ValidatorName
        {
            get
            {
                return EValidatorName.长度限制验证.ToString();
            }
        }

        /// <summary>
        /// 序列化,成功返回序列化值
        /// </summary>
        public override string Serialize()
        {
            // Writes only through the shared serializer, encoded as UTF-8. The reading side must
            // use the same encoding.
            ISerializeObject so = SerializerCreator.CreateSerializer();
            return so.SerializeObject<LengthValidator>(this, Encoding.UTF8);
        }

        /// <summary>
        /// 反序列化，成功返回控件对象
        /// </summary>
        public override Validator Deserialize(string text)
        {
            ISerializeObject so = SerializerCreator.CreateSerializer();

            return so.DeserializeObject<LengthValidator>(text, Encoding.UTF8);
        }

        #endregion
    }

}
