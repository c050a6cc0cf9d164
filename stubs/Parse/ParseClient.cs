// Stand-in for ParseClient and ParseInitializeBehaviour (Parse SDK): no server is called; queries read the local data file DataFile.
using System;
using System.IO;
using UnityEngine;

namespace Parse
{
	public static class ParseClient
	{
		public static string DataFile = Path.Combine(AppContext.BaseDirectory, "Parse", "ParseData.json");
		public static string ApplicationId, Server;

		public static void Initialize(string applicationId, string dotnetKey, string server) { ApplicationId = applicationId; Server = server; }
	}

	public class ParseInitializeBehaviour : MonoBehaviour { }
}
