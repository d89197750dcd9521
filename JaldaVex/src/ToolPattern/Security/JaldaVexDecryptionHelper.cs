/*
 * Reads a file laid out as a 4-byte RSA key size in bits, the RSA signature, a 4-byte length, a
 * CSP key blob and then the ciphertext. It decrypts the ciphertext with the IV and tag cut from
 * the last 32 bytes of the signature. It returns the clear bytes only if the signature verifies
 * against them, using either a caller-supplied Base64 key or, when that is null or empty, the blob
 * stored in the file. A failed check yields an empty array, which DecryptString turns into an
 * empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Concurrent;
using System.Security;
using System.Diagnostics.CodeAnalysis;

namespace JaldaVex.ToolPattern.Security
{

	/// <summary>
	/// JaldaVex Decryption helper
	/// </summary>
	public static class JaldaVexDecryptionHelper
	{
		/// <summary>
		/// RSA provider cache.
		/// </summary>
		private static readonly ConcurrentDictionary<string, RSACryptoServiceProvider> Cache = new ConcurrentDictionary<string, RSACryptoServiceProvider>();

		/// <summary>
		/// Shared by both VerifyData overloads, which each lock on it because a hash algorithm
		/// instance is not safe for concurrent use.
		/// </summary>
		private static readonly SHA256CryptoServiceProvider sha1 = new SHA256CryptoServiceProvider();

		private static bool VerifyData(byte[] buffer, byte[] signature, string verificationKey)
		{
			RSACryptoServiceProvider rsa = null;
			var result = true;

			try
			{
				rsa = new RSACryptoServiceProvider(2048);
				byte[] key = Convert.FromBase64String(verificationKey);
				// The first 12 decoded bytes are skipped and the rest is imported as the CSP blob.
				// A key shorter than 12 bytes gives a negative array size, which throws
				// OverflowException and so returns false.
				int pubStart = key.Length - 12;

				byte[] publicKeyInfo = new byte[pubStart];
				Buffer.BlockCopy(key, 12, publicKeyInfo, 0, pubStart);

				rsa.ImportCspBlob(publicKeyInfo);

				lock (sha1)
				{
					result = rsa.VerifyData(buffer, sha1, signature);
				}
			}
			catch (OverflowException)
			{
				result = false;
			}
			catch (ArgumentNullException)
			{
				result = false;
			}
			catch (IndexOutOfRangeException)
			{
				result = false;
			}
			finally
			{
				if (rsa != null)
				{
					rsa.Dispose();
					rsa = null;
				}
			}

			return result;
		}

		/// <summary>
		/// Same check as the Base64 overload, but the blob is imported whole and any exception
		/// counts as a failed verification.
		/// </summary>
		private static bool VerifyData(byte[] buffer, byte[] signature, byte[] publicKeyInfo)
		{
			RSACryptoServiceProvider rsa = null;
			var result = true;
			try
			{
				rsa = new RSACryptoServiceProvider(2048);

				rsa.ImportCspBlob(publicKeyInfo);

				lock (sha1)
				{
					result = rsa.VerifyData(buffer, sha1, signature);
				}
			}
			catch (OverflowException)
			{
				result = false;
			}
			catch (ArgumentNullException)
			{
				result = false;
			}
			catch (IndexOutOfRangeException)
			{
				result = false;
			}
			catch (Exception)
			{
				result = false;
			}
			finally
			{
				if (rsa != null)
				{
					rsa.Dispose();
					rsa = null;
				}
			}

			return result;
		}

		/// <summary>
		/// Decrypts the byte array.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <param name="verificationKey">The verification key.</param>
		/// <returns>The decrytped data in byte array</returns>
		/// <exception cref="System.ObjectDisposedException">This object was disposed.</exception>
		public static byte[] DecryptByte(string filePath, string verificationKey)
		{
			using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
			{
				byte[] recordedIv = new byte[16];
				byte[] recordedTag = new byte[16];
				byte[] encrytedByte;
				byte[] sigSize = new byte[4];
				byte[] verificationKeyBuffer = null;

				fileStream.Read(sigSize, 0, sigSize.Length);
				// The header holds the key size in bits, so dividing by 8 gives the signature
				// length: 2048 bits gives a 256-byte signature.
				byte[] sig = new byte[BitConverter.ToInt32(sigSize, 0) / 8];

				fileStream.Read(sig, 0, sig.Length);

				// The IV is the 16 bytes starting 32 from the end of the signature and the tag is
				// the final 16, matching how the encryption helper cuts them.
				Buffer.BlockCopy(sig, sig.Length - 32, recordedIv, 0, 16);
				Buffer.BlockCopy(sig, sig.Length - 16, recordedTag, 0, 16);

				byte[] verificationKeyLength = new byte[4];
				fileStream.Read(verificationKeyLength, 0, verificationKeyLength.Length);

				verificationKeyBuffer = new byte[BitConverter.ToInt32(verificationKeyLength, 0)];

				fileStream.Read(verificationKeyBuffer, 0, verificationKeyBuffer.Length);

				// Everything after the two length fields, the signature and the key blob is
				// ciphertext. For example, a 1000-byte file with a 256-byte signature and a
				// 100-byte blob leaves 1000 - 256 - 4 - 100 - 4 = 636 bytes.
				encrytedByte = new byte[fileStream.Length - sig.Length
					- sigSize.Length - verificationKeyBuffer.Length - verificationKeyLength.Length];

				fileStream.Read(encrytedByte, 0, encrytedByte.Length);

				// decrypt the protected secure content in memory
				byte[] clearText = ALVATRO.ToolPattern.Security.DataProtection.EncryptionHelper.Decrypt(encrytedByte, recordedIv, recordedTag);

				// check the signature of the decrypted content
				if (string.IsNullOrEmpty(verificationKey))
				{
					// With no caller key, the blob stored in the file itself is the verifier.
					if (VerifyData(clearText, sig, verificationKeyBuffer))
					{
						return clearText;
					}

					return new byte[0];
				}

				if (VerifyData(clearText, sig, verificationKey))
				{
					return clearText;
				}

				return new byte[0];
			}
		}

		/// <summary>
		/// Decrypts the string.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <param name="verificationKey">The verification key.</param>
		/// <returns>A string of decrypted data</returns>
		/// <exception cref="System.ObjectDisposedException">This object was disposed.</exception>
		public static string DecryptString(string filePath, string verificationKey)
		{
			byte[] encrytedData = DecryptByte(filePath, verificationKey);

			// The bytes are read as UTF-16, the encoding the encryption helper produced by copying
			// each char as two bytes.
			return Encoding.Unicode.GetString(encrytedData);
		}

	}

}
