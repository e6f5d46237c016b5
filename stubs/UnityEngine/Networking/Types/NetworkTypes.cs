// Stand-in for the types of Unity's matchmaking service, not Unity itself.
namespace UnityEngine.Networking.Types
{
	public enum NetworkID : ulong { }

	public enum AppID : ulong { }

	public class NetworkAccessToken
	{
		readonly string token;

		public NetworkAccessToken(string accessTokenString) { token = accessTokenString; }
	}
}
