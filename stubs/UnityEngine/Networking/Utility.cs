// Stand-in for Unity's networking (UNet), not Unity itself: the access tokens of the matchmaking service,
// kept per network id (the loopback transport checks none).
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
	public class Utility
	{
		static readonly Dictionary<NetworkID, NetworkAccessToken> accessTokens = new Dictionary<NetworkID, NetworkAccessToken>();

		public static void SetAccessTokenForNetwork(NetworkID netId, NetworkAccessToken accessToken) { accessTokens[netId] = accessToken; }
	}
}
