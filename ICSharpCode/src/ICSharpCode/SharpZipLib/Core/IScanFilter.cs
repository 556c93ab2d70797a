/*
 * Declares a single test that reports whether a name matches.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public interface IScanFilter
	{
		bool IsMatch(string name);
	}
}
