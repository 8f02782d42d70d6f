/*
 * Maps each level-one GB2312 Chinese character to the lowercase first letter of its pinyin by
 * encoding it to two bytes, forming a code, and finding which range of Starts holds that code.
 */
using System.Text;

namespace RenleRix.Common.Text
{
    /// <summary>
    /// 汉字拼音首字母
    /// </summary>
    public static class SpellTable
    {
        // GB2312 一级汉字按拼音排序，各首字母的起始区位码（最后一个为一级汉字的结束码）
        private static readonly int[] Starts =
        {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
            0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA
        };

        private const string Letters = "abcdefghjklmnopqrstwxyz";

        /// <summary>
        /// 把汉字转换为小写的拼音首字母，其他字符（含二级汉字）原样保留
        /// </summary>
        public static string FormatToChineseSpell(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            StringBuilder result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                byte[] bytes = gb2312.GetBytes(c.ToString());
                // The high byte is shifted 8 bits, so bytes H and L give H*256+L; single-byte
                // results such as ASCII get 0, which is below every start, so they are kept
                // unchanged.
                int code = bytes.Length == 2 ? bytes[0] << 8 | bytes[1] : 0;
                char spell = c;
                // Letters has one entry fewer than Starts, so Starts[i + 1] stays in range and the
                // last start only closes the final range; a code in no range leaves the character
                // as it was.
                for (int i = 0; i < Letters.Length; i++)
                {
                    if (code >= Starts[i] && code < Starts[i + 1])
                    {
                        spell = Letters[i];
                        break;
                    }
                }
                result.Append(spell);
            }
            return result.ToString();
        }
    }
}
