namespace RenleRix.Common.ControlLibrary.Core
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Reads and writes public properties of the wrapped control by name, using reflection on the
    /// control's runtime type.
    /// </summary>
    public class PropertyOperator : IPropertyOperator
    {
        private Control ctrl;

        public PropertyOperator(Control ctrl)
        {
            this.ctrl = ctrl;
        }

        public void SetPropertyValue(string name, object value)
        {
            // GetProperty throws AmbiguousMatchException if the type has more than one property
            // with this name, such as one hidden by "new".
            PropertyInfo pi = ctrl.GetType().GetProperty(name);
            // An unknown name is silently ignored, so a misspelled name sets nothing.
            if (pi != null)
            {
                pi.SetValue(ctrl, value, null);
            }
        }

        public object GetPropertyValue(string name)
        {
            PropertyInfo pi = ctrl.GetType().GetProperty(name);
            if (pi != null)
            {
                return pi.GetValue(ctrl, null);
            }
            // A missing property gives an empty string, not null, so callers cannot tell it apart
            // from a property whose value is empty.
            return "";
        }
    }


}
