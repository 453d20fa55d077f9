/*
 * Internal mobile extension of IFacebook adding a share dialog mode, plus app invite and deferred
 * app link calls.
 */
namespace Facebook.Unity.Mobile
{
    using System;

    internal interface IMobileFacebook : IFacebook
    {
        ShareDialogMode ShareDialogMode { get; set; }

        void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback);

        void FetchDeferredAppLink(FacebookDelegate<IAppLinkResult> callback);
    }
}
