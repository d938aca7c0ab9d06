using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace Lanravia.Tests
{
    public class SmokeTests
    {
        /// <summary>
        /// 后台路径应答登录页
        /// </summary>
        [Fact]
        public async Task AdminPathAnswersSignInPage()
        {
            using (var site = new SiteClient())
            {
                var response = await site.Get(SiteClient.AdminPath);
                var html = await response.Content.ReadAsStringAsync();
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Contains("password", html, System.StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
