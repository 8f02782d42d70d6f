/*
 * Wraps the value that a validator checks, so Validator.Validate takes one object whatever the
 * control's value type is.
 */
using System.ComponentModel;

namespace RenleRix.Common.ControlLibrary.Core {
    /// <summary>
    /// 验证对象的信息Value
    /// </summary>
    public class ValidateObjectInfo {
        /// <summary>
        /// 属性Value值
        /// </summary>
        private object _value;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        public object Value {
            get { return _value; }
            set { _value = value; }
        }

        public ValidateObjectInfo() {
        }

        /// <summary>
        /// Value may be null. ExpressionValidator then treats it as empty text and lets it pass.
        /// </summary>
        public ValidateObjectInfo(object value) {
            this.Value = value;
        }
    }
}
