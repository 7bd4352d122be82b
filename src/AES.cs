using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES over text: the key and IV are derived from the key string and the result is base64. An
/// empty string stays empty, so a first start with nothing stored loads defaults.
/// </summary>
public static class AES
{
    public static string Encrypt(string plainText, string key)
    {
        if (string.IsNullOrEmpty(plainText))
            return string.Empty;
        using (var aes = Create(key))
        {
            var bytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }
    }

    public static string Decrypt(string cipherText, string key)
    {
        if (string.IsNullOrEmpty(cipherText))
            return string.Empty;
        using (var aes = Create(key))
        {
            var bytes = Convert.FromBase64String(cipherText);
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }
    }

    private static Aes Create(string key)
    {
        var aes = Aes.Create();
        var keyBytes = Encoding.UTF8.GetBytes(key);
        aes.Key = SHA256.HashData(keyBytes);
        aes.IV = MD5.HashData(keyBytes);
        return aes;
    }
}
