// Stand-in for the Auth0 sign-in client (NuGet package Auth0.OidcClient), written from
// the plug-in's calls. No address is contacted: a login answers a successful result carrying a fresh random token, and
// a logout succeeds. LoginResult, IBrowser and BrowserResultType are the real ones of the IdentityModel.OidcClient package.
using System.Security.Cryptography;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;

namespace Auth0.OidcClient
{
    /// <summary>Where and as whom to sign in, and the browser window that would show the sign-in page.</summary>
    public class Auth0ClientOptions
    {
        public string Domain { get; set; }
        public string ClientId { get; set; }
        public IBrowser Browser { get; set; }
    }

    /// <summary>Signs a user in and out.</summary>
    public class Auth0Client
    {
        /// <summary>The options name the sign-in service and its browser window; neither is used here, as nothing is contacted.</summary>
        public Auth0Client(Auth0ClientOptions options)
        {
        }

        /// <summary>A successful login with a fresh access token.</summary>
        public Task<LoginResult> LoginAsync(object extraParameters = null) =>
            Task.FromResult<LoginResult>(new SignedIn(NewToken()));

        public Task<BrowserResultType> LogoutAsync() => Task.FromResult(BrowserResultType.Success);

        /// <summary>32 random bytes, base64url-encoded.</summary>
        private static string NewToken()
        {
            var bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>A successful LoginResult: the package's setters are internal, so its virtual getter is overridden.</summary>
        private sealed class SignedIn : LoginResult
        {
            private readonly string _accessToken;

            public SignedIn(string accessToken)
            {
                _accessToken = accessToken;
            }

            public override string AccessToken => _accessToken;
        }
    }
}
