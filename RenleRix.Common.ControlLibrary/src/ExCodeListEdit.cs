/*
 * Multi-choice code picker built on the tree-list combo box: the popup is split into the check-box
 * tree and a ucCheakCodeList side list that holds the checked codes, lets their wording be edited
 * and reports deletions. Checking or unchecking a node adds or removes its code in the side list,
 * and the editor text is rebuilt from the side list on each change and when the popup closes. The
 * side list keeps OldCodes, filled from the tree's nodes, alongside CheckCodes and EditCodes, and
 * GetCoventText maps text between original and current wording using them. SetValueCodeList loads
 * a saved list and GetValueCodeList reads the edited result back.
 */
namespace RenleRix.Common.ControlLibrary
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraTreeList.Nodes;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Resources;
    using System.Windows.Forms;
    using RenleRix.Common.ControlLibrary.Core;

    [Serializable, ToolboxBitmap(typeof(PopupContainerEdit))]
    public class ExCodeListEdit : ExTreeListComboBoxEdit
    {
        protected ucCheakCodeList _ucCheakCodeList;
        private Boolean isFistShow = true;
        private SplitContainerControl splitCtr;
        /// <summary>
        /// Last list loaded or read back; GetValueCodeList overwrites it from the side list, so it
        /// does not follow checks made in between.
        /// </summary>
        private AYCodeList _valueCodeList;
      

        public ExCodeListEdit()
        {
            base.IsAY = true;
            base.IsCheckBoxes = true;
            base.IsPinyinSearch = true;

            splitCtr = new SplitContainerControl();
            splitCtr.Dock = DockStyle.Fill;
            splitCtr.FixedPanel = SplitFixedPanel.None;
            splitCtr.CollapsePanel = SplitCollapsePanel.None;
            _valueCodeList = new AYCodeList();

            _ucCheakCodeList = new ucCheakCodeList();
           
            // The base's tree is moved into the left panel to fill it; the side list takes the
            // right panel.
            exTreeList.Dock = DockStyle.Fill;
            splitCtr.Panel1.Controls.Add(exTreeList);
            splitCtr.Panel2.Controls.Add(_ucCheakCodeList);

            // Clearing first drops whatever the base class put in the popup, so the split
            // container (the tree beside the side list) is its only child.
            this.popupContainerControl.Controls.Clear();
            this.popupContainerControl.Controls.Add(splitCtr);
            // The side list drives the editor through three events: new text, a deleted code to
            // uncheck in the tree, and a request to close the popup.
            _ucCheakCodeList.EditNewValueChangedEvent += new EditNewValueChanged(_ucCheakCodeList_EditNewValueChangedEvent);
            _ucCheakCodeList.DelAYCodeEvent += new DelAYCodeChanged(_ucCheakCodeList_DelAYCodeEvent);
            _ucCheakCodeList.CloseBasePopup += new RenleRix.Common.ControlLibrary.ClosePopup(_ucCheakCodeList_CloseBasePopup);

            // At most nine nodes may be checked by default; the property stays settable in code
            // though hidden from the designer.
            MaxCheckedNum = 9;
        }

        /// <summary>
        /// Routed through this class's ClosePopup, so the editor text is refreshed from the side
        /// list before the popup closes.
        /// </summary>
        private void _ucCheakCodeList_CloseBasePopup()
        {
            this.ClosePopup();
        }

        /// <summary>
        /// A code removed in the side list is unchecked in the tree by its code.
        /// </summary>
        private void _ucCheakCodeList_DelAYCodeEvent(string code)
        {
            DelCheckedNode(code);
        }

        private void _ucCheakCodeList_EditNewValueChangedEvent(string text)
        {
                this.Text = text;
        }

        /// <summary>
        /// Only checks tied to a node are handled; a null node changes nothing. Example: checking a
        /// node with code K adds K to the side list, unchecking it removes K, and either way the
        /// editor text becomes the side list's current text.
        /// </summary>
        protected override void _exTreeList_OnCheckTextChanged(string text, bool isClick, TreeListNode checkNode)
        {
            if (checkNode != null)
            {
                AYCode aycode = GetAYCodeByNode(checkNode);
                if (checkNode.Checked)
                {
                    _ucCheakCodeList.AddAYCode(aycode);
                }
                else
                {
                    _ucCheakCodeList.DelAYCode(aycode.Code);
                }
                this.Text = _ucCheakCodeList.GetNewText();
            }
        }

        protected override void BackDelText()
        {
            // The text is mapped back to original wording, so only the codes no longer in it are
            // deleted. An empty result clears the side list entirely.
            string coventText = GetCoventText(this.Text,false);
            if (!string.IsNullOrEmpty(coventText))
            {
                DelText(coventText);
                this.Text = _ucCheakCodeList.GetNewText();
            }
            else
            {
                DelText(coventText);
                _ucCheakCodeList.DelALLAYCode();
            }
          
        }

        /// <summary>
        /// With isGetNewText, original wording is swapped for the checked code's current content
        /// unless that code has an edit entry. Otherwise original-wording tokens are kept and
        /// other matches are mapped back to original wording. The tokens are matched on exact text,
        /// and when several codes share that text the first one is used.
        /// </summary>
        public string GetCoventText(string text, bool isGetNewText)
        {
            // Null or empty text is returned unchanged.
            if (!string.IsNullOrEmpty(text))
            {
                List<string> parts = new List<string>();

                // Surrounding commas are dropped first, so ",a,b," splits into a and b; inner
                // empty tokens, as in "a,,b", are kept.
                string[] tokens = text.Trim(',').Split(',');
                if (isGetNewText)
                {
                    foreach (string txt in tokens)
                    {
                        // Example: OldCodes holds code K as "old", CheckCodes holds K as "new" and
                        // EditCodes lacks K, so the token "old" becomes "new"; with K in EditCodes
                        // it stays "old".
                        List<AYCode> oldMatches = _ucCheakCodeList.OldCodes.Where(ayCode => ayCode.Content == txt).ToList();
                        if (oldMatches.Count > 0)
                        {
                            List<AYCode> checkMatches = _ucCheakCodeList.CheckCodes.Where(ayCode => ayCode.Code == oldMatches[0].Code).ToList();
                            List<AYCode> editMatches = _ucCheakCodeList.EditCodes.Where(ayCode => ayCode.Code == oldMatches[0].Code).ToList();
                            if (checkMatches.Count > 0 && editMatches.Count == 0)
                            {
                                parts.Add(checkMatches[0].Content);
                            }
                            else
                            {
                                parts.Add(txt);
                            }
                        }
                        else
                        {
                            parts.Add(txt);
                        }
                    }
                }
                else
                {
                    foreach (string txt in tokens)
                    {
                        // Tokens already in original wording are kept as they are.
                        List<AYCode> oldMatches = _ucCheakCodeList.OldCodes.Where(ayCode => ayCode.Content == txt).ToList();
                        if (oldMatches.Count > 0)
                        {
                            parts.Add(txt);
                            continue;
                        }
                        else
                        {
                            List<AYCode> checkMatches = _ucCheakCodeList.CheckCodes.Where(ayCode => ayCode.Content == txt).ToList();
                            if (checkMatches.Count > 0)
                            {
                                // A current wording is traced to its code and back to that code's
                                // original wording, e.g. "new" for code K returns "old"; tokens
                                // matched nowhere fall through unchanged.
                                List<AYCode> oldByCode = _ucCheakCodeList.OldCodes.Where(ayCode => ayCode.Code == checkMatches[0].Code).ToList();
                                if (oldByCode.Count > 0)
                                {
                                    parts.Add(oldByCode[0].Content);
                                    continue;
                                }
                            }
                        }
                        parts.Add(txt);

                    }
                }
                // Each part is prefixed with a comma and the leading one trimmed; the trim also
                // drops empty parts at either end, so { "", "a" } gives "a".
                string allText = "";
                foreach (string part in parts)
                {
                    allText += ',' + part;
                }
                return allText.Trim(',');
            }
            else
            {
                return text;
            }
         
        }

        /// <summary>
        /// Forced on: the getter always returns true and the setter ignores its value.
        /// </summary>
        [Browsable(false)]
        public override bool IsCheckBoxes
        {
            get
            {
                return true;
            }
            set
            {
                base.IsCheckBoxes = true;
            }
        }

        /// <summary>
        /// The editor text is taken from the side list, then the popup is closed through the base's
        /// own closing path rather than this override again.
        /// </summary>
        public override void ClosePopup()
        {
            this.Text = _ucCheakCodeList.GetNewText();
            base.ClosePopupByBase();
        }

        [Browsable(false)]
        public override int MaxCheckedNum
        {
            get
            {
                return base.MaxCheckedNum;
            }
            set
            {
                base.MaxCheckedNum = value;
            }
        }

        public override object Value
        {
            get
            {
                return this.exTreeList.Value;
            }
            set
            {
                // Same parsing as ExCodeEdit.Value: an object array or comma-separated string of
                // ids; anything else clears the tree and goes to EditValue.
                object[] ids = value as object[];
                if (ids == null && !string.IsNullOrEmpty(value as string))
                {
                    ids = value.ToString().Split(new char[] { ',' });
                }

                if (ids == null)
                {
                    _vaulesID = ids;
                    exTreeList.DelAllValues();
                    this.EditValue = value;
                }
                else
                {
                    exTreeList.Value = ids;
                    _vaulesID = ids;
                    isShowDefVaule = true;
                    this.Text = exTreeList.Text;
                }
            }
        }

        /// <summary>
        /// Loads a saved list; a null list is stored and nothing else changes.
        /// </summary>
        public void SetValueCodeList(AYCodeList list)
        {
            _valueCodeList = list;
            if (_valueCodeList != null)
            {
                // The codes are gathered in list order, e.g. codes K and L give { K, L }, and
                // checked in the tree through the base's Value, bypassing this class's setter.
                object[] ids = new object[_valueCodeList.Count];
                int i = 0;
                foreach (AYCode ayCode in _valueCodeList)
                {
                    ids[i] = ayCode.Code;
                    i++;
                }
                // CheckCodes is emptied before the tree is checked and then set to the given list,
                // and EditCodes is emptied, so no earlier picks or edits remain.
                this._ucCheakCodeList.CheckCodes.Clear();
                base.Value = ids;
                this._ucCheakCodeList.CheckCodes = _valueCodeList;
                this._ucCheakCodeList.EditCodes.Clear();
                this._ucCheakCodeList.OldCodes.Clear();
      
                // OldCodes is rebuilt from the nodes now checked, giving each code's tree wording
                // for GetCoventText to map back to.
                foreach (TreeListNode node in exTreeList.CheckNodes)
                {
                    this._ucCheakCodeList.OldCodes.Add(GetAYCodeByNode(node));
                }
                // The side list is rebound only after all three collections are set, and the
                // editor text is then taken from it.
                this._ucCheakCodeList.DataBind();

                this.Text = _ucCheakCodeList.GetNewText();
            }
        }

        public AYCodeList GetValueCodeList()
        {
            // The result is read afresh from the side list on every call and also kept in
            // _valueCodeList.
            _valueCodeList = _ucCheakCodeList.GetNewAYCodes();
            return _valueCodeList;
        }
    }
}
