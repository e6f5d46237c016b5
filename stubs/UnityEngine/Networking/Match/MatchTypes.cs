// Stand-in for the requests and answers of Unity's matchmaking service (UNet matchmaker), not Unity itself.
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
	public abstract class Request
	{
		public string projectId { get; set; }
	}

	public class CreateMatchRequest : Request
	{
		public string name { get; set; }
		public uint size { get; set; }
		public bool advertise { get; set; }
		public string password { get; set; }
	}

	public abstract class ResponseBase { }

	public class Response : ResponseBase
	{
		public bool success { get; set; }
	}

	public class BasicResponse : Response { }

	public class CreateMatchResponse : BasicResponse
	{
		public NetworkID networkId { get; set; }
		public string accessTokenString { get; set; }
	}

	public class JoinMatchResponse : BasicResponse
	{
		public NetworkID networkId { get; set; }
		public string accessTokenString { get; set; }
		internal string address;
		internal int port;
	}

	public class ListMatchResponse : BasicResponse
	{
		public List<MatchDesc> matches { get; set; }
	}

	public class MatchDesc : ResponseBase
	{
		public string name { get; set; }
		public NetworkID networkId { get; set; }
	}

	// What a client needs to reach the match's host: its address and port (for the host itself, set when it
	// listens), and the match's id.
	public class MatchInfo
	{
		public NetworkID networkId { get; private set; }
		internal string address;
		internal int port;

		public MatchInfo(CreateMatchResponse matchResponse)
		{
			networkId = matchResponse.networkId;
		}

		public MatchInfo(JoinMatchResponse matchResponse)
		{
			networkId = matchResponse.networkId;
			address = matchResponse.address;
			port = matchResponse.port;
		}
	}
}
