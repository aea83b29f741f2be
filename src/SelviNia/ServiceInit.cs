namespace SelviNia{
	/// <summary>
	/// The member who is logged in, or null.
	/// </summary>
	public static class ServiceInit
	{
		public static Member member;
	}

	public class Member
	{
		public string aaid;
		public string isGuest;
		public string email;
		public string displayName;
	}

	/// <summary>
	/// The answer of the country lookup.
	/// </summary>
	public class Location
	{
		public string country { get; set; }
		public string loc { get; set; }
	}
}
