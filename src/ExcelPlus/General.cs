using System.Text;

namespace ExcelPlus
{
    static class General
    {
        /// <summary>
        /// GB2312 一级汉字按拼音排序，这是字母 A 到 Z 各自的第一个区位码（I、U、V 没有汉字）
        /// </summary>
        static readonly int[] areaCodes = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481, 55290 };

        /// <summary>
        /// 每个汉字换成它拼音的大写首字母，其它字符不变，与 spzlb.pybm 相同："耐克" 给出 "NK"
        /// </summary>
        public static string GetInitials(string text)
        {
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            StringBuilder sb = new StringBuilder();
            foreach (char ch in text)
            {
                byte[] bytes = gb2312.GetBytes(ch.ToString());
                // Only two-byte characters get a code, first byte times 256 plus second: bytes 200
                // and 10 give 51210. Single-byte characters get 0, which is below every bound, so
                // they stay unchanged.
                int code = bytes.Length == 2 ? bytes[0] * 256 + bytes[1] : 0;
                char initial = ch;
                for (int i = 0; i < 26; i++)
                {
                    // Equal neighbouring bounds form an empty range, so those letters never come
                    // out. Codes at or past the last bound stay unchanged.
                    if (code >= areaCodes[i] && code < areaCodes[i + 1])
                    {
                        initial = (char)('A' + i);
                        break;
                    }
                }
                sb.Append(initial);
            }
            return sb.ToString();
        }
    }
}
