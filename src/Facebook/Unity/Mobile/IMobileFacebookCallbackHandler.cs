/*
 * Adds mobile completion callbacks for app invites and deferred app links.
 */
namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebookCallbackHandler :
        IFacebookCallbackHandler
    {
        void OnAppInviteComplete(string message);

        void OnFetchDeferredAppLinkComplete(string message);
    }
}
