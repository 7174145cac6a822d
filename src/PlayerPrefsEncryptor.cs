using System;
using System.Text;

/// <summary>
/// Encoding of the player's data in PlayerPrefs: Base64 of the UTF-8 text.
/// </summary>
public static class PlayerPrefsEncryptor
{
    public static string Encrypt(string _value)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(_value ?? string.Empty));
    }

    /// <summary>
    /// A value that is not Base64, such as a caller's plain default, is returned as it is.
    /// </summary>
    public static string Decrypt(string _value)
    {
        if (string.IsNullOrEmpty(_value))
        {
            return string.Empty;
        }

        byte[] bytes = new byte[_value.Length];
        int length;
        return Convert.TryFromBase64String(_value, bytes, out length) ? Encoding.UTF8.GetString(bytes, 0, length) : _value;
    }
}
