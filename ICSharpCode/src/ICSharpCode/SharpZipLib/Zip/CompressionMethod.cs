namespace ICSharpCode.SharpZipLib.Zip
{	
	/// <summary>
	/// Identifies the compression method used for an archive entry.
	/// </summary>
	public enum CompressionMethod
	{
		/// <summary>
		/// Stored
		/// </summary>
		Stored     = 0,
		/// <summary>
		/// Deflated
		/// </summary>
		Deflated   = 8,
		/// <summary>
		/// Deflate64
		/// </summary>
		Deflate64  = 9,
		/// <summary>
		/// BZip2
		/// </summary>
		BZip2      = 11,
		/// <summary>
		/// WinZip special for AES encryption, Now obsolete
		/// </summary>
		WinZipAES  = 99,
	}
}
