namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Delegate for handling progress.
	/// </summary>
	public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}
