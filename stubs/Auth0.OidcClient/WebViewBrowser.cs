// Stand-in for WPFSample.WebViewBrowser, the WPF browser window of the Auth0 WPF sample that shows the sign-in page,
// written from the plug-in's calls. Mono has no WPF and no page is loaded here: the window is never shown, and
// invoking it answers that the user cancelled.
using IdentityModel.OidcClient.Browser;

namespace WPFSample
{
    public class WebViewBrowser : IBrowser
    {
        /// <summary>The window's title and size; nothing is shown here, so they are not kept.</summary>
        public WebViewBrowser(string title, int width, int height)
        {
        }

        public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default) =>
            Task.FromResult(new BrowserResult
            {
                ResultType = BrowserResultType.UserCancel,
                Error = "The browser window cannot be shown here.",
            });
    }
}
