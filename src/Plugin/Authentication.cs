using Auth0.OidcClient;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using System;
using System.Collections.Generic;
using WPFSample;

namespace SimplexGh
{
    /// <summary>
    /// A record, so two Auth values with the same domain, client id and audience compare equal.
    /// </summary>
    public record Auth(string Domain, string ClientId, string Audience)
    {
        /// <summary>
        /// Gives only the domain, so the client id and audience stay out of any text built from an
        /// Auth.
        /// </summary>
        public override string ToString() => Domain;
    }

    public static class Authentication
    {
        /// <summary>
        /// Constant for Pribedex Dev Auth.
        /// </summary>
        public static readonly Auth PribedexDev =
            new Auth(
                "auth-dev.example",
                "YOUR_DEV_CLIENT_ID",
                "https://gateway-dev.example");

        /// <summary>
        /// Constant for Pribedex Test Auth.
        /// </summary>
        public static readonly Auth PribedexTest =
            new Auth(
                "auth-test.example",
                "YOUR_TEST_CLIENT_ID",
                "https://gateway-test.example");

        /// <summary>
        /// Constant for Pribedex Stage Auth.
        /// </summary>
        public static readonly Auth PribedexStage =
            new Auth(
                "auth-stage.example",
                "YOUR_STAGE_CLIENT_ID",
                "https://gateway-stage.example");

        /// <summary>
        /// Constant for Pribedex Prod Auth.
        /// </summary>
        public static readonly Auth PribedexProd =
            new Auth(
                "auth.example",
                "YOUR_PROD_CLIENT_ID",
                "https://gateway.example");

        /// <summary>
        /// This is the Auth that is currently used.
        /// </summary>
        public static Auth PribedexAuth => PribedexProd;

        /// <summary>
        /// Null before the first Login and after a successful Logout. Logout calls into it
        /// directly, so Logout must come after a Login.
        /// </summary>
        public static Auth0Client client { get; set; }

        /// <summary>
        /// Result returned from OidcClient.
        /// </summary>
        public static LoginResult loginResult { get; set; } = new LoginResult("error", "error");

        /// <summary>
        /// Returns the access token.
        /// </summary>
        public static string AccessToken
        {
            get
            {
                // loginResult starts as an error result and Logout restores one, so this throws
                // until a login succeeds.
                if (loginResult.IsError)
                {
                    throw new Exception("No access token available. Have you logged in?" + "\n" + "To log in, go to Grasshopper menu bar > Simplex > Login");
                }

                return loginResult.AccessToken;
            }
        }

        /// <summary>
        /// Log user in.
        /// </summary>
        /// <param name="auth">Auth info provided.</param>
        /// <returns>true/false based on login success.</returns>
        public static async System.Threading.Tasks.Task<bool> Login(Auth auth)
        {
            // A new client is built on every login, so logging in with a different Auth replaces
            // the previous one.
            client = new Auth0Client(new Auth0ClientOptions
            {
                Domain = auth.Domain,
                ClientId = auth.ClientId,
                Browser = new WebViewBrowser("Authenticating...", 1024, 768)
            });

            // The audience asks the authorization server for an access token meant for that API.
            var extraParameters = new Dictionary<string, string> { { "audience", auth.Audience }, };

            //Authenticate the user asynchronously
            try
            {
                loginResult = await client.LoginAsync(extraParameters);
            }
            catch (Exception e)
            {
                // Exceptions become an error result, so the failure branch below reports them too,
                // with the exception message as ErrorDescription.
                loginResult = new LoginResult("error", e.Message);
            }

            //If login failed return false
            if (loginResult.IsError)
            {
                // Shown for both a rejected login and a thrown exception. The caller only gets
                // false.
                System.Windows.MessageBox.Show(loginResult.Error + ": " + loginResult.ErrorDescription, "Failed to login", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Log user out.
        /// </summary>
        /// <returns>true/false based on logout success.</returns>
        public static async System.Threading.Tasks.Task<bool> Logout()
        {
            // Logout
            var result = await client.LogoutAsync();

            // A cancelled or failed logout keeps client and loginResult, so the user stays logged
            // in.
            if (result != BrowserResultType.Success)
            {
                System.Windows.MessageBox.Show(result.ToString());
                return false;
            }

            client = null;
            // Back to an error result, so AccessToken throws again until the next login.
            loginResult = new LoginResult("error", "error");

            return true;
        }
    }
}
