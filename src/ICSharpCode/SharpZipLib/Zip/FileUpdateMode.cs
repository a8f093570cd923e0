namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Classifies actions determined by <see cref="IEntryFactory"/>'s
	/// </summary>
	public enum FileUpdateMode
	{
		/// <summary>
		/// Perform a 'safe' update ensuring that no data is lost
		/// </summary>
		Safe,

		/// <summary>
		/// Perform a 'direct' update possibly risking loss of existing data
		/// </summary>
		Direct,
	}
}
