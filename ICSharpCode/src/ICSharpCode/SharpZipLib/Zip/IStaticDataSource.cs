using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Represents a factory that can generate a <see cref="Stream"/> that is used
	/// as a source of data.
	/// </summary>
	/// <remarks>
	/// When passed to <see cref="ZipFile.Add(IStaticDataSource, string)"/> the
	/// method <see cref="GetSource"/> is called twice.  Initially to read the data
	/// to be stored, and then secondly if the data is compressable and the output stream
	/// supports seeking to determine if the compressed output is smaller than the raw
	/// input.  In this case the second stream is not closed, so it is imperative
	/// that the <see cref="IStaticDataSource"/> implementation allow this.
	///
	/// <see cref="StaticDiskDataSource"/> implements this interface as an example.
	/// </remarks>
	/// <example>
	/// class MemoryDataSource : IStaticDataSource
	/// {
	/// 	byte[] data_;
	/// 
	/// 	MemoryDataSource(byte[] data)
	/// 	{
	/// 		data_ = data;
	/// 	}
	/// 
	/// 	public Stream GetSource()
	/// 	{
	/// 		return new MemoryStream(data_);
	/// 	}
	/// }
	/// </example>
	public interface IStaticDataSource
	{
		/// <summary>
		/// Get a <see cref="Stream"/> containing the data for this <see cref="ZipEntry"/>
		/// </summary>
		/// <returns>The source stream.</returns>
		/// <remarks>The calling code is resposible for closing and disposing
		/// the <see cref="Stream"/> if <see cref="ZipEntry.IsCrypted"/> is true.
		/// 
		/// The first <see cref="Stream"/> can be closed by the calling code as its no longer required when the crypted stream is created.</remarks>
		Stream GetSource();
	}
}
