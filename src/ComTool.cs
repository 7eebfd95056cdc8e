/*
 * Shared helpers: every resource lies in an asset bundle of its own, named after its path.
 */
public class ComTool
{
	public static string GetABNameByPath(string path)
	{
		return path.ToLower() + ".assetbundle";
	}
}
