/*
 * XORs each character of a string with an integer key, returning null when called from another
 * assembly.
 */
using System.Reflection;
using System.Text;

internal class Module1
{
	public static string SERT(string text, int key)
	{
		if (Assembly.GetExecutingAssembly().FullName != Assembly.GetCallingAssembly().FullName)
		{
			return null;
		}
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			// The cast to char keeps only the low 16 bits of each XOR result.
			stringBuilder.Append((char)(text[i] ^ key));
		}
		return stringBuilder.ToString();
	}
}
