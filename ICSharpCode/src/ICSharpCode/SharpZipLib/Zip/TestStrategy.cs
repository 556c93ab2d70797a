namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// The strategy to apply to testing the data in a <see cref="ZipFile"/>
	/// </summary>
	public enum TestStrategy
	{
		/// <summary>
		/// Stop after finding the first error. 
		/// </summary>
		FindFirstError,

		/// <summary>
		/// Find all possible errors
		/// </summary>
		FindAllErrors
	}
}
