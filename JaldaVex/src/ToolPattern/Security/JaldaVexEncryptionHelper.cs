using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace JaldaVex.ToolPattern.Security
{
	/// <summary>
	/// JaldaVex encryption helper.
	/// </summary>
	public class JaldaVexEncryptionHelper
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="JaldaVexEncryptionHelper" /> class.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="output">The output.</param>
		public JaldaVexEncryptionHelper(Stream source, string output)
		{
			using (StreamReader streamData = new StreamReader(source))
			{
				DoEncrypt(streamData, output);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JaldaVexEncryptionHelper" /> class.
		/// </summary>
		/// <param name="pathFile">The path file.</param>
		/// <param name="output">The output.</param>
		/// <exception cref="FileNotFoundException">The specified file cannot be found.</exception>
		/// <exception cref="DirectoryNotFoundException">The specified file cannot be found.</exception>
		/// <exception cref="NotSupportedException">The path specified is in an invalid format.</exception>
		/// <exception cref="ArgumentNullException">Path is a null reference.- or -Mode is a null reference.</exception>
		/// <exception cref="ArgumentException">Path is an empty string (""), contains only white space, or contains one or more invalid characters.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Mode contains an invalid value.</exception>
		/// <exception cref="UnauthorizedAccessException">Access is denied to the specified file.  Path specifies a directory.- or -The caller does not have the required permission.</exception>
		/// <exception cref="System.IO.IOException">An I/O error, such as specifying <see cref="F:System.IO.FileMode.CreateNew" /> when the file specified by <paramref name="path" /> already exists, occurred.  - or -The stream has been closed. </exception>
		public JaldaVexEncryptionHelper(string pathFile, string output)
		{
			using (StreamReader stream = new StreamReader(pathFile))
			{
				DoEncrypt(stream, output);
			}
		}

		/// <summary>
		/// Does the encrypt.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <param name="output">The output.</param>
		/// <exception cref="ArgumentNullException">Path is a null reference.- or -Mode is a null reference.</exception>
		/// <exception cref="UnauthorizedAccessException">Access is denied to the specified file.- or -The caller does not have the required permission.</exception>
		/// <exception cref="ArgumentException">Path is an empty string (""), contains only white space, or contains one or more invalid characters.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Mode contains an invalid value.</exception>
		/// <exception cref="IOException">An I/O error, such as specifying <see cref="F:System.IO.FileMode.CreateNew" /> when the file specified by <paramref name="path" /> already exists, occurred.  - or -The stream has been closed.</exception>
		/// <exception cref="PathTooLongException">The path is too long.</exception>
		/// <exception cref="DirectoryNotFoundException">Could not find part of the path specified by the <paramref name="path" /> parameter.</exception>
		/// <exception cref="FileNotFoundException">Could not find the specified file with <paramref name="path" />.</exception>
		/// <exception cref="NotSupportedException">Path specified a device.- or -The path specified with <paramref name="path" /> is in an invalid format.- or -Access to the path specified with <paramref name="path" /> is denied.</exception>
		/// <exception cref="ObjectDisposedException">The object was disposed.</exception>
		[SuppressMessage("Microsoft.Usage",
			 "CA2202:Ne pas supprimer d'objets plusieurs fois")]
		public void DoEncrypt(StreamReader file, string output)
		{
			if (file == null || output == null)
			{
				return;
			}

			using (FileStream fs = new FileStream(output, FileMode.Create, FileAccess.ReadWrite))
			{
				string contents = file.ReadToEnd();

				file.Close();

				byte[] buffer = new byte[contents.Length * 2];

				Buffer.BlockCopy(contents.ToCharArray(), 0, buffer, 0, buffer.Length);

				var parameters = new System.Security.Cryptography.CspParameters { Flags = CspProviderFlags.CreateEphemeralKey };

				using (var rsa = new RSACryptoServiceProvider(2048, parameters))
				using (var sha1 = new SHA256CryptoServiceProvider())
				{
					var signature = rsa.SignData(buffer, sha1);
					byte[] privateKeyInfo = rsa.ExportCspBlob(false);

					// use Rijndael to encrypt the whole content block

					using (var rijndael = new RijndaelManaged())
					{
						rijndael.Mode = CipherMode.CBC;
						byte[] recordedIV = new byte[16];
						Buffer.BlockCopy(signature, signature.Length - 32, recordedIV, 0, 16);

						byte[] recordedTag = new byte[16];
						Buffer.BlockCopy(signature, signature.Length - 16, recordedTag, 0, 16);

						fs.Write(BitConverter.GetBytes(rsa.KeySize), 0, 4);
						fs.Write(signature, 0, signature.Length);
						fs.Write(BitConverter.GetBytes(privateKeyInfo.Length), 0, 4);
						fs.Write(privateKeyInfo, 0, privateKeyInfo.Length);

						using (ICryptoTransform transformer = rijndael.CreateEncryptor(recordedIV, recordedTag))
						{
							using (var encStream = new CryptoStream(fs, transformer, CryptoStreamMode.Write))
							{
								encStream.Write(buffer, 0, buffer.Length);
								encStream.FlushFinalBlock();
							}
						}
					}
				}
			}
		}
	}
}
