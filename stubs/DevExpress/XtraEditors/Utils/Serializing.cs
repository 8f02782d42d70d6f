// Stand-in for DevExpress.Utils.Serializing (DevExpress WinForms): the attribute that marks a property for layout saving.
using System;

namespace DevExpress.Utils.Serializing
{
    /// <summary>Marks a property whose value is kept when a control's layout is saved (the namespace, which ExFileUpload imports, holds it).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XtraSerializableProperty : Attribute
    {
    }
}
