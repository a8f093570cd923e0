using ICSharpCode.SharpZipLib.Core;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Facilitates creating <see cref="ITaggedData"/> instances.
	/// </summary>
	internal interface ITaggedDataFactory
	{
		/// <summary>
		/// Create an instance of a tagged data entry given its tag ID.
		/// </summary>
		/// <param name="tag">The tag of the wanted data.</param>
		/// <param name="data">The raw data for the new instance.</param>
		/// <param name="offset">The offset in <paramref name="data"/> to retrieve from.</param>
		/// <param name="count">The count of bytes in <paramref name="data"/>.</param>
		/// <returns>A new instance of <see cref="ITaggedData"/>.</returns>
		ITaggedData Create(short tag, byte[] data, int offset, int count);
	}
}
