/*
 * GetData fetches url through one shared HttpClient with a 5 s timeout and parses the body as a
 * JSON array. On any failure it logs, then either calls onError or, when there is none, falls back
 * to offlineData.
 */
using System;
using System.Net.Http;
using UnityEngine;
using NiceJson;

[Serializable]
public class GoogleSpreadsheet {

	public string url;
	public TextAsset offlineData;

	static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

	public async void GetData(Action<JsonArray> onLoaded, Action<string> onError)
	{
		JsonArray rows;
		try {
			rows = (JsonArray)JsonNode.ParseJsonString(await client.GetStringAsync(url));
		} catch (Exception e) {
			Debug.Log("GoogleSpreadsheet " + url + ": " + e.Message);
			if (onError != null) { onError(e.Message); return; }
			rows = GetOfflineData();
		}
		onLoaded(rows);
	}

	public JsonArray GetOfflineData()
	{
		return (JsonArray)JsonNode.ParseJsonString(offlineData.text);
	}
}
