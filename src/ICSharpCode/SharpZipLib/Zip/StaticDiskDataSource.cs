using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Default implementation of IStaticDataSource for files stored on disk.
	/// </summary>
	public class StaticDiskDataSource : IStaticDataSource
	{
		private string fileName_;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="StaticDiskDataSource"></see> class.
		/// </summary>
		/// <param name="fileName">The fully qualified name of the file to obtain a source for.</param>
		public StaticDiskDataSource(string fileName)
		{
			fileName_ = fileName;
		}

		#region IStaticDataSource Members
		/// <summary>
		/// Gets a <see cref="Stream"/> providing data.
		/// </summary>
		/// <returns>Returns a <see cref="Stream">stream</see> providing data.</returns>
		public Stream GetSource()
		{
			return File.Open(fileName_, FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		#endregion
	}
}
