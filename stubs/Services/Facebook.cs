// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service: no account, no network. Each call
// answers through its callback on the next frame, as the SDK's dialogs do, with a result whose RawResult
// is built from the call's own arguments. A test's own call (FB.CancelNextDialog) makes the next answer a cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IAppInviteResult : IResult { }

	public static class FB
	{
		sealed class Result : ILoginResult, IShareResult, IAppInviteResult
		{
			/// <summary>
			/// Error is always null in this stub, so no call here ever reports a failure, while the
			/// SDK's results carry an error message when a call fails.
			/// </summary>
			public string Error => null;
			public bool Cancelled { get; set; }
			public string RawResult { get; set; }
		}

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }
		static bool cancelNext;

		/// <summary>Not the SDK's: a test's own call, as if the person closed the next dialog without going on.</summary>
		public static void CancelNextDialog() => cancelNext = true;

		static void Answer<T>(FacebookDelegate<T> callback, string call, Dictionary<string, object> arguments) where T : IResult
		{
			arguments["call"] = call;
			var result = new Result { RawResult = JsonSerializer.Serialize(arguments.ToDictionary(p => p.Key, p => p.Value?.ToString())), Cancelled = cancelNext };
			cancelNext = false;
			if (callback != null) Host.Later(() => callback((T)(IResult)result));
		}

		/// <summary>
		/// The onHideUnity and authResponse arguments are ignored in this stub, so onHideUnity is
		/// never called, unlike the SDK, which calls it when a Facebook dialog hides or shows the
		/// game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) Host.Later(() => onInitComplete());
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
			LogIn("login_read", permissions, callback);

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
			LogIn("login_publish", permissions, callback);

		static void LogIn(string call, IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IsLoggedIn = !cancelNext;
			Answer(callback, call, new Dictionary<string, object> { ["granted_permissions"] = string.Join(",", permissions ?? new string[0]) });
		}

		public static void LogOut() => IsLoggedIn = false;

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) =>
			Answer(callback, "share_link", new Dictionary<string, object> { ["link"] = contentURL, ["title"] = contentTitle, ["description"] = contentDescription, ["photo"] = photoURL });

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null) =>
			Answer(callback, "feed_share", new Dictionary<string, object> { ["to"] = toId, ["link"] = link, ["name"] = linkName, ["caption"] = linkCaption, ["description"] = linkDescription, ["picture"] = picture, ["source"] = mediaSource });

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null) =>
				Answer(callback, "app_invite", new Dictionary<string, object> { ["app_link"] = appLinkUrl, ["preview_image"] = previewImageUrl });
		}
	}
}
