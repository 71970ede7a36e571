using System.Security.Cryptography;
using System.Text;

public static class Md5Hash
{
    /// <summary>
    /// The MD5 of the UTF-8 text as 32 lowercase hex digits.
    /// </summary>
    public static string GetMd5Hash(string input)
    {
        using (MD5 md5 = MD5.Create())
        {
            StringBuilder builder = new StringBuilder();
            foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                builder.Append(b.ToString("x2"));
            return builder.ToString();
        }
    }
}
