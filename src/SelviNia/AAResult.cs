using System.Collections.Generic;

namespace SelviNia{
	public delegate void DrabeRaDelegate(AAResult result);

	/// <summary>
	/// The answer of one call: the fields of the server's JSON answer, "Status" being "Success" or
	/// not. A field that holds a list or an object keeps its JSON text.
	/// </summary>
	public class AAResult
	{
		public Dictionary<string, string> value = new Dictionary<string, string>();

		public override string ToString(){
			return string.Join(", ", value);
		}
	}
}
