using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// A data source that can add data to <see cref="ZipEntry">Zip entries</see>
	/// on disk.
	/// </summary>
	public class DynamicDiskDataSource : IDynamicDataSource
	{
		#region IDynamicDataSource Members
		/// <summary>
		/// Get a <see cref="Stream"/>
		/// </summary>
		/// <param name="entry">The <see cref="ZipEntry"/> to obtain a data <see cref="Stream"/> for.</param>
		/// <param name="name">The full path for the entries data.</param>
		/// <returns>Returns a <see cref="Stream"/> providing source data or null if there is no data.</returns>
		public Stream GetSource(ZipEntry entry, string name)
		{
			Stream result = null;

			if ( name != null ) {
				result = File.Open(name, FileMode.Open, FileAccess.Read, FileShare.Read);
			}

			return result;
		}
		#endregion
	}
}
