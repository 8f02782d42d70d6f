/*
 * Defines validators that check a wrapped control value and return a result with a message. The
 * abstract Validator fixes the Validate contract and the name and message properties.
 * ValidatorBase implements Validate as a template: it calls the overridable OnValidate and copies
 * Message into the result on failure. ExpressionValidator supplies a regular-expression check and
 * saves itself to text and reads it back through the shared serializer. Each subclass redeclares
 * Message with its own backing field and designer attributes.
 */
using System;
using System.Text;
using System.ComponentModel;
using RenleRix.Common.Serialize;

namespace RenleRix.Common.ControlLibrary.Core {
    /// <summary>
    /// 验证器
    /// </summary>
    [Serializable]
    public abstract class Validator {
        /// <summary>
        /// 进行验证
        /// </summary>
        /// <param name="valueObjectInfo"></param>
        /// <returns></returns>
        public abstract ValidateResult Validate(ValidateObjectInfo valueObjectInfo);

        private string _validatorName;
        /// <summary>
        /// 验证器的名称
        /// </summary>
        public virtual string ValidatorName {
            get { return _validatorName; }
            set { _validatorName = value; }
        }

        private string _message;
        /// <summary>
        /// 错误消息
        /// </summary>
        public virtual string Message {
            get { return _message; }
            set { _message = value; }
        }
    }

    /// <summary>
    /// 默认的验证器
    /// </summary>
    [Serializable]
    public class ValidatorBase : Validator {
        /// <summary>
        /// This field is separate from Validator's field. Because the property is overridden, reads
        /// and writes through any reference use this one.
        /// </summary>
        private string _message;
        /// <summary>
        /// 错误消息
        /// </summary>
        [Browsable(false)]
        public override string Message {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// 验证方法
        /// </summary>
        /// <param name="valueObjectInfo"></param>
        /// <returns></returns>
        protected virtual bool OnValidate(ValidateObjectInfo valueObjectInfo) {
            // The default accepts everything, so a plain ValidatorBase always reports a valid
            // result.
            return true;
        }

        private string _validatorName;
        /// <summary>
        /// 验证器的名称
        /// </summary>
        [Browsable(false)]
        public override string ValidatorName {
            get { return _validatorName; }
            set { _validatorName = value; }
        }

        /// <summary>
        /// 序列化方法
        /// </summary>
        /// <returns></returns>
        public virtual string Serialize() {
            // The base versions give empty text and no object; a subclass must override both to
            // persist itself.
            return string.Empty;
        }

        /// <summary>
        /// 反序列对象
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public virtual Validator Deserialize(string text) {
            return null;
        }

        /// <summary>
        /// A null input throws ArgumentNullException. Otherwise OnValidate decides, and on failure
        /// ErrorInfo takes Message. Message is read after OnValidate runs, so a default message
        /// that OnValidate fills in is included.
        /// </summary>
        public override ValidateResult Validate(ValidateObjectInfo valueObjectInfo) {
            if (valueObjectInfo == null) {
                throw new ArgumentNullException();
            }
            ValidateResult result = new ValidateResult {
                IsValid = OnValidate(valueObjectInfo)
            };
            if (!result.IsValid) {
                result.ErrorInfo = Message;
            }
            return result;
        }
    }

    /// <summary>
    /// 基于表达式的验证器
    /// </summary>
    [Serializable]
    public class ExpressionValidator : ValidatorBase {
        private string _expression;
        /// <summary>
        /// 正则表达式
        /// </summary>
        [DisplayName("正则表达式")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("验证控件值的正则表达式")]
        [Browsable(true)]
        public string Expression {
            get { return _expression; }
            set { _expression = value; }
        }


        private string _message;
        /// <summary>
        /// 错误提示消息
        /// </summary>
        [Description("验证不通过的提示信息")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DisplayName("提示信息")]
        public override string Message {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// 进行表达式验证
        /// </summary>
        /// <param name="valueObjectInfo"></param>
        /// <returns></returns>
        protected override bool OnValidate(ValidateObjectInfo valueObjectInfo) {
            // A null or empty expression turns the check off, so any value passes.
            if (!string.IsNullOrEmpty(Expression)) {
                string text = "";
                // A null value becomes empty text, and empty text always passes; this validator
                // does not check that a value is present.
                if (valueObjectInfo.Value != null) {
                    text = valueObjectInfo.Value.ToString();
                }
                // The trimmed pattern is wrapped as ^(...)$, so the whole text must match and not
                // just part of it. For example, \d+ accepts "123" but rejects "12a". An invalid
                // pattern makes Regex throw.
                if (!string.IsNullOrEmpty(text) && !System.Text.RegularExpressions.Regex.IsMatch(text, "^(" + Expression.Trim() + ")$")) {
                    // A default message is set only when none exists. This changes the validator's
                    // own state, so the text stays for later calls.
                    if (string.IsNullOrEmpty(Message)) {
                        Message = "表达式验证未通过";
                    }
                    return false;
                }
            }
            return true;
        }

        public override string ValidatorName {
            get {
                // Only the getter is overridden, so it always returns the enum member's name.
                // Assignments still go to the inherited setter and are never read back here.
                return EValidatorName.正则表达式验证.ToString();
            }
        }

        public override string Serialize() {
            // Writes the whole object as UTF-8 text with the serializer from SerializerCreator.
            // Deserialize reads that same format back into an ExpressionValidator.
            var serializer = SerializerCreator.CreateSerializer();
            return serializer.SerializeObject(this, Encoding.UTF8);
        }

        public override Validator Deserialize(string text) {
            var serializer = SerializerCreator.CreateSerializer();
            return serializer.DeserializeObject<ExpressionValidator>(text, Encoding.UTF8);
        }
    }
}
