/*
 * Checks that credentials the service never issued get no access: a forged system token written
 * into local settings, and a login challenge that was never handed out. Both tests first log in
 * through the shared bookstore fixture and work on the ApiPool singleton, so the first restores
 * the token afterward and the second checks that the earlier session survives.
 */
using System.Threading.Tasks;
using Com.ZalnoVel.Common;
using Com.ZalnoVel.Helper;
using Xunit;
using static Com.ZalnoVel.Net.Tests.BookstoreFixture;

namespace Com.ZalnoVel.Net.Tests
{
    /// <summary>
    /// Tokens and challenges the service did not issue.
    /// </summary>
    [Collection("bookstore")]
    public class TokenAndChallengeTests
    {
        private readonly ApiPool pool = ApiPool.Instance;

        [Fact]
        public async Task A_stored_system_token_the_service_did_not_issue_is_refused_by_signed_calls_and_renewed_by_token_calls()
        {
            await LogIn("uma");
            // Overwrites the stored access token, so later calls carry a token the service did not
            // issue.
            LocalSettingsHelper.GetSystemAccountContainer().Values["AccessToken"] = "forged-token";
            try
            {
                HttpRes signed = await pool.GetAllCategory();
                Assert.Equal((false, -1, 401), (signed.IsOk, signed.ReturnCode, signed.Code));
                HttpRes byGet = await pool.OrderGetUserBalance();
                Assert.Equal((false, 401), (byGet.IsOk, byGet.Code));
                // The token call still goes out, and the next assertion checks that the forged
                // token was replaced.
                Sent(await pool.CategoryGetList(), "sdl.Cloudary_OpenApi.category.getlist");
                Assert.NotEqual("forged-token", ApiPoolData.Instance.OauthAccessToken);
            }
            finally
            {
                // Fetches a real system token so later tests in the "bookstore" collection do not
                // inherit the forged one.
                Assert.True(await pool.GetSystemTokenAndSetStatus());
            }
        }

        [Fact]
        public async Task A_challenge_the_service_never_issued_logs_nobody_in()
        {
            await LogIn("vic");
            HttpRes res = await pool.GetUserToken("wes", "secret", "never-issued");
            Assert.Equal((-1, "challenge was not issued"), (res.Status, res.Contents));
            // The refused login must leave vic's session identity unchanged.
            Assert.Equal("u-vic", ApiPoolData.Instance.SDID);
        }
    }
}
