/*
 * Hashes text as UTF-8 with MD5 and returns the digest as 32 lowercase hex characters.
 */
using System.Security.Cryptography;
using System.Text;

public static class Fun
{
    public static string md5(string str)
    {
        using (MD5 md5 = MD5.Create())
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(str)))
            {
                // x2 pads each byte to two digits, so 10 becomes 0a.
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }
}
