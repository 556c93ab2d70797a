namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Delegate invoked when processing directories.
	/// </summary>
	/// <param name="sender">The event source.</param>
	/// <param name="e">Event arguments.</param>
	public delegate void ProcessDirectoryHandler(object sender, DirectoryEventArgs e);
}
