/*
 * Transforms strings by XOR-ing their UTF-8 bytes with a repeating key and wrapping the result in
 * Base64. XOR with the same key undoes itself, so one private routine serves both directions.
 * Encode and Decode use a key created afresh each run; Encrypt and Decrypt take the key as a
 * string.
 */
using System;
using System.Text;
using Random = UnityEngine.Random;

public class SimpleEcoding {

    /// <summary>
    /// A new random GUID for each process, so text from Encode can be restored by Decode only in
    /// the same run.
    /// </summary>
    public static byte[] Key = Guid.NewGuid().ToByteArray();

    public static string Encode(string value)
    {
        return Convert.ToBase64String(
            Encode(Encoding.UTF8.GetBytes(value), Key));
    }
    public static string Decode(string value)
    {
        return Encoding.UTF8.GetString(
            Encode(Convert.FromBase64String(value), Key));
    }

    public static string Encrypt(string value, string key)
    {
        return Convert.ToBase64String(
            Encode(Encoding.UTF8.GetBytes(value),
            Encoding.UTF8.GetBytes(key)));
    }
    public static string Decrypt(string value, string key)
    {
        return Encoding.UTF8.GetString(
            Encode(
            Convert.FromBase64String(value),
            Encoding.UTF8.GetBytes(key)));
    }

    private static byte[] Encode(byte[] bytes, byte[] key)
    {
        int j = 0;
        for (int i = 0; i < bytes.Length; ++i)
        {
            // Key bytes repeat cyclically: with a 16-byte key, input byte 16 uses key byte 0
            // again.
            bytes[i] ^= key[j];
            if (++j == key.Length)
            {
                j = 0;
            }
        }
        // The input array is changed in place and then returned.
        return bytes;
    }
}
