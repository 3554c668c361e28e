/*
 * Returns the MD5 hash of a string's UTF-8 bytes as 32 lowercase hex characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// md5 加密方式
/// </summary>
public class Md5Sum
{
    public static string Calc(string input)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] bytes = encoding.GetBytes(input);
        MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
        byte[] hash = provider.ComputeHash(bytes);
        string result = "";
        for (int i = 0; i < hash.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, so 0x0a gives "0a". The 16 hash bytes
            // already make 32 characters, so the final pad adds none.
            result += Convert.ToString(hash[i], 16).PadLeft(2, '0');
        }
        return result.PadLeft(32, '0');

    }

}
