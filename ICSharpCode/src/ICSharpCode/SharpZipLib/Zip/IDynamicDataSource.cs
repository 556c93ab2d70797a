using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Represents a source of data that can dynamically provide
	/// multiple <see cref="System.IO.Stream">data sources</see> based on the entry being
	/// stored.
	/// </summary>
	public interface IDynamicDataSource
	{
		/// <summary>
		/// Returns a <see cref="System.IO.Stream"/> for the use of a <see cref="ZipEntry"/>.
		/// </summary>
		/// <param name="entry">The <see cref="ZipEntry"/> to return a <see cref="System.IO.Stream"/> for.</param>
		/// <param name="name">The full path and filename for the entry.</param>
		/// <returns>Returns a <see cref="System.IO.Stream"/> for the use of a <see cref="ZipEntry"/>.</returns>
		Stream GetSource(ZipEntry entry, string name);
	}
}
