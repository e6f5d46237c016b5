// Stand-in for Unity's matchmaking service, not Unity itself: the open matches, one JSON file each in a
// folder that every player process on this machine shares. The folder is the environment variable
// UNET_MATCH_DIR, or <system temp folder>/unet-matches. A match whose host process has ended is gone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
	internal static class MatchStore
	{
		internal class Record
		{
			public ulong NetworkId { get; set; }
			public string Name { get; set; }
			public string Password { get; set; }
			public bool Advertise { get; set; }
			public string AccessToken { get; set; }
			public int HostProcess { get; set; }
			// 0 until the host listens.
			public int Port { get; set; }
			public long Created { get; set; }
		}

		static string Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("UNET_MATCH_DIR");
				return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "unet-matches") : dir;
			}
		}

		static string FileOf(ulong networkId) { return Path.Combine(Folder, networkId + ".json"); }

		internal static void Save(Record record)
		{
			Directory.CreateDirectory(Folder);
			string file = FileOf(record.NetworkId);
			string temp = file + "." + Environment.ProcessId + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(record));
			File.Move(temp, file, true);
		}

		internal static Record Load(ulong networkId)
		{
			Record record = Read(FileOf(networkId));
			return record != null && HostRuns(record) ? record : null;
		}

		internal static List<Record> All()
		{
			List<Record> list = new List<Record>();
			if (!Directory.Exists(Folder)) return list;
			foreach (string file in Directory.GetFiles(Folder, "*.json"))
			{
				Record record = Read(file);
				if (record != null && HostRuns(record)) list.Add(record);
			}
			list.Sort((a, b) => a.Created.CompareTo(b.Created));
			return list;
		}

		internal static void Delete(ulong networkId) { File.Delete(FileOf(networkId)); }

		internal static void SetHostPort(NetworkID networkId, int port)
		{
			Record record = Load((ulong)networkId);
			if (record == null) return;
			record.Port = port;
			Save(record);
		}

		// A file removed meanwhile by its host reads as no match.
		static Record Read(string file)
		{
			try { return JsonSerializer.Deserialize<Record>(File.ReadAllText(file)); }
			catch (FileNotFoundException) { return null; }
		}

		static bool HostRuns(Record record)
		{
			try
			{
				using (Process p = Process.GetProcessById(record.HostProcess)) return !p.HasExited;
			}
			catch (ArgumentException) { return false; }
		}
	}
}
