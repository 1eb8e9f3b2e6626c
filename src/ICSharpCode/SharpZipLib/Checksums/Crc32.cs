namespace ICSharpCode.SharpZipLib.Checksums
{
	/// <summary>
	/// The standard CRC-32 (polynomial 0xEDB88320, reflected), one byte at a time, as
	/// PkzipClassic.GenerateKeys uses it.
	/// </summary>
	public static class Crc32
	{
		static readonly uint[] crcTable = new uint[256];

		static Crc32()
		{
			for (uint n = 0; n < 256; n++) {
				uint c = n;
				for (int k = 0; k < 8; k++) {
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				}
				crcTable[n] = c;
			}
		}

		/// <summary>
		/// Updates a running CRC-32 register with one byte.
		/// </summary>
		public static uint ComputeCrc32(uint oldCrc, byte value)
		{
			return crcTable[(oldCrc ^ value) & 0xFF] ^ (oldCrc >> 8);
		}
	}
}
