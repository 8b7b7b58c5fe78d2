// Stand-in of the LandanexClass DES text helper: DES-CBC over .NET, Base64 text.
using System.Text;

namespace LandanexClass.Common
{
    public static class DES
    {
        static readonly byte[] Key = Encoding.ASCII.GetBytes("XqSd2Key");

        public static string Encrypt(string text)
        {
            using var des = System.Security.Cryptography.DES.Create();
            des.Key = Key;
            return Convert.ToBase64String(des.EncryptCbc(Encoding.UTF8.GetBytes(text), Key));
        }

        public static string Decrypt(string text)
        {
            using var des = System.Security.Cryptography.DES.Create();
            des.Key = Key;
            return Encoding.UTF8.GetString(des.DecryptCbc(Convert.FromBase64String(text), Key));
        }
    }
}
