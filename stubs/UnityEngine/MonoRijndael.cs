// Stand-in for the Unity engine's Mono runtime: RijndaelManaged with 256-bit blocks, which .NET's own class refuses.
// It stands in the global namespace, so the game's `new RijndaelManaged()` reaches it; the cipher is BouncyCastle's.
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

public class RijndaelManaged
{
	public PaddingMode Padding = PaddingMode.PKCS7;
	public CipherMode Mode = CipherMode.CBC;
	public int KeySize = 256;
	public int BlockSize = 128;

	public ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
	{
		IBlockCipherPadding padding = Padding == PaddingMode.Zeros ? new ZeroBytePadding() : new Pkcs7Padding();
		var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(BlockSize)), padding);
		cipher.Init(true, new ParametersWithIV(new KeyParameter(key), iv));
		return new Transform(cipher, BlockSize / 8);
	}

	class Transform : ICryptoTransform
	{
		readonly PaddedBufferedBlockCipher cipher;
		readonly int size;
		public Transform(PaddedBufferedBlockCipher cipher, int size) { this.cipher = cipher; this.size = size; }
		public int InputBlockSize { get { return size; } }
		public int OutputBlockSize { get { return size; } }
		public bool CanTransformMultipleBlocks { get { return true; } }
		public bool CanReuseTransform { get { return false; } }
		public int TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset)
		{
			return cipher.ProcessBytes(input, offset, count, output, outputOffset);
		}
		public byte[] TransformFinalBlock(byte[] input, int offset, int count)
		{
			return cipher.DoFinal(input, offset, count);
		}
		public void Dispose() { }
	}
}
