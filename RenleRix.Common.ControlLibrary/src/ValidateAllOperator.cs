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
        /// <param name="ictr"></param>
        /// <param name="ctr"></param>
        /// <returns></returns>
        public ValidateResultCollection ValidateAll(IControl ictr, Control ctr, bool IsShowErrIco, ref DXErrorProvider dxErrorProvider)
        {
            // An empty collection means every rule passed, and the caller can check Count without
            // a null test.
            ValidateResultCollection collection = new ValidateResultCollection();
            if (ictr.ValidatorOperator.Validators == null)
            {
                return collection;
            }
            var objValidateInfo = new ValidateObjectInfo(ictr.DataProvider.Value);
            foreach (Validator itemValidator in ictr.ValidatorOperator.Validators)
            {
                if (itemValidator == null)
                {
                    continue;
                }

                // Every rule gets the same value object, built once before the loop from
                // DataProvider.Value.
                var vr = itemValidator.Validate(objValidateInfo);

                if (!vr.IsValid)
                {
                    collection.Add(vr);
                }
            }
            //显示图标
            if (IsShowErrIco)
            {
                string str = "";
                foreach (ValidateResult item in collection)
                {
                    // Each message ends with CRLF, so the tooltip shows one rule per line.
                    str += item.ErrorInfo + "\r\n";
                }
                // A provider is created only on the first call that shows icons; through ref it
                // stays with the caller and is reused.
                if (dxErrorProvider == null)
                {
                    dxErrorProvider = new DXErrorProvider();
                }
                // Errors are cleared first, so a control that now passes loses its old icon.
                dxErrorProvider.ClearErrors();
                if (!string.IsNullOrEmpty(str))
                {
                    dxErrorProvider.SetError(ctr, str);
                    dxErrorProvider.SetIconAlignment(ctr, ErrorIconAlignment.BottomRight);
                }
            }
            else
            {
                if (dxErrorProvider != null)
                {
                    // With icons off, no provider is created, but an existing one is still
                    // cleared.
                    dxErrorProvider.ClearErrors();
                }
            }
            return collection;
        }    
        }
}
