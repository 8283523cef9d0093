// Replacement for CLZF2 (LZF compression): DecompressFile decompresses an LZF file in place.
using System;
using System.IO;

public static class CLZF2
{
	public static void DecompressFile(string path)
	{
		File.WriteAllBytes(path, Decompress(File.ReadAllBytes(path)));
	}

	// LZF: a control byte below 32 starts a run of control+1 literal bytes; otherwise its top three bits
	// are a length (7 means a length byte follows) and, with the next byte, an offset back into the output
	public static byte[] Decompress(byte[] input)
	{
		MemoryStream output = new MemoryStream(input.Length * 2);
		byte[] buffer;
		int i = 0;
		while (i < input.Length)
		{
			int ctrl = input[i++];
			if (ctrl < 32)
			{
				if (i + ctrl + 1 > input.Length) throw new InvalidDataException("LZF literal past the end");
				output.Write(input, i, ctrl + 1);
				i += ctrl + 1;
				continue;
			}
			int len = ctrl >> 5;
			if (len == 7)
			{
				if (i >= input.Length) throw new InvalidDataException("LZF length past the end");
				len += input[i++];
			}
			if (i >= input.Length) throw new InvalidDataException("LZF offset past the end");
			int back = ((ctrl & 0x1f) << 8) + input[i++] + 1;
			buffer = output.GetBuffer();
			long start = output.Length - back;
			if (start < 0) throw new InvalidDataException("LZF reference before the start");
			for (int k = 0; k < len + 2; k++)
			{
				buffer = output.GetBuffer();
				output.WriteByte(buffer[start + k]);
			}
		}
		return output.ToArray();
	}
}
