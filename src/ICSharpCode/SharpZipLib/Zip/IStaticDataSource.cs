using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Basic data sources interface.
	/// </summary>
	public interface IStaticDataSource
	{
		/// <summary>
		/// Get a <see cref="Stream"/>.
		/// </summary>
		/// <returns>The source of data for an entry.</returns>
		Stream GetSource();
	}
}
