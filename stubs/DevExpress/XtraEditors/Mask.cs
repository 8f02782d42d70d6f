// Stand-in for DevExpress.XtraEditors.Mask and DevExpress.Data.Mask (DevExpress WinForms): the input masks of the text editors.
using System;
using System.Text.RegularExpressions;

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, RegEx, DateTime, Numeric }

    public class MaskProperties
    {
        private string editMask = "";

        public MaskType MaskType { get; set; }

        public string EditMask
        {
            get { return editMask; }
            set { editMask = value ?? ""; }
        }

        /// <summary>Whether the editor may hold this text while the user is still typing.</summary>
        internal bool AcceptsPartial(string text)
        {
            if (string.IsNullOrEmpty(text)) return true;
            switch (MaskType)
            {
                case MaskType.RegEx:
                    return DevExpress.Data.Mask.RegExMaskManager.IsPrefix(editMask, text);
                case MaskType.Numeric:
                    foreach (char c in text)
                        if (!char.IsDigit(c) && c != '-' && c != '.' && c != ',') return false;
                    return true;
                case MaskType.DateTime:
                    // Digits, the usual date separators and the signs that the mask's date format writes (AM/PM designators too).
                    string signs = "-/.: " + new DateTime(2000, 1, 1, 1, 1, 1).ToString(editMask) + new DateTime(2000, 12, 31, 23, 59, 59).ToString(editMask);
                    foreach (char c in text)
                        if (!char.IsDigit(c) && signs.IndexOf(c) < 0) return false;
                    return true;
            }
            return true;
        }

        /// <summary>Whether the finished text satisfies the mask.</summary>
        internal bool AcceptsComplete(string text)
        {
            if (string.IsNullOrEmpty(text)) return true;
            if (MaskType == MaskType.RegEx) return DevExpress.Data.Mask.RegExMaskManager.IsMatch(editMask, text);
            DateTime d;
            if (MaskType == MaskType.DateTime) return DateTime.TryParse(text, out d);
            return AcceptsPartial(text);
        }
    }
}

namespace DevExpress.Data.Mask
{
    /// <summary>
    /// Tests text against a RegEx edit mask: whole matches, and prefixes that a few more characters
    /// (the mask's own literal characters and some digits) can still complete. (This namespace, whose
    /// parent ExCodeEdit imports, holds it.)
    /// </summary>
    public static class RegExMaskManager
    {
        private const int Depth = 6;

        internal static bool IsMatch(string mask, string text)
        {
            return Regex.IsMatch(text, "^(?:" + mask + ")$");
        }

        internal static bool IsPrefix(string mask, string text)
        {
            Regex re = new Regex("^(?:" + mask + ")$");
            if (re.IsMatch(text)) return true;
            string alphabet = Alphabet(mask);
            return CanComplete(re, text, alphabet, Depth);
        }

        private static bool CanComplete(Regex re, string text, string alphabet, int depth)
        {
            if (depth == 0) return false;
            foreach (char c in alphabet)
            {
                string t = text + c;
                if (re.IsMatch(t) || CanComplete(re, t, alphabet, depth - 1)) return true;
            }
            return false;
        }

        private static string Alphabet(string mask)
        {
            string a = "";
            // A few digits stand for all: enough to satisfy digit classes such as [1-9], [012], [123] or \d.
            if (mask.Contains("\\d") || mask.IndexOfAny("0123456789".ToCharArray()) >= 0) a += "01239";
            foreach (char c in mask)
                if (!char.IsLetterOrDigit(c) && "\\()[]{}?*+|^$,".IndexOf(c) < 0 && a.IndexOf(c) < 0) a += c;
            if (mask.Contains("\\w") || mask.Contains("a-z")) a += "a";
            return a;
        }
    }
}
