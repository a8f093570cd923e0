/*
 * Declares the handler signatures for scan events: file processing and completion take
 * ScanEventArgs, directory and file failures take ScanFailureEventArgs, entering a directory takes
 * DirectoryEventArgs, and progress takes ProgressEventArgs.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public delegate void CompletedFileHandler(object sender, ScanEventArgs e);
	public delegate void DirectoryFailureHandler(object sender, ScanFailureEventArgs e);
	public delegate void FileFailureHandler(object sender, ScanFailureEventArgs e);
	public delegate void ProcessDirectoryHandler(object sender, DirectoryEventArgs e);
	public delegate void ProcessFileHandler(object sender, ScanEventArgs e);
	public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}
