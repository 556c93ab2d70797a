namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Determines whether Zip64 extensions are used when writting.
	/// </summary>
	public enum UseZip64
	{
		/// <summary>
		/// Zip64 extensions are not used.
		/// </summary>
		Off,
		/// <summary>
		/// Zip64 is on unconditionaly.
		/// </summary>
		On,
		/// <summary>
		/// Zip64 extensions will only be used if required.
		/// </summary>
		Dynamic
	}
}
