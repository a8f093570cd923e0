using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines facilities for data storage when updating Zip Archives.
	/// </summary>
	public interface IArchiveStorage {
		/// <summary>
		/// Get the <see cref="FileUpdateMode"/> to apply during updates.
		/// </summary>
		FileUpdateMode UpdateMode { get; }

		/// <summary>
		/// Gets a temporary output Stream for performing updates.
		/// </summary>
		/// <returns>The temporary output stream.</returns>
		Stream GetTemporaryOutput();

		/// <summary>
		/// Converts a temporary output stream to its final form.
		/// </summary>
		/// <returns>A Stream that can be used to read the final output.</returns>
		Stream ConvertTemporaryToFinal();

		/// <summary>
		/// Make a temporary copy of a stream.
		/// </summary>
		/// <param name="stream">The <see cref="Stream"/> to copy.</param>
		/// <returns>The temporary <see cref="Stream">output stream</see> result.</returns>
		Stream MakeTemporaryCopy(Stream stream);

		/// <summary>
		/// Open the output stream for an existing archive.
		/// </summary>
		/// <param name="stream">The <see cref="Stream"/> to open for direct update, maybe null.</param>
		/// <returns>Return an output <see cref="Stream"/> suitable for writing changes or updates.</returns>
		Stream OpenForDirectUpdate(Stream stream);

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		void Dispose();
	}
}
