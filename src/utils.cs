using System;
using System.Text;

/// <summary>
/// The protocol's encoding of payloads sent with the access key (player position, rewards): the text's
/// bytes are combined with the key's bytes and sent as Base64.
/// </summary>
public static class utils
{
    public static string shaderE(string plain, string key)
    {
        byte[] data = Encoding.UTF8.GetBytes(plain);
        byte[] keyBytes = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(key) ? "0" : key);
        for (int i = 0; i < data.Length; i++)
        {
            data[i] ^= keyBytes[i % keyBytes.Length];
        }

        return Convert.ToBase64String(data);
    }
}
