using System.Text;

public class MD5
{
	/// <summary>
	/// UTF-8 bytes of the text, MD5, lowercase hex.
	/// </summary>
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hashBytes = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder hash = new StringBuilder();
		for (int i = 0; i < hashBytes.Length; i++) {
			hash.Append(hashBytes[i].ToString("x2"));
		}
		return hash.ToString();
	}
}
