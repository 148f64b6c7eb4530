using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.IO
{
	/// <summary>
	/// Handling user storage and file access
	/// </summary>
	public static class VPIO
	{
		/// <summary>
		/// Decimal gigabyte scaled by 1.024, so one unit is 1,024,000,000 bytes rather than 2^30.
		/// </summary>
		public const double BytesPerGb = 1.024E+09;
		public const Int32 BufferSize = 65536; //64KB
		public const Int32 BigBufferSize = 33554432; //32MB
		private const Double Mb = 1048576.0;
		public const Int32 DefaultBufferSize = 4096; //4KB
		/// <summary>
		/// Throttle settings shared by every CopyFile call in the process; zero values leave copies
		/// unthrottled.
		/// </summary>
		private static Double _sleepSize;
		private static Int32 _sleepIntervalInMs;
		/// <summary>
		/// file name filter use to valid the path
		/// </summary>
		private static Regex _fileNameFilter;
		/// <summary>
		/// Built lazily once from the invalid file name and path characters, escaped so they form
		/// one character class.
		/// </summary>
		private static Regex FileNameFilter
		{
			get
			{
				if (_fileNameFilter == null)
				{
					string regexString = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
					_fileNameFilter = new Regex(string.Format("[{0}]", Regex.Escape(regexString)));

				}
				return _fileNameFilter;
			}
		}
		/// <summary>
		/// valid the file name, removes invalid file name and path characters from the input fileName.
		/// </summary>
		public static string ValidateFileName(string fileName)
		{
			// Null or empty input is returned unchanged; if the replace fails the original name is
			// also returned, after logging.
			if (string.IsNullOrEmpty(fileName) == false)
			{
				try
				{
					return FileNameFilter.Replace(fileName, string.Empty);
				}
				catch (Exception)
				{
					DALMELIO.Core.Logger.WriteLineError("Failed to validate file path:{0}", fileName);
				}
			}

			return fileName;
		}
		/// <param name="sleepSize">in MB</param>
		public static void SetSleepParameter(Double sleepSize, int sleepIntervalInMs)
		{
			_sleepSize = sleepSize;
			_sleepIntervalInMs = sleepIntervalInMs;
		}
		/// <summary>
		/// Streams source into dest, overwriting dest, then restores the source's three UTC
		/// timestamps on the copy.
		/// </summary>
		public static void CopyFile(string source, string dest, Int32 bufferSize, FileShare fileShare = FileShare.Read)
		{
			VPFileInfo info = new VPFileInfo(source);
			// Times are read before copying because opening and reading the source can change its
			// last access time.
			DateTime creationTime = info.CreationTimeUtc, lastAccessTime = info.LastAccessTimeUtc, lastWriteTime = info.LastWriteTimeUtc;
			using (VPFileStream streamIn = new VPFileStream(source, FileMode.Open, FileAccess.Read, fileShare, DefaultBufferSize, FileOptions.None))
			{
				// Write-through pushes each write to disk, so the throttle pause reflects real
				// disk traffic.
				using (VPFileStream streamOut = new VPFileStream(dest, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, bufferSize, FileOptions.WriteThrough))
				{
					Int32 bytesRead;
					byte[] buffer = new byte[bufferSize];
					Int64 cumulativeBytes = 0;

					while ((bytesRead = streamIn.Read(buffer, 0, buffer.Length)) != 0)
					{
						streamOut.Write(buffer, 0, bytesRead);
						cumulativeBytes += bytesRead;
						// With _sleepSize at zero every chunk reaches the threshold, so any
						// positive interval sleeps after each buffer.
						if (cumulativeBytes >= _sleepSize * VPIO.Mb
						   && _sleepIntervalInMs > 0)
						{
							Thread.Sleep(_sleepIntervalInMs);
							// Counter restarts after each pause so pauses recur per threshold and
							// never accumulate.
							cumulativeBytes = 0;
						}
					}
				}
			}

			//set file time back to src file's date.
			VPFile.SetCreationTimeUtc(dest, creationTime);
			// Timestamps are set after the streams are disposed; setting them while the stream is
			// open would be overwritten on close.
			VPFile.SetLastWriteTimeUtc(dest, lastWriteTime);
			VPFile.SetLastAccessTimeUtc(dest, lastAccessTime);
		}
		public static void CopyFile(string source, string dest)
		{
			VPIO.CopyFile(source, dest, VPIO.BufferSize);
		}
		/// <summary>
		/// COPY ALL into such as A-->B if B not exist else A-->B\A.
		/// </summary>
		/// <param name="source">source folder</param>
		/// <param name="dest">destination folder</param>
		public static void CopyFolder(string source, string dest)
		{
			//get folder info
			var od = new VPDirectoryInfo(source);
			var nd = new VPDirectoryInfo(dest);
			//if source dir exists then copy
			if (od.Exists)
			{
				// buiding new path of dir to be copied and copying
				CopyFolder(od, nd);
			}
			else
				DALMELIO.Core.Logger.WriteLineError(string.Format("Src {0} does not exist", source));
		}
		/// <summary>
		/// Files are copied with overwrite; folder times are copied only when this call created
		/// dest, so existing folders keep theirs.
		/// </summary>
		public static void CopyFolder(VPDirectoryInfo source, VPDirectoryInfo dest)
		{
			bool needUpdateTime = false;
			//if dest dir does not exist then create it
			if (false == dest.Exists)
			{
				dest.Create();
				needUpdateTime = true;
			}
			// get all the files in the source dir to new VPFileInfo class one by one
			foreach (var fi in source.GetFiles())
			{
				VPIOProvider.Instance.CopyFile(fi.FullName, Path.Combine(dest.FullName, fi.Name), true);
			}
			foreach (var di in source.GetDirectories())
			{
				// copy the separate folder.
				CopyFolder(di, new VPDirectoryInfo(Path.Combine(dest.FullName, di.Name)));
			}

			// Times are set last because copying children into dest changes its last write time.
			if (needUpdateTime)
			{
				//copy src folder properties 
				dest.LastAccessTimeUtc = source.LastAccessTimeUtc;
				dest.LastWriteTimeUtc = source.LastWriteTimeUtc;
				dest.CreationTimeUtc = source.CreationTimeUtc;
			}
		}

		public static void DeleteFolder(string folder)
		{
			DeleteFolder(new VPDirectoryInfo(folder));
		}
		/// <summary>
		/// NOT WORK WELL WITH READONLY
		/// </summary>
		public static void DeleteFolder(VPDirectoryInfo folder)
		{
			if (folder.Exists == false)
			{
				throw new IOException(
					string.Format("Src {0} does not exist", folder.FullName));
			}
			// get all the files in the source dir to new VPFileInfo class one by one
			foreach (var fi in folder.GetFiles())
			{
				fi.Delete();
			}
			foreach (var di in folder.GetDirectories())
			{
				// delete the separate folder.
				DeleteFolder(di);
			}
			folder.Delete();
		}
		/// <summary>
		/// Same root uses a plain move; across roots it copies, checks that lengths match, then
		/// deletes the source.
		/// </summary>
		public static void MoveFile(string source, string dest, Int32 bufferSize)
		{
			string sourceDriver = Path.GetPathRoot(source);
			string destDriver = Path.GetPathRoot(dest);


			// The destination folder must exist before either a move or a copy can create the
			// file.
			VPDirectory.CreateDirectory(Path.GetDirectoryName(dest));
			// Root comparison ignores case, so "c:\" and "C:\" count as the same drive.
			if (string.Compare(sourceDriver, destDriver, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				VPFile.Move(source, dest);
			}
			else
			{
				VPIO.CopyFile(source, dest, bufferSize);
				if (VPFile.Exists(dest))
				{
					var srcInfo = new VPFileInfo(source);
					var destInfo = new VPFileInfo(dest);
					if (srcInfo.Length == destInfo.Length)
					{
						// Clears read-only and other attributes so the delete of the source does
						// not fail.
						VPFile.SetAttributes(source, FileAttributes.Normal);
						//delete source file
						VPFile.Delete(source);
					}
					else
					{
						// The source is kept when lengths differ, so no data is lost on a short
						// copy.
						throw new IOException("dest file size is not match source file size.");
					}
				}
			}
		}
		public static void MoveFile(string source, string dest)
		{
			VPIO.MoveFile(source, dest, VPIO.BufferSize);
		}

		/// <summary>
		/// Runs once on first use and binds VPFile and VPDirectory to the default provider.
		/// </summary>
		static VPIO()
		{
			Initialize(VPIOProvider.Instance);
		}
		/// <summary>
		/// Replaces the provider for all three classes; the previous provider is disposed first,
		/// and null is rejected.
		/// </summary>
		public static void Initialize(IVPIOProvider ioProvider)
		{
			if (ioProvider == null)
				throw new ArgumentNullException("ioProvider");
			if (_ioProvider != null)
				_ioProvider.Dispose();
			_ioProvider = ioProvider;
			VPFile.Initialize(ioProvider);
			VPDirectory.Initialize(ioProvider);
		}
		/// <summary>
		/// Disposes the provider but keeps the reference, so Initialize will dispose it again when
		/// swapping.
		/// </summary>
		public static void UnInitialize()
		{
			if (_ioProvider != null)
				_ioProvider.Dispose();
		}
		static IVPIOProvider _ioProvider;

		internal static bool EndsWith(this string str, char value)
		{
			int length = str.Length;
			return length != 0 && str[length - 1] == value;
		}
		/// <summary>
		/// GET A DIR SIZE.
		/// </summary>
		public static long GetDirectorySize(VPDirectoryInfo d,bool isTopSearchOnly = false)
		{
			long nReturnSize = 0;
			try
			{
				if (d.Exists)
				{
					foreach (var pFile in d.GetFiles())//search file only
					{
						try
						{
							nReturnSize += pFile.Length;
						}
						catch (Exception ex)
						{
							DALMELIO.Core.Logger.WriteLineError("Fail to get file:{0} length, error:{1}.", pFile.Name, ex);
						}
					}
					// With isTopSearchOnly only files directly in d count; subfolders are skipped.
					if (isTopSearchOnly)
					{
						return nReturnSize;
					}
					foreach (VPDirectoryInfo pFolder in d.GetDirectories())
					{
						// Recursive calls use the default, so every level below is fully searched.
						nReturnSize += GetDirectorySize(pFolder);
					}
				}
			}
			catch (Exception ex)
			{
				DALMELIO.Core.Logger.WriteLineError("GetDirSize error:{0}.", ex);
			}
			return nReturnSize;
		}
	}
}
