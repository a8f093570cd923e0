using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Provides a dynamic source of <see cref="Stream">data streams</see> for entries.
	/// </summary>
	public interface IDynamicDataSource
	{
		/// <summary>
		/// Get a data source.
		/// </summary>
		/// <param name="entry">The entry to get a source for.</param>
		/// <param name="name">The name for the requested source.</param>
		/// <returns>Returns a <see cref="Stream"/> to use for supplying data.</returns>
		Stream GetSource(ZipEntry entry, string name);
	}
}
