using System;
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{	
	/// <summary>
	/// Defines facilities for data storage when updating Zip Archives.
	/// </summary>
	public interface IArchiveStorage
	{
		/// <summary>
		/// Gets the file update mode supported by this instance.
		/// </summary>
		FileUpdateMode UpdateMode { get; }

		/// <summary>
		/// Get an output stream for the specified <see cref="ZipEntry"/>
		/// </summary>
		/// <returns>Returns a <see cref="System.IO.Stream"/> for the requested entry.</returns>
		System.IO.Stream GetTemporaryOutput();

		/// <summary>
		/// Convert a temporary output stream to a final stream.
		/// </summary>
		/// <returns>Returns the final stream.</returns>
		System.IO.Stream ConvertTemporaryToFinal();

		/// <summary>
		/// Make a temporary copy of the original stream.
		/// </summary>
		/// <param name="stream">The <see cref="System.IO.Stream">stream to copy.</see>The stream to copy. </param>
		/// <returns>Returns a temporary output <see cref="System.IO.Stream">stream </see> copy of the originalstream.</returns>
		System.IO.Stream MakeTemporaryCopy(System.IO.Stream stream);

		/// <summary>
		/// Return a stream suitable for performing direct updates on the original source.
		/// </summary>
		/// <param name="stream">The original source stream.</param>
		/// <returns>Returns a stream suitable for direct updating.</returns>
		/// <remarks>If this implementation does not support direct updating this method returns null.</remarks>
		System.IO.Stream OpenForDirectUpdate(System.IO.Stream stream);

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		void Dispose();
	}
}
