// Stands in for the Scut client's DESAlgorithmNew: password text encoded for the wire.
using System.Security.Cryptography;
using System.Text;

public class DESAlgorithmNew
{
    // DES-CBC (key and IV: the key's first 8 bytes) of the UTF-8 text, as Base64.
    public string EncodePwd(string text, string key)
    {
        byte[] k = new byte[8];
        byte[] kb = Encoding.UTF8.GetBytes(key ?? "");
        Array.Copy(kb, k, Math.Min(8, kb.Length));
        using (DES des = DES.Create())
        {
            des.Key = k;
            des.IV = k;
            byte[] b = Encoding.UTF8.GetBytes(text ?? "");
            return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(b, 0, b.Length));
        }
    }
}
