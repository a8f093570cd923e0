using System.Security.Cryptography;
using System.IO;
using System;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// ArchiveStorage defines the contract between Zip archive and its kind of storage.
	/// Archive storage is a virtual entity that combines input and output with changes
	/// made but not committed.
	/// </summary>
	/// <remarks>
	/// <para>Where appropriate (currently file based storage) a Zip archive can be
	/// created from an existing archive, altered and only those updates written.
	/// Updates are normally committed when the archive is closed.</para>
	/// <para>When the disk storage option is used the new archive is first written to a
	/// file.  On closing the original archive is deleted and the new one renamed.</para>
	/// <para> Note that the directory for temporary files must exist, 
	/// it wont be automatically created.</para>
	/// </remarks>
	public abstract class BaseArchiveStorage : IArchiveStorage
	{
		FileUpdateMode updateMode_;
		
		/// <summary>
		/// For exclusive use of the implementing  class
		/// </summary>
		/// <param name="updateMode">The file update mode.</param>
		protected BaseArchiveStorage(FileUpdateMode updateMode)
		{
			updateMode_ = updateMode;
		}
		
		#region IArchiveStorage Members

		/// <summary>
		/// Gets a value indicating the update mode applicable for this storage instance.
		/// </summary>
		public FileUpdateMode UpdateMode
		{
			get { return updateMode_; }
		}
		
		/// <summary>
		/// Get a stream to use for writing temporary data
		/// </summary>
		/// <returns>A writeable temporary <see cref="Stream"/></returns>
		public abstract Stream GetTemporaryOutput();
		
		/// <summary>
		/// Convert a temporary output stream to a final stream.
		/// </summary>
		/// <returns>The final <see cref="Stream"/></returns>
		public abstract Stream ConvertTemporaryToFinal();
		
		/// <summary>
		/// Make a temporary copy of a stream.
		/// </summary>
		/// <param name="stream">The <see cref="Stream"/> to copy.</param>
		/// <returns>Returns a temporary output <see cref="Stream"/> that is a copy of the input.</returns>
		public abstract Stream MakeTemporaryCopy(Stream stream);
		
		/// <summary>
		/// Return a stream suitable for performing direct updates on the original source.
		/// </summary>
		/// <param name="stream">The original source stream.</param>
		/// <returns>A stream suitable for direct updating.</returns>
		/// <remarks>If this is not possible a copy of the stream will be returned.</remarks>
		public abstract Stream OpenForDirectUpdate(Stream stream);
		
		/// <summary>
		/// Releases all resources used by this <see cref="Object"/> instance.
		/// </summary>
		public abstract void Dispose();
		#endregion
	}
}
