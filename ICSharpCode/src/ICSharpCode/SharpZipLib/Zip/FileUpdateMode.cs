namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines the desired handling when updating files in a Zip file.
	/// </summary>
	public enum FileUpdateMode
	{
		/// <summary>
		/// Briefly locks zip source for each update internally allowing you to read and
		/// write from the same stream.
		/// </summary>
		Safe,
		/// <summary>
		/// Directly update input/output stream.
		/// This is required for extreemly large file updates using 
		/// a minimum of temporary local storage.
		/// If you use this option it is imperative that your code
		/// ensures that existing zip entry data is not overwritten!
		/// </summary>
		Direct,
	}
}
