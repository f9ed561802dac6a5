// A stand-in for Boo's runtime class Boo.Lang.Hash (Boo.Lang is not served by NuGet): a Hashtable, nothing more.
namespace Boo.Lang
{
	public class Hash : System.Collections.Hashtable
	{
	}
}
