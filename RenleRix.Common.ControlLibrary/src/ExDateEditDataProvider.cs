/*
 * Adapts an ExDateNavigateEdit to IDataProvider, so callers can read and write the control's value
 * through a shared interface. DataSource passes the control's EditValue through unchanged. Value
 * works in DateTime terms through the control's DateTime property, where DateTime.MinValue stands
 * for an empty editor. ProviderData is only stored here, and Dispose does nothing.
 */
using System;
using System.Windows.Forms;
using RenleRix.Common.ControlLibrary.Core;
using DevExpress.XtraEditors;

namespace RenleRix.Common.ControlLibrary
{
    /// <summary>    
    ///  说明： 提供直接实现数据源操作 的日期编辑控件
    /// </summary>
    class ExDateEditDataProvider : IDataProvider, IDisposable
    {
        /// <summary>
        /// 绑定的控件
        /// </summary>
        private ExDateNavigateEdit ctrl;

        private DataProviderData providerData;

        #region  构造函数

        #region ExDateEditDataProvider 实例化

        public ExDateEditDataProvider(ExDateNavigateEdit ctrl)
        {
            // Only a reference to the control is kept, not a copy of its value, so every read
            // reflects the control's current text.
            this.ctrl = ctrl;
        }
        #endregion

        #endregion

        #region IDataProvider 成员

        /// <summary>
        /// 数据源
        /// </summary>
        public object DataSource
        {
            get
            {
                return ctrl.EditValue;
            }
            set
            {
                ctrl.EditValue = value;

            }
        }


        #endregion

        #region IDataProvider 成员

        /// <summary>
        /// 当前值
        /// </summary>
        public object Value
        {
            get
            {
                // Yields the date parsed from the control's text, or DateTime.MinValue when the
                // text is empty or is not a date.
                return ctrl.DateTime;
            }
            set
            {
                if (value is DateTime)
                {
                    ctrl.DateTime = (DateTime)value;
                }
                else
                {
                    DateTime dateTime = DateTime.MinValue;
                    // `value as string` gives null for any non-string, and TryParse fails on null,
                    // so a boxed number or other object goes to the MinValue branch and clears the
                    // control, just like an unparsable string.
                    if (DateTime.TryParse(value as string, out dateTime))
                    {
                        ctrl.DateTime = dateTime;
                    }
                    else
                    {
                        ctrl.DateTime = DateTime.MinValue;
                    }
                }
            }
        }


        #endregion

        #region IDataProvider 成员

        /// <summary>
        /// 检索条件信息
        /// </summary>
        public DataProviderData ProviderData
        {
            get
            {
                return providerData;
            }
            set
            {
                providerData = value;
            }
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Holds nothing to release; ExDateNavigateEdit.Dispose calls this.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
