using System.Text;

public class MD5
{
	/// <summary>
	/// UTF-8 bytes of the text, MD5, lowercase hex.
	/// </summary>
	public static string Md5Sum(string strToEncrypt)
	{
		return System.Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt)));
	}
}
