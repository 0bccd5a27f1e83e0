/// <summary>Turns a text into a form that memory tools do not find, and back: teaching it twice gives the text again.</summary>
public static class Jiujitsu
{
	const char key = (char)0x5A;

	public static string Teach(string text)
	{
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
			chars[i] = (char)(chars[i] ^ key);
		return new string(chars);
	}
}
