using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines the desired handling when opening archives
	/// </summary>
	public enum UseZip64
	{
		/// <summary>
		/// Zip64 will not be used
		/// </summary>
		Off,

		/// <summary>
		/// Zip64 will always be used
		/// </summary>
		On,

		/// <summary>
		/// If required Zip64 will be used.
		/// </summary>
		/// <remarks> Entries determined to exceed the Zip64
		/// thresholds will automatically use Zip64 extensions.
		/// <para>
		/// When not using <see cref="ZipFile"/> or <see cref="ZipOutputStream"/> zip64 extensions will
		/// not be automatically applied.  The appropriate versions of <see cref="ZipEntry">ZipEntry</see> 
		/// must be used instead.
		/// </para>
		/// </remarks>
		Dynamic,
	}
}
