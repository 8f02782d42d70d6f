/*
 * Extends the DevExpress combo box with data binding from a comma-separated string, a collection
 * or a DataTable, with optional substring filtering of the dropdown as the user types, with a
 * Value property that can work through key/value items, with validation, and with a copy entry in
 * the context menu. Setting DataSource clears the items and fills them through DataBingd according
 * to ProviderData.EnumDataType; when pinyin search is on, it then snapshots them into itemList. A
 * keystroke sets _isSearch, and the next TextChanged filters itemList into the visible items.
 * Clearing the text, or pressing the combo button on a filtered list, restores the snapshot.
 * isKeyValue is set during binding and decides whether Value reads and writes KeyValueItem values
 * or EditValue directly; ExComboBoxEditDataProvider separately maps Value onto any ComboBoxEdit's
 * EditValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using System.Drawing;
using RenleRix.Common.ControlLibrary.Core;
using RenleRix.Common.Text;
namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// 成型Edit控件
    /// </summary>
    [Serializable]
    [ToolboxBitmap(typeof(ComboBoxEdit))]
    public class ExComboBoxEdit : ComboBoxEdit, IControl, IDataProvider, IValidatorOperator, ICodeDom
    {
        #region 变量
        /// <summary>
        /// Created on the first read of PropertyOperator and reused afterwards.
        /// </summary>
        private IPropertyOperator propertyOperator = null;
        /// <summary>
        /// Null until assigned; the DataProvider getter then falls back to the control itself.
        /// </summary>
        private IDataProvider dataProvider = null;
        /// <summary>
        /// Passed by reference to ValidateAllOperator, so a provider stored here is kept for later
        /// validations.
        /// </summary>
        protected DXErrorProvider dxErrorProvider = null;
        protected object dataSource = null;//绑定的DataSource
        /// <summary>
        /// Snapshot of the full dropdown, copied from Properties.Items by GetItemList; filtering
        /// always starts from it, so it stays complete while Items shows only a subset.
        /// </summary>
        private List<object> itemList = null;//下拉值列表
        /// <summary>
        /// Result of the most recent filter; replaced on every search.
        /// </summary>
        private List<object> searchList = null;//检索值列表
        /// <summary>
        /// The typed text as is for Chinese input, or converted by SpellTable.FormatToChineseSpell
        /// otherwise, so that IsContainItem compares it with item text in the same form.
        /// </summary>
        private string searchPYStr;//检索拼音字符串
        #endregion
        #region 属性
        private bool _isPinyinSearch = false;
        /// <summary>
        /// Reset by the constructor and by every DataBingd call, and set true only by the two
        /// key/value binders; decides whether Items holds KeyValueItem objects that Value reads and
        /// writes.
        /// </summary>
        protected bool isKeyValue = false;//是否是key，value的值对象
        /// <summary>
        /// Recomputed on each filtering pass; chooses between raw-text and converted matching in
        /// IsContainItem.
        /// </summary>
        private bool IsChineseSearch = false;//检索的是否是中文字符串
        /// <summary>
        /// Set by any key except Enter and cleared at the end of every TextChanged, so filtering
        /// follows a keystroke rather than text set by selection or by code.
        /// </summary>
        private bool _isSearch = false;//是否检索
        /// <summary>
        /// Tracks focus through GotFocus and LostFocus; OnPressButton uses it to let a button press
        /// through while the popup is open.
        /// </summary>
        private bool focusFlag=false;

        #region 下拉控制
        /// <summary>
        /// Read when the control gains focus; it is false after construction, so the popup opens on
        /// focus only after a caller enables it.
        /// </summary>
        private bool allowAutoPopup;
        /// <summary>
        /// 是否自动弹出下拉界面
        /// </summary>
        public bool AllowAutoPopup
        {
            get { return allowAutoPopup; }
            set { allowAutoPopup = value; }
        }
        #endregion
        #endregion
        #region 初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExComboBoxEdit()
        {
            _isPinyinSearch = false;
            isKeyValue = false;
            IsChineseSearch = false;
            _isSearch = false;
            // Starts true, so a button press is honoured before the first focus events arrive.
            focusFlag = true;
            this.Validators = new ValidatorCollection();
            this.itemList = new List<object>();
            this.searchList = new List<object>();

            this.ButtonClick += new ButtonPressedEventHandler(ExComboBoxEdit_ButtonClick);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(ExComboBoxEdit_KeyPress);
            if (this.IsPinyinSearch)
            {
                this.Properties.TextEditStyle = TextEditStyles.Standard;
                this.TextChanged += new EventHandler(ExComboBoxEdit_TextChanged);
            }
            GotFocus += new EventHandler(ExComboBoxEdit_GotFocus);
            LostFocus += new EventHandler(ExComboBoxEdit_LostFocus);
            this.AllowAutoPopup = false;

            //菜单项 
            Menu.Items[2].Visible = false;
            // The built-in item at index 2 is hidden and a copy item is inserted in its place; the
            // arguments, including Menu.Items[2].Image, are evaluated before Insert runs, so the
            // new item takes the hidden item's image and the hidden item moves to index 3.
            Menu.Items.Insert(2, new DXMenuItem("复制", new EventHandler(CopyMenuItem_Click), Menu.Items[2].Image));
        }

        /// <summary>
        /// Selects the whole text and puts it on the clipboard with the flag that keeps it there
        /// after the application exits; empty text copies nothing.
        /// </summary>
        private void CopyMenuItem_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(this.Text))
            {
                SelectAll();
                System.Windows.Forms.Clipboard.SetDataObject(this.Text, true);
            }
        }
        protected override DXPopupMenu Menu
        {
            get
            {
                return base.Menu;
            }
        }
        /// <summary>
        /// A button press while the popup is open is ignored unless the control has focus; with the
        /// popup closed it always reaches the base handler.
        /// </summary>
        protected override void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            if (!IsPopupOpen || focusFlag)
            {
                base.OnPressButton(buttonInfo);
            }

        }
        /// <summary>
        /// Left empty, so the base handling of a mouse-down that would close the popup does not
        /// run.
        /// </summary>
        protected override void OnMouseDownClosePopup()
        {
        }
        private void ExComboBoxEdit_LostFocus(object sender, EventArgs e)
        {
            focusFlag = false;
        }
        private void ExComboBoxEdit_GotFocus(object sender, EventArgs e)
        {

            focusFlag = true;
            // Opens the dropdown on focus only when AllowAutoPopup is set and the popup is not
            // already open.
            if (!IsPopupOpen)
            {
                if (AllowAutoPopup)
                {
                    this.ShowPopup();
                }
            }
        }

        public override void ShowPopup()
        {
            base.ShowPopup();
            // After the base opens the popup, focus moves into the popup form when one exists.
            if (PopupForm != null)
            {
                PopupForm.Focus();
            }
        }
        private void ExComboBoxEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == ButtonPredefines.Combo)
            {
                // Fewer items than the snapshot means a filter is showing a subset, so the combo
                // button restores all of itemList and opens the list. Example: itemList holds 10
                // entries and a search left 3; since 3 < 10, all 10 return. When itemList is
                // empty, this test never passes.
                if (Properties.Items.Count < itemList.Count)
                {
                    this.Properties.Items.Clear();
                    this.Properties.Items.AddRange(itemList);
                    this.ShowPopup();
                }
            }

        }
        private void ExComboBoxEdit_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter ('\r') is excluded, so confirming a choice does not start a new filter on the
            // resulting text change.
            if (e.KeyChar != '\r')
                _isSearch = true;
        }

        private void ExComboBoxEdit_TextChanged(object sender, EventArgs e)
        {
            // Filters only when pinyin search is on and the change follows a keystroke.
            if (IsPinyinSearch && _isSearch)
            {
                if (!String.IsNullOrEmpty(this.Text))
                {
                    // Example: typing "zs" contains no double-byte character, so searchPYStr
                    // becomes the converted form and items are compared by their converted text;
                    // typing "张" keeps the raw text for a plain substring test.
                    IsChineseSearch = IsContainsChinese(this.Text.Trim());
                    if (IsChineseSearch)
                    {
                        //如果是中文查找，将特殊字符转换
                        searchPYStr = this.Text.Trim();
                    }
                    else
                    {
                        //如果是拼音查找，将特殊字符转换。
                        searchPYStr = SpellTable.FormatToChineseSpell(this.Text.Trim());
                    }
                    // The snapshot is taken from the current items on the first search when
                    // DataSource did not already fill it.
                    if (!(itemList.Count > 0))
                    {
                        GetItemList();

                    }
                    // Rebuilds Items from the full snapshot, so deleting characters widens the
                    // result again.
                    SearchItem();
                    // The popup opens only when something matched; with no matches, the list is
                    // simply left empty.
                    if (this.Properties.Items.Count > 0)
                    {
                        this.ShowPopup();
                    }
                }
                else
                {
                    // Clearing the text restores every item from itemList rather than leaving the
                    // last filtered subset; with no snapshot yet, no filter has run, so the current
                    // items are the whole list.
                    if (!(itemList.Count > 0))
                    {
                        GetItemList();
                    }
                    this.Properties.Items.Clear();
                    this.Properties.Items.AddRange(itemList);
                    this.ShowPopup();
                }
            }
            // Cleared after every change, so a later text change made by code does not filter
            // unless another key is pressed first.
            _isSearch = false;

        }
        /// <summary>
        /// 是否包含汉字
        /// </summary>
        /// <param name="words"></param>
        /// <returns></returns>
        private bool IsContainsChinese(string words)
        {
            // Encodes each character on its own in GB2312, where ASCII characters take one byte
            // and Chinese characters take two, so any two-byte result marks the text as Chinese.
            // Example: "ab张" returns true at the third character, "abc" finishes the loop and
            // returns false, and empty text returns false.
            string word = "";
            for (int i = 0; i < words.Length; i++)
            {
                word = words.Substring(i, 1);
                byte[] charBytes = Encoding.GetEncoding("gb2312").GetBytes(word);
                if (charBytes.Length == 2)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// 列表被清空时，还原列表
        /// </summary>
        private void GetItemList()
        {
            // Clearing first means a repeated call replaces the snapshot instead of appending to
            // it.
            itemList.Clear();
            foreach (var item in this.Properties.Items)
            {
                itemList.Add(item);
            }

        }

        /// <summary>
        /// 过滤包含查询关键字的下拉值,获取集合
        /// </summary>
        private void SearchItem()
        {
            // Filtering starts from itemList rather than the current Items, so each search covers
            // the whole list.
            searchList = itemList.Where(item => IsContainItem(item)).ToList();
            this.Properties.Items.Clear();
            this.Properties.Items.AddRange(searchList);

        }
        /// <summary>
        /// 判断值是否包含检索关键字
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool IsContainItem(object item)
        {
            // In Chinese mode the raw item text must contain the input as a substring; otherwise
            // the item text is converted with FormatToChineseSpell and must contain the converted
            // input. Items whose ToString is empty never match.
            string itemText = item.ToString();

            if (!string.IsNullOrEmpty(itemText))
            {
                if (IsChineseSearch)
                {
                    return itemText.Contains(searchPYStr);

                }
                else
                {
                    string itemSpell = SpellTable.FormatToChineseSpell(itemText.Trim());
                    return itemSpell.Contains(searchPYStr);
                }
            }
            return false;
        }


        #endregion

        #region 属性
        /// <summary>
        /// 是否拼音检索
        /// </summary>
        [DisplayName("是否检索")]
        [Description("是否拼音检索")]
        [Browsable(true)]
        public bool IsPinyinSearch
        {
            get
            {
                return _isPinyinSearch;
            }
            set
            {
                this._isPinyinSearch = value;
                // Removing before adding keeps at most one TextChanged subscription however often
                // the property is set; setting it to false leaves the handler detached.
                this.TextChanged -= new EventHandler(ExComboBoxEdit_TextChanged);
                if (this.IsPinyinSearch)
                {
                    // Standard style lets the user type into the editor, which the filter depends
                    // on.
                    this.Properties.TextEditStyle = TextEditStyles.Standard;
                    this.TextChanged += new EventHandler(ExComboBoxEdit_TextChanged);
                }
            }
        }
        #endregion

        #region 实现IValidatorOperator接口
        /// <summary>
        /// 验证方式集合
        /// </summary>
        [DisplayName("验证方式集合")]
        [Description("验证方式集合")]
        [Category("验证")]
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [Editor(typeof(ValidatorsEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ValidatorCollection Validators { get; set; }

        /// <summary>
        /// 数据提供者
        /// </summary>
        [Browsable(false)]
        public virtual IDataProvider DataProvider
        {
            get
            {
                // Falls back to the control itself, so the getter never returns null; assigning
                // null brings that default back on the next read.
                return dataProvider = dataProvider ?? this;
            }
            set
            {
                dataProvider = value;
            }
        }

        /// <summary>
        /// 控件数据容器
        /// </summary>
        [Browsable(false)]
        public ExDataObject DataTag { get; set; }

        /// <summary>
        /// 属性操作器
        /// </summary>
        [Browsable(false)]
        public IPropertyOperator PropertyOperator
        {
            get
            {
                // Created on first read and cached for later calls.
                return propertyOperator = propertyOperator ?? new PropertyOperator(this);
            }
        }

        /// <summary>
        /// 序列化器
        /// </summary>
        [Browsable(false)]
        public ICustomSerializer CustomSerializer { get; set; }

        public object DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {

                // Items are cleared and rebound before the old snapshot is dropped, so the new
                // source never mixes with entries from the previous one.
                if (this.Properties.Items != null)
                {
                    this.Properties.Items.Clear();
                }
                // DataBingd also resets isKeyValue, so Value follows the mode of the new source.
                DataBingd(value);
                dataSource = value;
                // With pinyin search on, the snapshot is retaken from the freshly bound items;
                // otherwise it stays empty until the first search.
                itemList.Clear();
                if (IsPinyinSearch)
                {
                    GetItemList();
                }
            }
        }
        /// <summary>
        /// 值
        /// </summary>
        public virtual object Value
        {
            get
            {
                // In key/value mode the selected KeyValueItem's value is returned instead of the
                // shown text, or null when nothing is selected.
                if (isKeyValue)
                {
                    return GetSelectValue();
                }
                else
                {
                    return this.EditValue;
                }
            }
            set
            {
                // Null and an empty value go straight to EditValue; any other value reaches
                // SetSelectValue in key/value mode.
                if (String.IsNullOrEmpty(Convert.ToString(value)))
                {
                    this.EditValue = value;
                }
                else
                {
                    // Key/value mode looks the value up among the items; plain mode assigns it
                    // straight to EditValue.
                    if (isKeyValue)
                    {
                        SetSelectValue(value);
                    }
                    else
                    {
                        this.EditValue = value;
                    }
                }
            }
        }

        /// <summary>
        /// 获取选中的value值
        /// </summary>
        /// <returns></returns>
        private object GetSelectValue()
        {
            // SelectedIndex refers to the current Items, which may be a filtered subset; the cast
            // holds because key/value binding fills Items only with KeyValueItem objects.
            if (SelectedIndex >= 0)
            {
                return ((KeyValueItem)Properties.Items[SelectedIndex]).Value;
            }
            return null;
        }

        /// <summary>
        /// 根据value设置选中项
        /// </summary>
        /// <param name="value"></param>
        private void SetSelectValue(object value)
        {
            if (value is String)
            {
                // Single quotes around a string are stripped, so "'A01'" and "A01" select the same
                // item.
                value = value.ToString().Trim('\'');
            }
            int itemIndex = 0;
            // Selects the first item whose value Equals the input and leaves the selection
            // unchanged when none does. Equals respects type, so the string "5" does not select an
            // item whose value is the integer 5.
            foreach (KeyValueItem keyValueItem in Properties.Items)
            {
                if (keyValueItem.Value.Equals(value))
                {
                    SelectedIndex = itemIndex;
                    break;
                }
                itemIndex++;
            }
        }


        /// <summary>
        ///  绑定数据
        /// </summary>
        /// <param name="dataSource"></param>
        private void DataBingd(object dataSource)
        {
            // Each bind starts in plain mode; only the key/value binders switch it back on.
            isKeyValue = false;


            if (dataSource == null)
            {
                this.Properties.Items.Clear();
            }
            else
            {
                // Without ProviderData nothing is bound, and the list stays empty.
                if (ProviderData != null)
                {
                    switch (ProviderData.EnumDataType)
                    {
                        case DataSourceType.String:
                            // Example: "A,B,C" yields three items, while "A,,B" yields an empty
                            // middle item.
                            DataBindingByString(dataSource.ToString(), ',');
                            break;
                        case DataSourceType.Collection:
                            DataBingdByCollection(dataSource);
                            break;
                        case DataSourceType.DataTable:
                            // A source that is not a DataTable binds nothing.
                            if (dataSource is DataTable)
                                DataBingdByDataTable(dataSource as DataTable);
                            break;
                    }
                }
            }
        }


        public void DataSourceIn(string condition)
        {
            System.Windows.Forms.MessageBox.Show(condition);
        }

        public void DataSourceIns(string condition)
        {
            System.Windows.Forms.MessageBox.Show(condition);
        }
        protected override void Dispose(bool disposing)
        {
            //释放DataProvider
            if (disposing && this.DataProvider != null)
            {
                // DataProvider falls back to the control itself and is never null here; assigning
                // null to DataSource clears the items and the search snapshot before the data
                // bindings are removed.
                this.DataSource = null;
                this.DataBindings.Clear();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region 实现IDataProvider接口

        /// <summary>
        /// Its EnumDataType picks the binding path in DataBingd; a KeyValueDataProviderData with
        /// differing DisplayMember and ValueMember selects key/value binding.
        /// </summary>
        [Browsable(false)]
        public DataProviderData ProviderData { get; set; }


        #region 各种类型的数据提供实现
        /// <summary>
        /// 根据String绑定
        /// </summary>
        /// <param name="text"></param>
        /// <param name="SeparatorChar"></param>
        private void DataBindingByString(string text, char SeparatorChar)
        {
            // Null or empty text adds nothing.
            if (!string.IsNullOrEmpty(text))
            {
                string[] parts = text.Split(SeparatorChar);
                if (parts != null && parts.Length > 0)
                {
                    this.Properties.Items.AddRange(parts);
                }
            }
        }

        /// <summary>
        /// 根据集合绑定
        /// </summary>
        /// <param name="dataSource"></param>
        private void DataBingdByCollection(object dataSource)
        {
            // A source that is not an ICollection binds nothing.
            ICollection items = dataSource as ICollection;
            if (items != null)
            {
                //实现解析值
                KeyValueDataProviderData keyValueProviderData = ProviderData as KeyValueDataProviderData;
                // Key/value items are built only when the display and value members name different
                // properties; equal names fall through to the single-member path.
                if (keyValueProviderData != null && !keyValueProviderData.DisplayMember.Equals(keyValueProviderData.ValueMember))
                {
                    //是键和值
                    BingdKeyValueByCollection(items, keyValueProviderData);

                }
                else
                {
                    //是普通的值
                    PropertyInfo valueMemberProperty = ProviderData.GetType().GetProperty("ValueMember");
                    // ValueMember is looked up by reflection on the runtime type of ProviderData.
                    // A provider type without that property binds the whole items, while one whose
                    // ValueMember is null binds nothing.
                    if (valueMemberProperty != null)
                    {
                        object valueMember = valueMemberProperty.GetValue(ProviderData, null);

                        //绑定某个属性的值
                        if (valueMember != null)
                        {
                            foreach (object item in items)
                            {
                                // Items lacking the named property, or whose value for it is null,
                                // are skipped. Example: with ValueMember "Code", an item whose
                                // Code is "A01" adds "A01".
                                PropertyInfo valueProperty = item.GetType().GetProperty(valueMember.ToString());
                                if (valueProperty != null)
                                {
                                    object value = valueProperty.GetValue(item, null);
                                    if (value != null)
                                    {
                                        this.Properties.Items.Add(value);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        this.Properties.Items.AddRange(items);
                    }
                }
            }
        }


        /// <summary>
        /// 绑定键和值
        /// </summary>
        /// <param name="items"></param>
        /// <param name="keyValueProviderData"></param>
        private void BingdKeyValueByCollection(ICollection items, KeyValueDataProviderData keyValueProviderData)
        {
            // Set before the loop, so the control is in key/value mode even when no item
            // qualifies.
            isKeyValue = true;
            foreach (object item in items)
            {
                PropertyInfo keyProperty = item.GetType().GetProperty(keyValueProviderData.DisplayMember);
                PropertyInfo valueProperty = item.GetType().GetProperty(keyValueProviderData.ValueMember);
                // Items missing either property, or holding a null display or value, are skipped;
                // the display value is stored as text and the value member as it is.
                if (keyProperty != null && valueProperty != null)
                {
                    object key = keyProperty.GetValue(item, null);
                    object value = valueProperty.GetValue(item, null);
                    if (key != null && value != null)
                    {
                        KeyValueItem keyValueItem = new KeyValueItem(key.ToString(), value);
                        this.Properties.Items.Add(keyValueItem);
                    }
                }
            }

        }

        /// <summary>
        /// 根据DataTable绑定
        /// </summary>
        /// <param name="dataSource"></param>
        private void DataBingdByDataTable(DataTable dataSource)
        {

            KeyValueDataProviderData keyValueProviderData = ProviderData as KeyValueDataProviderData;
            // Same choice as for collections: key/value binding happens only when the two member
            // names differ.
            if (keyValueProviderData != null && !keyValueProviderData.DisplayMember.Equals(keyValueProviderData.ValueMember))
            {
                //是键和值
                BingdKeyValueByDataTable(dataSource, keyValueProviderData);

            }
            else
            {
                //是普通的值

                PropertyInfo valueMemberProperty = ProviderData.GetType().GetProperty("ValueMember");
                // A provider type with a ValueMember property binds that column from every row,
                // database nulls included; a type without it adds the DataRow objects themselves.
                if (valueMemberProperty != null)
                {
                    //绑定某个列的值
                    object valueMember = valueMemberProperty.GetValue(ProviderData, null);
                    if (valueMember != null)
                    {
                        foreach (DataRow row in dataSource.Rows)
                        {
                            this.Properties.Items.Add(row[valueMember.ToString()]);
                        }
                    }
                }
                else
                {
                    //绑定整行数据
                    foreach (DataRow row in dataSource.Rows)
                    {
                        this.Properties.Items.Add(row);
                    }
                }


            }
        }
        /// <summary>
        /// 绑定键和值
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="keyValueProviderData"></param>
        private void BingdKeyValueByDataTable(DataTable dataSource, KeyValueDataProviderData keyValueProviderData)
        {
            // Every row is added without a null check; a database null in the display column
            // becomes empty text through ToString.
            isKeyValue = true;
            foreach (DataRow row in dataSource.Rows)
            {
                KeyValueItem keyValueItem = new KeyValueItem(row[keyValueProviderData.DisplayMember].ToString(), row[keyValueProviderData.ValueMember]);
                this.Properties.Items.Add(keyValueItem);
            }
        }
        #endregion




        #endregion

        #region 实现IValidatorOperator接口


        /// <summary>
        /// 验证全部
        /// </summary>
        /// <param name="IsShowErrIco"></param>
        /// <returns>值</returns>
        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            ValidateAllOperator validateAllOperator = new ValidateAllOperator();
            // The control is passed both as the validated control and as its validator operator;
            // dxErrorProvider goes by reference, so a provider stored there is kept across calls.
            return validateAllOperator.ValidateAll(this, this, IsShowErrIco, ref dxErrorProvider);

        }
        /// <summary>
        /// 验证数据方法接口
        /// </summary>
        [Browsable(false)]
        public IValidatorOperator ValidatorOperator
        {
            get { return this; }
        }

        #endregion
    }



    /// <summary>
    /// 下拉控件提供数据者
    /// </summary>
    public class ExComboBoxEditDataProvider : IDataProvider
    {

        /// <summary>
        /// The wrapped editor: Value reads and writes its EditValue, while DataSource is only
        /// stored and never reaches the control.
        /// </summary>
        private readonly ComboBoxEdit ctrl = null;

        public object DataSource { get; set; }

        public object Value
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

        public ExComboBoxEditDataProvider(ComboBoxEdit ctrl)
        {
            this.ctrl = ctrl;
        }

        /// <summary>
        /// Releases nothing; the wrapped control is not disposed here.
        /// </summary>
        public void Dispose()
        {

        }

        public DataProviderData ProviderData { get; set; }
    }

}
