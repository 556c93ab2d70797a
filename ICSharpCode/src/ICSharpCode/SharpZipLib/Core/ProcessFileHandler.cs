namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Delegate invoked when processing files.
	/// </summary>
	/// <param name="sender">The event source.</param>
	/// <param name="e">Event arguments.</param>
	public delegate void ProcessFileHandler(object sender, ScanEventArgs e);
}
