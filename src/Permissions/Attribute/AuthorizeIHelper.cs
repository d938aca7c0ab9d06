/*
 * Resolves the current request's login identity, either an administrator or a member login device
 * depending on T. The lookup runs once per request and its result, including a missing identity,
 * is kept in HttpContext.Items under a per-type key.
 */
using System.Web;
using Lanravia.BLL;

namespace Lanravia.Models
{
    /// <summary>
    /// 获取当前请求的登录身份
    /// </summary>
    public static class AuthorizeIHelper
    {
        /// <summary>
        /// T为PermissionsAdmin:后台登录Cookie;T为UserLoginDevice:会员访问令牌。未登录返回null
        /// </summary>
        public static AuthorizeIdentity<T> GetPrincipal<T>() where T : class
        {
            var context = HttpContext.Current;
            if (context == null)
            {
                // Outside an HTTP request there is nothing to read a cookie or token from, so the
                // result is null.
                return null;
            }
            string key = "AuthorizeIdentity_" + typeof(T).FullName;
            // Contains is checked instead of a null value, so a stored null (not logged in) also
            // ends the lookup without hitting the managers again.
            if (context.Items.Contains(key))
            {
                return context.Items[key] as AuthorizeIdentity<T>;
            }
            object user = null;
            if (typeof(T) == typeof(PermissionsAdmin))
            {
                user = PermissionsAdminManager.GetLoginAdmin();
            }
            else if (typeof(T) == typeof(UserLoginDevice))
            {
                user = UserLoginDeviceManager.GetLoginDevice();
            }
            // Any T other than the two handled types leaves user null and therefore always yields
            // a null identity.
            var identity = user == null ? null : new AuthorizeIdentity<T>((T)user);
            context.Items[key] = identity;
            return identity;
        }
    }
}
