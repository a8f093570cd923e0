/*
 * Hashes a string with MD5 and returns the 16-byte digest as 32 uppercase hex characters.
 */
using System.Text;
using System.Security.Cryptography;

namespace FenroTec.Upgrade.Engine
{
    public class ToolsFuns
    {
        public static string MdDecode(string StrCode)
        {
            MD5 Md5 = MD5.Create();
            // The text is turned into bytes with the system default encoding, so the same text can
            // hash differently on machines with different code pages.
            byte[] tmpByte = Md5.ComputeHash(Encoding.Default.GetBytes(StrCode));
            StringBuilder mkey = new StringBuilder();
            for (int i = 0; i < tmpByte.Length; i++)
            {
                mkey.Append(tmpByte[i].ToString("X2"));
            }
            return mkey.ToString();
        }

    }
}
