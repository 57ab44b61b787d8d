// Stand-in for the BestHTTP asset (an outside HTTP client), a replacement written for this
// project over System.Net.Http: a GET, or a POST of the added fields as a url-encoded form. The
// engine waits for the request before the next frame and the callback runs on the main thread;
// when the connection fails the callback gets a null response, as BestHTTP gives on an error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods { Get, Post }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPResponse
	{
		public int StatusCode { get; private set; }
		public byte[] Data { get; private set; }
		public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
		public string DataAsText { get { return Encoding.UTF8.GetString(Data); } }

		internal HTTPResponse(int statusCode, byte[] data)
		{
			StatusCode = statusCode;
			Data = data;
		}
	}

	public class HTTPRequest
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		Uri uri;
		HTTPMethods method;
		OnRequestFinishedDelegate callback;

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			this.uri = uri;
			method = methodType;
			this.callback = callback;
		}

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		public HTTPRequest Send()
		{
			Engine.Track(Run());
			return this;
		}

		async Task Run()
		{
			HTTPResponse response = null;
			Exception error = null;
			try
			{
				using (HttpResponseMessage message = method == HTTPMethods.Post
					? await client.PostAsync(uri, new FormUrlEncodedContent(fields))
					: await client.GetAsync(uri))
					response = new HTTPResponse((int)message.StatusCode, await message.Content.ReadAsByteArrayAsync());
			}
			catch (Exception e)
			{
				error = e;
			}
			Engine.Post(() =>
			{
				if (error != null) Debug.LogWarning("[BestHTTP] " + method + " " + uri + " failed: " + error.Message);
				callback?.Invoke(this, response);
			});
		}
	}
}
