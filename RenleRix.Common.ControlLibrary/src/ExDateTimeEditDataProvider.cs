/*
 * Adapts an ExDateEdit control to IDataProvider. DataSource passes the control's raw EditValue
 * through, while Value reads and writes the control's typed DateTime and coerces incoming values
 * to a date.
 */
using System;
using RenleRix.Common.ControlLibrary.Core;

namespace RenleRix.Common.ControlLibrary
{
    internal class ExDateTimeEditDataProvider : IDataProvider
    {
        ExDateEdit ctrl;
        public ExDateTimeEditDataProvider(ExDateEdit ctrl)
        {
            this.ctrl = ctrl;
        }
        public void Dispose()
        {

        }
        private DataProviderData providerData;
        public DataProviderData ProviderData
        {
            get => providerData;
            set => providerData = value;
        }

        #region Provider

        public object DataSource
        {
            get => ctrl.EditValue;
            set => ctrl.EditValue = value;
        }

        public object Value
        {
            get
            {
                return ctrl.DateTime;
            }

            set
            {
                // A boxed DateTime is unboxed and assigned directly, with no parsing.
                if (value is DateTime)
                {
                    ctrl.DateTime = (DateTime)value;
                }
                else
                {
                    DateTime dateTime = DateTime.MinValue;
                    // `value as string` yields null for null or any non-string object, and
                    // TryParse then returns false, so those inputs reach the MinValue branch.
                    // Strings are parsed with the current culture.
                    if (DateTime.TryParse(value as string, out dateTime))
                    {
                        ctrl.DateTime = dateTime;
                    }
                    else
                    {
                        // Unparseable input stores DateTime.MinValue rather than keeping the
                        // control's previous date.
                        ctrl.DateTime = DateTime.MinValue;
                    }
                }
            }
        }
        #endregion

    }
}
