// Stand-in for Unity's matchmaking service client (UNet NetworkMatch), not Unity itself. The matches are
// kept by MatchStore in a folder shared by the player processes; each answer comes through the callback
// on the main thread at the next frame, as the service's coroutine would deliver it.
using System;
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
	public class NetworkMatch : MonoBehaviour
	{
		public delegate void ResponseDelegate<T>(T response);

		// The matches this process created: only their host may destroy them.
		static readonly HashSet<ulong> created = new HashSet<ulong>();
		static readonly Random random = new Random();
		AppID programAppID;

		public void SetProgramAppID(AppID programAppID) { this.programAppID = programAppID; }

		public Coroutine CreateMatch(CreateMatchRequest req, ResponseDelegate<CreateMatchResponse> callback)
		{
			MatchStore.Record record = new MatchStore.Record
			{
				NetworkId = (ulong)random.NextInt64(1, long.MaxValue),
				Name = req.name,
				Password = req.password ?? string.Empty,
				Advertise = req.advertise,
				AccessToken = Guid.NewGuid().ToString("N"),
				HostProcess = Environment.ProcessId,
				Created = DateTime.UtcNow.Ticks,
			};
			MatchStore.Save(record);
			created.Add(record.NetworkId);
			CreateMatchResponse response = new CreateMatchResponse
			{
				success = true,
				networkId = (NetworkID)record.NetworkId,
				accessTokenString = record.AccessToken,
			};
			NetworkLoop.Post(() => callback(response));
			return null;
		}

		public Coroutine ListMatches(int startPage, int pageSize, string nameFilter, ResponseDelegate<ListMatchResponse> callback)
		{
			List<MatchDesc> matches = new List<MatchDesc>();
			int skip = startPage * pageSize;
			foreach (MatchStore.Record record in MatchStore.All())
			{
				if (!record.Advertise || !record.Name.Contains(nameFilter ?? string.Empty)) continue;
				if (skip > 0) { skip--; continue; }
				if (matches.Count == pageSize) break;
				matches.Add(new MatchDesc { name = record.Name, networkId = (NetworkID)record.NetworkId });
			}
			ListMatchResponse response = new ListMatchResponse { success = true, matches = matches };
			NetworkLoop.Post(() => callback(response));
			return null;
		}

		// Refused for an unknown match, a wrong password, or a host that does not listen yet.
		public Coroutine JoinMatch(NetworkID netId, string matchPassword, ResponseDelegate<JoinMatchResponse> callback)
		{
			MatchStore.Record record = MatchStore.Load((ulong)netId);
			JoinMatchResponse response = new JoinMatchResponse { networkId = netId };
			if (record != null && record.Password == (matchPassword ?? string.Empty) && record.Port != 0)
			{
				response.success = true;
				response.accessTokenString = record.AccessToken;
				response.address = "127.0.0.1";
				response.port = record.Port;
			}
			NetworkLoop.Post(() => callback(response));
			return null;
		}

		public Coroutine DestroyMatch(NetworkID netId, ResponseDelegate<BasicResponse> callback)
		{
			BasicResponse response = new BasicResponse();
			if (created.Remove((ulong)netId))
			{
				MatchStore.Delete((ulong)netId);
				response.success = true;
			}
			NetworkLoop.Post(() => callback(response));
			return null;
		}
	}
}
