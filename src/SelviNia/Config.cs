namespace SelviNia{
	/// <summary>
	/// The service's base URLs. Both are settings that point at this machine; setEnvMode picks one.
	/// </summary>
	public static class Config
	{
		public static string devServerUrl = "http://127.0.0.1:8765/";
		public static string liveServerUrl = "http://127.0.0.1:8765/";
		public static string serverUrl = liveServerUrl;

		public static void setEnvMode(bool inDevMode){
			serverUrl = inDevMode ? devServerUrl : liveServerUrl;
		}
	}
}
