/*
 * Converts between Base64 strings, byte arrays and files. Each file method reads or writes the
 * whole file at once, and SaveBase64ToFile replaces an existing file.
 */
using System;
using System.IO;

namespace Helper
{
    public static class EncodeExtensions
    {
        public static byte[] DecodeBase642ByteArray(this string base64)
        {
            return Convert.FromBase64String(base64);
        }
    }

    public class clsFileHelper
    {
        public void SaveBase64ToFile(string base64, string filename)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String(base64));
        }

        public string Base64FromFile(string filename)
        {
            return Convert.ToBase64String(File.ReadAllBytes(filename));
        }
    }
}
