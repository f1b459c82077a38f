/*
 * Wraps the Facebook Unity SDK in static calls for init, login, link and feed sharing and app
 * invites, all reporting back through OnHandleResult. That handler sorts each reply into error,
 * cancelled, success or empty, updates the Status and LastResponse text, and sets IsLoggedIn on
 * success. IsWaitingToShare links the steps of FBLoginThenFeedShare: a successful reply while it
 * is set triggers FBFeedShare, which clears it. Errors and cancels clear it too.
 */
using System;
using Facebook.Unity;

namespace UI
{
	public class SocialManager
	{
		private static string Status;
        private static string LastResponse;

        public static string AccessToken;

        public static bool IsLoggedIn;
        private static bool IsWaitingToShare;

		public static void Init()
		{
			FB.Init(OnInitComplete, OnHideUnity, null);

			// Clears any pending share left over from before Init.
			IsWaitingToShare = false;
		}

		public static void FBLogin()
		{
			// Cleared first so it stays false until a successful reply arrives.
			IsLoggedIn = false;
			var perms =  new System.Collections.Generic.List<string>(){ "public_profile", "email", "user_friends" };
			FB.LogInWithReadPermissions (perms, OnHandleResult);
		}

		public static void FBLoginForPublish()
		{
			var perms = new System.Collections.Generic.List<string>(){ "publish_actions" };
			FB.LogInWithPublishPermissions(perms, OnHandleResult);
		}

		public static void FBLoginThenFeedShare()
		{
			FBLoginForPublish();
			IsWaitingToShare = true;
		}

		public static void FBLogout()
		{
			FB.LogOut ();
			IsLoggedIn = false;
		}


        private static string AppStoreUrliOS = "https://developers.facebook.com/";
        private static string AppStoreUrlAndroid = "https://developers.facebook.com/";

        private static string PictureUrl = "http://i.imgur.com/zkYlB.jpg";

		private static string AppLinkUrl = "https://fb.me/YOUR_APP_LINK_ID";
        
		private static string Title = "Chromatique";
		private static string Caption = "Tap to Play";
		private static string Description = "The brain teaser";

		public static void FBShareLink(bool isPhoto)
		{
            // The photo variant shares the Android store link with title, description and picture;
            // the other shares the iOS store link with empty text and no image.
            if (isPhoto) {
				FB.ShareLink(
					new Uri(AppStoreUrlAndroid),
					Title,
					Description,
					new Uri(PictureUrl),
					OnHandleResult);
			} else {
				FB.ShareLink(
					new Uri(AppStoreUrliOS),
					string.Empty,
					string.Empty,
					null,
					OnHandleResult);
			}
		}

		public static void FBFeedShare()
		{
            FB.FeedShare(string.Empty, 
                new Uri(AppStoreUrlAndroid), 
                Title, 
                Caption, 
                Description, 
                new Uri(PictureUrl), 
                string.Empty, 
                OnHandleResult);
			// Cleared after the request so the next successful reply does not share again.
			IsWaitingToShare = false;
		}

        public static void AppInvite(bool usePreviewImage = false) 
        {
            if (usePreviewImage) 
            {
                FB.Mobile.AppInvite(
                    new Uri(AppLinkUrl), 
                    new Uri(PictureUrl), 
                    OnHandleResult);
            } else {
                FB.Mobile.AppInvite(
                    new Uri(AppLinkUrl), 
                    null, 
                    OnHandleResult);
            }
        }
        #region - Facebook handle methods
        protected static void OnHandleResult(IResult result)
		{
			// A null result only records the message; the pending-share flag and login state stay
			// unchanged.
			if (result == null)
			{
				LastResponse = "Null Response\n";
				return;
			}
            
			// Some platforms return the empty string instead of null.
			if (!string.IsNullOrEmpty(result.Error))
			{
				Status = "Error - Check log for details";
				LastResponse = "Error Response:\n" + result.Error;
				IsWaitingToShare = false;
			}
            else if (result.Cancelled)
            {
                Status = "Cancelled - Check log for details";
                LastResponse = "Cancelled Response:\n" + result.RawResult;
                IsWaitingToShare = false;
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
			{
				Status = "Success - Check log for details";
                LastResponse = "Success Response:\n" + result.RawResult; 
                // Any successful reply sets IsLoggedIn, including one from a share or an invite.
                IsLoggedIn = true;
                
				// The pending share requested by FBLoginThenFeedShare fires on the first
				// successful reply while this flag is set.
				if (IsWaitingToShare) {
					FBFeedShare ();
				}
            }
			else
			{
				// No error, no cancel and no raw body are reported as empty, without changing
				// login or share state.
				LastResponse = "Empty Response\n";
			}
		}

		private static void OnInitComplete()
		{
			Status = "Success - Check log for details";
			LastResponse = "Success Response: OnInitComplete Called\n";
		}

		private static void OnHideUnity(bool isGameShown)
		{
			Status = "Success - Check log for details";
			LastResponse = string.Format("Success Response: OnHideUnity Called {0}\n", isGameShown);
		}
		#endregion - Facebook handle methods
	}
}
