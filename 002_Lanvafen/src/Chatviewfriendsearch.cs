/*
 * Builds search keys from user names by mapping each character to an uppercase initial letter.
 * getSpell encodes one character as GB2312. If that yields two or more bytes, it combines the
 * first two into a code and finds the range in a sorted table that holds it, returning 'A' plus
 * that range's index. Single-byte characters are returned unchanged; multi-byte ones that fit no
 * range are dropped. The constructor stores the whole letter string and its first letter.
 */
using System;
using System.Text;
using UnityEngine;

public class ChatViewFriendSearch
{
    /**
    *  创建搜索的结构体
    */
    public ChatViewFriendSearch(string userName, string id)
    {
        // A null userName throws on Length inside GetChineseSpell; an empty one leaves both
        // HeadSpell and FullSpell empty.
        string spell = GetChineseSpell(userName);
        HeadSpell = spell.Length > 0 ? spell[0].ToString().ToUpper() : string.Empty;
        FullSpell = GetChineseSpell(userName).ToString().ToUpper();
        UserID = id;
        UserName = userName;
    }

    public string HeadSpell { get; set; }
    public string FullSpell { get; set; }
    public string UserID { get; set; }
    public string UserName { get; set; }

    // 获取每个字符串的拼音
    public static string GetChineseSpell(string strText)
    {
        int len = strText.Length;
        string myStr = string.Empty;
        for (int i = 0; i < len; i++)
        {
            // Each character is converted on its own and the results are concatenated, so the
            // output can be shorter than the input when characters map to empty.
            myStr += getSpell(strText.Substring(i, 1));
        }
        return myStr;

    }
    // 获取单一中文的拼音首字母
    public static string getSpell(string cnChar)
    {
        byte[] arrCN = Encoding.GetEncoding("gb2312").GetBytes(cnChar);
        if (arrCN.Length > 1)
        {
            int area = (short)arrCN[0];
            int pos = (short)arrCN[1];
            // The two bytes are joined high-byte first, e.g. bytes 0xB0 and 0xA1 give 0xB0A1.
            int code = (area << 8) + pos;
            int[] areacode =
            {
        45217,45253,45761,46318,46826,47010,47297,47614,48119,48119,
        49062,49324,49896,50371,50614,50622,50906,51387,51446,
        52218,52698,52698,52698,52980,53689,54481
                };
            // Range i runs from areacode[i] up to areacode[i+1]; the last range ends at 55290.
            // Where neighbouring entries are equal, the range is empty and that index never
            // matches.
            for (int i = 0; i < 26; i++)
            {
                int max = 55290;
                if (i != 25)
                {
                    max = areacode[i + 1];
                }
                if (areacode[i] <= code && code < max)
                {
                    return Encoding.UTF8.GetString(new byte[] { (byte)(65 + i) });
                }
            }

            return string.Empty;
        }
        return cnChar;
    }
}
