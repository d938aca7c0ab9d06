/*
 * Handles administrator sign-in and keeps the session in a signed cookie rather than in server
 * state. Login checks a PBKDF2 hash against the stored salt, records the login time and IP, then
 * writes "id|expiryTicks|signature", where the signature is an HMAC-SHA256 over the id, the expiry
 * and the user name. GetLoginAdmin splits that value, checks the expiry, reloads the admin and
 * recomputes the signature, so both methods must build the signed text the same way. Seed creates
 * the first super administrator only when the table is empty and a password is configured.
 */
using System;
using System.Security.Cryptography;
using System.Web;
using System.Web.Configuration;
using System.Text;
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia.BLL
{
    /// <summary>
    /// 后台管理员:登录、登录状态(签名Cookie)、初始数据
    /// </summary>
    public class PermissionsAdminManager
    {
        /// <summary>
        /// 管理员登录Cookie名
        /// </summary>
        public const string CookieName = "LanraviaAdmin";

        /// <summary>
        /// 登录有效时长(小时)
        /// </summary>
        private const int LoginHours = 12;

        public static PermissionsAdmin GetModelbyId(long id)
        {
            // Looks up an administrator by id through the data service.
            return PermissionsAdminServices.GetModelbyId(id);
        }

        /// <summary>
        /// 密码加盐散列
        /// </summary>
        public static string HashPassword(string password, string salt)
        {
            // Uses PBKDF2 with 10000 iterations and a 32-byte result, which base64-encodes to 44
            // characters. The salt must be valid base64 or this throws; a null password is hashed
            // as an empty one.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password ?? "", Convert.FromBase64String(salt), 10000))
            {
                return Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        /// <summary>
        /// 校验用户名密码,成功则写入登录Cookie
        /// </summary>
        public static ResultModel Login(string userName, string password)
        {
            ResultModel result = new ResultModel("Login");
            // The user name is trimmed before lookup; a blank name skips the lookup entirely.
            PermissionsAdmin admin = string.IsNullOrWhiteSpace(userName) ? null : PermissionsAdminServices.GetModelbyUserName(userName.Trim());
            // An unknown name, a disabled account and a wrong password all get the same message.
            // The null check comes first, so Salt is never read from a null admin.
            if (admin == null || !admin.Status || admin.Password != HashPassword(password, admin.Salt))
            {
                return result.Set(false, 1, "用户名或密码错误");
            }
            admin.LastTime = TimeHelper.Now;
            admin.LastIp = IPUrlHelper.GetIP();
            // The login time and IP are saved before the cookie is issued.
            PermissionsAdminServices.Update(admin);

            // Expiry is in UTC ticks, 12 hours ahead, and is compared against
            // DateTime.UtcNow.Ticks when read back.
            long expires = DateTime.UtcNow.AddHours(LoginHours).Ticks;
            string value = admin.ID + "|" + expires;
            // The user name is signed but not stored in the cookie, so renaming an admin
            // invalidates its cookies. No Expires is set, so the browser drops the cookie on
            // close, while the server enforces the 12 hours through the ticks.
            HttpContext.Current.Response.Cookies.Add(new HttpCookie(CookieName, value + "|" + Sign(value + "|" + admin.UserName)) { HttpOnly = true, Path = "/" });
            return result.Set(true, 0, "登录成功", admin);
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        public static void LoginOut()
        {
            // The past expiry makes the browser delete the cookie; Path "/" must match the login
            // cookie for this to replace it.
            HttpContext.Current.Response.Cookies.Add(new HttpCookie(CookieName, "") { HttpOnly = true, Path = "/", Expires = DateTime.Now.AddDays(-1) });
        }

        /// <summary>
        /// 当前登录的管理员(读取登录Cookie),未登录返回null
        /// </summary>
        public static PermissionsAdmin GetLoginAdmin()
        {
            // Returns null outside a request, when HttpContext.Current is null.
            string value = HttpContext.Current?.Request.Cookies[CookieName]?.Value;
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            string[] parts = value.Split('|');
            // The value must have exactly three parts with numeric id and expiry, and the expiry
            // must not have passed.
            if (parts.Length != 3 || !long.TryParse(parts[0], out long id) || !long.TryParse(parts[1], out long expires) || expires < DateTime.UtcNow.Ticks)
            {
                return null;
            }
            PermissionsAdmin admin = PermissionsAdminServices.GetModelbyId(id);
            // Status and signature are checked on every call, so disabling an admin ends its
            // sessions on the next request.
            if (admin == null || !admin.Status || parts[2] != Sign(parts[0] + "|" + parts[1] + "|" + admin.UserName))
            {
                return null;
            }
            return admin;
        }

        /// <summary>
        /// 登录Cookie签名密钥(进程内随机生成,重启后需重新登录)
        /// </summary>
        private static readonly byte[] SignKey = CreateSalt(32);

        private static string Sign(string value)
        {
            using (var hmac = new HMACSHA256(SignKey))
            {
                // Gives 64 uppercase hex characters, compared as plain strings in GetLoginAdmin.
                return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(value))).Replace("-", "");
            }
        }

        private static byte[] CreateSalt(int length)
        {
            byte[] bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                // Fills the bytes from the platform's cryptographic random generator.
                rng.GetBytes(bytes);
            }
            return bytes;
        }

        /// <summary>
        /// 初始数据(表为空时):超级管理员 admin,密码取 appSettings:SeedAdminPassword(未设置时不建),以及测试会员
        /// </summary>
        public static void Seed()
        {
            string password = WebConfigurationManager.AppSettings["SeedAdminPassword"];
            // Runs only when the table is empty and a password is configured; a missing password
            // skips creating the admin.
            if (PermissionsAdminServices.GetCount() == 0 && !string.IsNullOrEmpty(password))
            {
                var admin = new PermissionsAdmin()
                {
                    UserName = "admin",
                    Name = "管理员",
                    Salt = Convert.ToBase64String(CreateSalt(16)),
                    IsSuper = true,
                    Status = true,
                };
                admin.Password = HashPassword(password, admin.Salt);
                PermissionsAdminServices.Insert(admin);
            }
            // Member seeding runs whether or not an admin was created.
            MemberUsersManager.Seed();
        }
    }
}
