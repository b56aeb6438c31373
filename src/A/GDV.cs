/*
 * Interface taking asset names with ZDV options, plus three methods that each take an asset bundle
 * path.
 */
using System.Collections.Generic;
using IDictionary = System.Collections.IDictionary;

namespace A
{
	public interface GDV
	{
		void VV(IEnumerable<string> i_Assets, ZDV i_Options);
		void NV(string i_PathToAssetBundle);
		void FV(string i_PathToAssetBundle);
		void AV(string i_PathToAssetBundle);
	}
}
