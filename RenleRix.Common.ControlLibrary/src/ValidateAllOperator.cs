/*
 * Runs every non-null validator of a control against the value from its DataProvider and collects
 * the failing results. When icons are requested, the failure messages are joined into one error
 * shown on the given control, and the error provider is created through the ref parameter if
 * needed. When icons are off, any existing errors are cleared.
 */
using DevExpress.XtraEditors.DXErrorProvider;
using System.Windows.Forms;
using RenleRix.Common.ControlLibrary.Core;

namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// 验证的公共功能类
    /// </summary>
    public class ValidateAllOperator
    {
        /// <summary>
        /// 验证自身
        /// </summary>
        /// <param name="control"></param>
        /// <param name="iconControl"></param>
        /// <returns></returns>
        public ValidateResultCollection ValidateAll(IControl control, Control iconControl, bool IsShowErrIco, ref DXErrorProvider dxErrorProvider)
        {
            ValidateResultCollection collection = new ValidateResultCollection();
            // A null collection returns an empty result without touching the error provider, so
            // any icon already shown stays.
            if (control.ValidatorOperator.Validators == null)
            {
                return collection;
            }
            // The value is read once, and all validators share the same info object; for the date
            // editor it is a DateTime, MinValue when empty.
            var validateInfo = new ValidateObjectInfo(control.DataProvider.Value);
            foreach (Validator itemValidator in control.ValidatorOperator.Validators)
            {
                if (itemValidator == null)
                {
                    continue;
                }

                var result = itemValidator.Validate(validateInfo);

                if (!result.IsValid)
                {
                    collection.Add(result);
                }
            }
            //显示图标
            if (IsShowErrIco)
            {
                string errorText = "";
                foreach (ValidateResult item in collection)
                {
                    // Each message is followed by CRLF; for example, failures "A" and "B" give
                    // "A\r\nB\r\n".
                    errorText += item.ErrorInfo + "\r\n";
                }
                if (dxErrorProvider == null)
                {
                    // Stored back through ref so the caller keeps this provider for later calls.
                    dxErrorProvider = new DXErrorProvider();
                }
                // Old errors are cleared first, so a passing run removes an earlier icon.
                dxErrorProvider.ClearErrors();
                if (!string.IsNullOrEmpty(errorText))
                {
                    dxErrorProvider.SetError(iconControl, errorText);
                    dxErrorProvider.SetIconAlignment(iconControl, ErrorIconAlignment.BottomRight);
                }
            }
            else
            {
                if (dxErrorProvider != null)
                {
                    // Icons off: errors are removed but the provider is kept.
                    dxErrorProvider.ClearErrors();
                }
            }
            return collection;
        }    
        }
}
