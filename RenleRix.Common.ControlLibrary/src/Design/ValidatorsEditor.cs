/*
 * Lets the property grid edit a ValidatorCollection: Validator is the declared item type, three
 * concrete validator types are offered for adding, and each item is labelled by its ValidatorName.
 * The class of the same name in the parent namespace only derives from this one, so either
 * namespace gives the same editor.
 */
namespace RenleRix.Common.ControlLibrary.Design
{
    using System;
    using System.ComponentModel.Design;
    using RenleRix.Common.ControlLibrary.Core;

    /// <summary>
    /// 验证方式集合的设计器编辑器：在属性窗口中增删控件的验证器（不为空、长度限制、正则表达式）。
    /// </summary>
    public class ValidatorsEditor : CollectionEditor
    {
        public ValidatorsEditor()
            : base(typeof(ValidatorCollection))
        {
        }

        public ValidatorsEditor(Type type)
            : base(type)
        {
        }

        protected override Type CreateCollectionItemType()
        {
            return typeof(Validator);
        }

        /// <summary>
        /// These three are the only types the add button can create, so a new validator kind must
        /// be listed here to be addable in the designer.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            return new Type[] { typeof(NotNullValidator), typeof(LengthValidator), typeof(ExpressionValidator) };
        }

        protected override string GetDisplayText(object value)
        {
            Validator validator = value as Validator;
            // Falls back to the base text when the item is not a Validator or its name is null or
            // empty.
            return validator != null && !string.IsNullOrEmpty(validator.ValidatorName) ? validator.ValidatorName : base.GetDisplayText(value);
        }
    }
}

namespace RenleRix.Common.ControlLibrary
{
    using System;

    /// <summary>
    /// 控件文件不引用 Design 命名空间时所用的同一个验证方式集合编辑器。
    /// </summary>
    public class ValidatorsEditor : Design.ValidatorsEditor
    {
        public ValidatorsEditor()
        {
        }

        public ValidatorsEditor(Type type)
            : base(type)
        {
        }
    }
}
