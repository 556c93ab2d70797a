namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// A factory that creates <see cref="ITaggedData">tagged data</see> instances.
	/// </summary>
	interface ITaggedDataFactory
	{
		/// <summary>
		/// Create a tagged data instance.
		/// </summary>
		/// <param name="tag">Identifier for the tagged data to create.</param>
		/// <param name="data">Extra data </param>
		/// <param name="offset">location to start of data.</param>
		/// <param name="count">The number of bytes of tagged data.</param>
		/// <returns>Returns the newly created <see cref="ITaggedData">Tagged data</see>.</returns>
		ITaggedData Create(short tag, byte[] data, int offset, int count);
	}
}
