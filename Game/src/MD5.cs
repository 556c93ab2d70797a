using System.Text;

/// <summary>
/// The game's checksum helper: MD5 of the UTF-8 bytes, as 32 lower-case hex digits.
/// </summary>
public class MD5
{
    public static string GetMd5String(string text)
    {
        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
