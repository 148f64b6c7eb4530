using System.Collections.Generic;
using System.Text;

namespace System.IO
{
	/// <summary>
	/// Static facade over the current IVPIOProvider, set by VPIO.Initialize or this type's own
	/// static constructor.
	/// </summary>
	public static class VPFile
	{
		private static IVPIOProvider _ioProvider;
		static VPFile()
		{
			Initialize(VPIOProvider.Instance);
		}
		internal static void Initialize(IVPIOProvider ioProvider)
		{
			_ioProvider = ioProvider;
		}
		/// <summary>
		/// Determines whether the specified file exists.
		/// </summary>
		/// <param name="path"></param>
		/// <returns>True if the caller has the required permissions and path contains the name of an existing file; otherwise, false. This method also returns false if path is null, an invalid path, or a zero-length string. If the caller does not have sufficient permissions to read the specified file, no exception is thrown and the method returns false regardless of the existence of path.</returns>
		public static bool Exists(string path)
		{
			return _ioProvider.FileExists(path);
		}
		public static Stream OpenRead(string path)
		{
			return VPFile.NewFileStream(path, FileMode.Open, FileAccess.Read);
		}
		internal static Stream NewFileStream(
			string path,
			FileMode mode,
			FileAccess access,
			FileShare share = FileShare.Read,
			Int32 bufferSize = VPIO.DefaultBufferSize,
			FileOptions options = FileOptions.None)
		{
			return _ioProvider.NewFileStream(path, mode, access, share, bufferSize, options);
		}
		public static string ReadAllText(string path, Encoding encoding = null)
		{
			// The encoding is only a default: detectEncodingFromByteOrderMarks lets a byte order
			// mark override it.
			using (var reader = new StreamReader(OpenRead(path), encoding ?? Encoding.UTF8,true))
			{
				return reader.ReadToEnd();
			}
		}
		/// <summary>
		/// Reads the whole file into one array; files above Int32.MaxValue bytes, about 2 GB, throw
		/// before allocating.
		/// </summary>
		public static byte[] ReadAllBytes(string path)
		{
			byte[] numArray;
			VPFileInfo fileInfo = new VPFileInfo(path);
			using (Stream stream = OpenRead(fileInfo.FullName))
			{
				var offset = 0;
				var length = fileInfo.Length;
				if (length > Int32.MaxValue)//2GB max
				{
					throw new IOException("IO.IO_FileTooLong2GB");
				}
				Int32 count = (Int32)length;
				numArray = new Byte[(Int32)length];
				// Stream.Read may return fewer bytes than asked, so the loop continues until count
				// reaches zero.
				while (count > 0)
				{
					Int32 bytesRead = stream.Read(numArray, offset, count);
					// A zero read before the expected length means the file shrank while being
					// read.
					if (bytesRead == 0)
					{
						throw new EndOfStreamException("IO.EOF_ReadBeyondEOF");
					}
					offset += bytesRead;
					count -= bytesRead;
				}
			}
			return numArray;
		}


		public static string[] ReadAllLines(string path, Encoding encoding = null)
		{
			List<string> list = new List<string>();
			using (Stream stream = OpenRead(path))
			{
				using (StreamReader streamReader = new StreamReader(stream, encoding ?? Encoding.UTF8,true))
				{
					string item;
					while ((item = streamReader.ReadLine()) != null)
						list.Add(item);
				}
			}
			return list.ToArray();
		}
		/// <summary>
		/// Read file line by line from bottom end. 
		/// if lastLineCount less than or equal to 0 or there are no content to read,then return empty string. 
		/// </summary>
		public static string ReadLastLinesText(string path, Int32 lastLineCount, Encoding encoding = null, string newline = null)
		{
			var result = string.Empty;
			try
			{
				newline = newline ?? Environment.NewLine;
				// Negative counts become zero, which yields an empty string.
				lastLineCount = Math.Max(0, lastLineCount);
				if (lastLineCount == 0)
					return result;
				encoding = encoding ?? Encoding.UTF8;
				var byteLength = encoding.GetByteCount("\n");
				var newLinebytes = encoding.GetBytes(newline);

				using (var stream = OpenRead(path))
				{
					// Upper bound of the backward scan, in bytes from the end of the file.
					var maxLine = stream.Length;
					byte[] buffer;
					Int64 startPos = byteLength, lineCount = 0;
					while (startPos <= maxLine && lineCount < lastLineCount)
					{
						// Walks backward from the end one character width at a time, counting
						// newline sequences until enough are found.
						stream.Seek(-startPos, SeekOrigin.End);
						stream.Read(newLinebytes, 0, newLinebytes.Length);
						if (encoding.GetString(newLinebytes) == newline)
							lineCount++;
						startPos += byteLength;
					}
					if (lineCount < lastLineCount)
						stream.Seek(0, SeekOrigin.Begin);
					// The text from the final scan position to the end of the file becomes the
					// result.
					buffer = new Byte[stream.Length - stream.Position];
					stream.Read(buffer, 0, buffer.Length);
					result = encoding.GetString(buffer);
				}
			}
			catch (Exception ex)
			{
				// Any failure yields an empty string rather than an exception.
				result = string.Empty;
				DALMELIO.Core.Logger.WriteLineError("Failed to read last lines text from:{0}.ex:{1}", path, ex);
			}

			return result;
		}
		/// <summary>
		/// OpenOrCreate does not truncate, so writing shorter content leaves trailing old bytes.
		/// </summary>
		public static Stream OpenWrite(string path)
		{
			return VPFile.NewFileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);

		}
		public static Stream Create(string path, Int32 bufferSize = VPIO.DefaultBufferSize, FileOptions options = FileOptions.None)
		{
			return VPFile.NewFileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None, bufferSize, options);
		}
		public static void SetAttributes(string path, FileAttributes fileAttributes)
		{
			_ioProvider.SetAttributes(path, fileAttributes);
		}
		public static void Copy(string sourceFileName, string destFileName, bool overwrite = false)
		{
			_ioProvider.CopyFile(sourceFileName, destFileName, overwrite);
		}
		public static void WriteAllText(string path, string contents)
		{
			_ioProvider.WriteAllText(path, contents);
		}
		public static void Encrypt(string path)
		{
			_ioProvider.Encrypt(path);
		}
		public static void Move(String source, String dest)
		{
			_ioProvider.MoveFile(source, dest);
		}
		public static void Delete(String path)
		{
			_ioProvider.DeleteFile(path);
		}
		public static DateTime GetCreationTimeUtc(string path)
		{
			return _ioProvider.GetCreationTimeUtc(path);
		}
		public static void SetCreationTimeUtc(string path, DateTime creationTimeUtc, bool isDirectory=false)
		{
			_ioProvider.SetCreationTimeUtc(path, creationTimeUtc, isDirectory);
		}
		public static DateTime GetLastWriteTimeUtc(string path)
		{
			return _ioProvider.GetLastWriteTimeUtc(path);
		}
		public static void SetLastWriteTimeUtc(string path, DateTime lastWriteTimeUtc, bool isDirectory=false)
		{
			_ioProvider.SetLastWriteTimeUtc(path, lastWriteTimeUtc, isDirectory);
		}
		public static DateTime GetLastAccessTimeUtc(string path)
		{
			return _ioProvider.GetLastAccessTimeUtc(path);
		}
		public static void SetLastAccessTimeUtc(string path, DateTime lastAccessTimeUtc, bool isDirectory=false)
		{
			_ioProvider.SetLastAccessTimeUtc(path, lastAccessTimeUtc, isDirectory);
		}
		internal static long GetFileLength(string fullPath)
		{
			return _ioProvider.GetFileLength(fullPath);
		}
	}
}
