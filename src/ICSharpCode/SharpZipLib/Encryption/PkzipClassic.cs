using System;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Checksums;

namespace ICSharpCode.SharpZipLib.Encryption
{
	/// <summary>
	/// PkzipClassic embodies the classic or original encryption algorithem used in Pkzip archives.
	/// It is a weak algorithm that relies on a very small 32 bit key and a fixed exclusive or operation.
	/// </summary>
	public abstract class PkzipClassic : SymmetricAlgorithm
	{
		/// <summary>
		/// Generates new encryption keys based on given seed
		/// </summary>
		/// <param name="seed">The seed value to initialise keys with.</param>
		/// <returns>A new key value.</returns>
		static public byte[] GenerateKeys(byte[] seed)
		{
			if ( seed == null ) {
				throw new ArgumentNullException("seed");
			}
			if ( seed.Length == 0 ) {
				throw new ArgumentException("Length is zero", "seed");
			}

			// These three starting values are the fixed initial key state of classic PKZIP
			// encryption. Changing them breaks compatibility with every archive that uses this
			// scheme.
			uint[] result = new uint[3] { 0x12345678, 0x23456789, 0x34567890 };

			// Each seed byte updates the keys in order. Key 1 uses the freshly updated key 0, and
			// key 2 uses the top byte of the updated key 1.
			for ( int i = 0; i < seed.Length; ++i ) {
				result[0] = Crc32.ComputeCrc32(result[0], seed[i]);
				result[1] = result[1] + ( byte )result[0];
				result[1] = result[1] * 0x08088405 + 1;
				result[2] = Crc32.ComputeCrc32(result[2], ( byte )(result[1] >> 24));
			}

			byte[] interimResult = new byte[12];
			// Each key is written low byte first. A key of 0x12345678 becomes the bytes 78 56 34
			// 12.
			for ( int i = 0; i < 4; ++i ) {
				interimResult[i] = ( byte )(( result[0] >> (i * 8) ) & 0xff);
				interimResult[i + 4] = (byte) (( result[1] >> (i * 8) ) & 0xff);
				interimResult[i + 8] = (byte) (( result[2] >> (i * 8) ) & 0xff);
			}

			return interimResult;
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="PkzipClassic"/> class from being created.
		/// </summary>
		protected PkzipClassic()
		{
		}
	}
}
