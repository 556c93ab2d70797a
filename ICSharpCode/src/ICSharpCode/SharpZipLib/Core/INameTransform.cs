namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Defines interface for applying Name transforms as used by archives.
	/// </summary>
	/// <remarks> Name transforms are used to convert instances of names like file names
	/// when creating or extracting archives.  They are commonly used to remove
	/// fixed path components when creating archives or inserting fixed or calculated
	/// components when extracting archives.  As an example of where this is useful
	/// is in extracting an archive that contains fully qualified entry names such as 'C:\tmp\myfile.dat'
	/// without this facility it would not be possible to extract such an archive without
	/// creating a directory called 'C:\tmp'.
	/// </remarks>
	public interface INameTransform
	{
		/// <summary>
		/// Maps a file name between its on-disk form and its archive form, for example by stripping
		/// a fixed path prefix.
		/// </summary>
		string TransformFile(string name);
		/// <summary>
		/// Directory counterpart, so directory names can be transformed apart from file names.
		/// </summary>
		string TransformDirectory(string name);
	}
}
