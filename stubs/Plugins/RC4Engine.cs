// Stand-in for the third-party RC4 class used by the savegame: the cipher itself is BouncyCastle's RC4Engine. Written from this project's callers.
using System.Text;
using Org.BouncyCastle.Crypto.Parameters;

// The key's chars are taken as bytes (low 8 bits); clear text is encrypted as UTF-8; cipher bytes travel as chars 0-255.
public class RC4Engine
{
	public string InClearText = string.Empty;
	public string CryptedText = string.Empty;
	readonly byte[] key;

	public RC4Engine(string _key)
	{
		key = new byte[_key.Length];
		for (int i = 0; i < _key.Length; i++)
			key[i] = (byte)_key[i];
	}

	public void Encrypt()
	{
		byte[] data = Run(Encoding.UTF8.GetBytes(InClearText));
		StringBuilder sb = new StringBuilder(data.Length);
		foreach (byte b in data)
			sb.Append((char)b);
		CryptedText = sb.ToString();
	}

	public void Decrypt()
	{
		byte[] data = new byte[CryptedText.Length];
		for (int i = 0; i < data.Length; i++)
			data[i] = (byte)CryptedText[i];
		InClearText = Encoding.UTF8.GetString(Run(data));
	}

	byte[] Run(byte[] _in)
	{
		Org.BouncyCastle.Crypto.Engines.RC4Engine rc4 = new Org.BouncyCastle.Crypto.Engines.RC4Engine();
		rc4.Init(true, new KeyParameter(key));
		byte[] result = new byte[_in.Length];
		rc4.ProcessBytes(_in, 0, _in.Length, result, 0);
		return result;
	}
}
