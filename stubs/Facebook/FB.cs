// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity), only the members the game's
// scripts call. Nothing leaves the machine: every call answers at once, on the caller's thread, with
// a JSON RawResult. Logging in is a local sign-in that always succeeds and lasts for the process;
// LogOut ends it. Graph API calls need that sign-in (else the answer carries an "error" key); the
// feed and request dialogs answer as sent, with a post id or a request id.
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

namespace Facebook.Unity
{
	public enum HttpMethod { GET, POST, DELETE }

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult { string RawResult { get; } }
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IAppRequestResult : IResult { }

	internal class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
	{
		public Result(string raw) { RawResult = raw; }
		public string RawResult { get; private set; }
	}

	public static class FB
	{
		private static int lastId;

		public static bool IsLoggedIn { get; private set; }

		// No app is registered for the stand-in.
		public static string AppId { get { return string.Empty; } }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			IsLoggedIn = true;
			string granted = string.Join(",", (permissions ?? Enumerable.Empty<string>()).Select(p => JSONNode.Quote(p)));
			Answer(callback, "{\"user_id\":" + JSONNode.Quote(Environment.UserName) + ",\"granted_permissions\":[" + granted + "]}");
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Answer(callback, GraphAnswer());
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			Answer(callback, GraphAnswer());
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
			string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			Answer(callback, "{\"postId\":\"" + NextId() + "\"}");
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			string recipients = string.Join(",", (to ?? Enumerable.Empty<string>()).Select(t => JSONNode.Quote(t)));
			Answer(callback, "{\"request\":\"" + NextId() + "\",\"to\":[" + recipients + "]}");
		}

		private static string GraphAnswer()
		{
			return IsLoggedIn ? "{\"id\":\"" + NextId() + "\"}" : "{\"error\":\"not logged in\"}";
		}

		private static string NextId()
		{
			return (++lastId).ToString();
		}

		private static void Answer<T>(FacebookDelegate<T> callback, string raw) where T : IResult
		{
			if (callback != null) callback((T)(IResult)new Result(raw));
		}
	}
}
