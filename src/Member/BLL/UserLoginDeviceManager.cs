/*
 * Resolves members' login devices from access tokens and handles logout. GetLoginDevice finds the
 * token in the current request and passes it to GetModelbyAccessToken, which accepts only a stored
 * device whose expiry is still in the future; LoginOut deletes the device row and expires the
 * token cookie.
 */
using System;
using System.Web;
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia.BLL
{
    /// <summary>
    /// 会员登录设备(访问令牌)
    /// </summary>
    public class UserLoginDeviceManager
    {
        /// <summary>
        /// 访问令牌的请求头、Cookie、参数名
        /// </summary>
        public const string TokenName = "AccessToken";

        /// <summary>
        /// 未过期的登录设备
        /// </summary>
        public static UserLoginDevice GetModelbyAccessToken(string accessToken)
        {
            // A null or whitespace token skips the database query.
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return null;
            }
            DateTime now = TimeHelper.Now;
            // The token must match exactly and ExpireTime must be later than now; now is captured
            // once in a local for the comparison, and only the first returned row is used.
            var mlist = UserLoginDeviceServices.GetAllList(1, m => m.AccessToken == accessToken && m.ExpireTime > now, m => m.ID, false);
            return mlist != null && mlist.Count > 0 ? mlist[0] : null;
        }

        /// <summary>
        /// 当前请求的登录设备:令牌依次取请求头、Cookie、参数 AccessToken
        /// </summary>
        public static UserLoginDevice GetLoginDevice()
        {
            var request = HttpContext.Current?.Request;
            if (request == null)
            {
                return null;
            }
            // The header is checked first, then the cookie, then Params (query string, form,
            // cookies and server variables); a whitespace-only value counts as missing.
            string token = request.Headers[TokenName];
            if (string.IsNullOrWhiteSpace(token))
            {
                token = request.Cookies[TokenName]?.Value;
            }
            if (string.IsNullOrWhiteSpace(token))
            {
                token = request.Params[TokenName];
            }
            return GetModelbyAccessToken(token);
        }

        /// <summary>
        /// 退出登录:删除该设备令牌并清除Cookie
        /// </summary>
        public static void LoginOut(long userId, string accessToken)
        {
            // The device row is deleted even when there is no current HTTP context.
            UserLoginDeviceServices.Delete(userId, accessToken);
            var response = HttpContext.Current?.Response;
            // The cookie is cleared only if the request sent one; a blank cookie with the same
            // name and path "/" that expired yesterday tells the browser to remove it.
            if (response != null && HttpContext.Current.Request.Cookies[TokenName] != null)
            {
                response.Cookies.Add(new HttpCookie(TokenName, "") { Path = "/", Expires = DateTime.Now.AddDays(-1) });
            }
        }
    }
}
