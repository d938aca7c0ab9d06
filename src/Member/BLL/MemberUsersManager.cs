/*
 * Finds members by id, resolves the logged-in member from the access-token principal, and seeds a
 * first member into an empty table with an optional long-lived access token.
 */
using System.Web.Configuration;
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia.BLL
{
    /// <summary>
    /// 会员
    /// </summary>
    public class MemberUsersManager
    {
        public static MemberUsers GetModelbyId(long id)
        {
            // Ids of zero or less return null without querying the database.
            return id > 0 ? MemberUsersServices.GetModelbyId(id) : null;
        }

        /// <summary>
        /// 当前以访问令牌登录且状态正常的会员,否则null
        /// </summary>
        public static MemberUsers GetLoginMember()
        {
            // A missing principal or UserModel leaves device null, so the result is null.
            var device = AuthorizeIHelper.GetPrincipal<UserLoginDevice>()?.UserModel;
            MemberUsers member = device == null ? null : GetModelbyId(device.UserID);
            // A disabled member (Status false) counts as not logged in.
            return member != null && member.Status ? member : null;
        }

        /// <summary>
        /// 初始会员(表为空时),访问令牌取 appSettings:SeedMemberToken(未设置时不建令牌)
        /// (会员注册/登录属于会员模块,此处以设置中的令牌代替)
        /// </summary>
        public static void Seed()
        {
            // Runs only while the table is empty, so calling Seed again adds no duplicate member.
            if (MemberUsersServices.GetCount() > 0)
            {
                return;
            }
            var member = new MemberUsers()
            {
                UserName = "member",
                NickName = "会员",
                Mobile = "",
                Email = "member@example.com",
                Status = true,
            };
            // member.ID is read after this call, so Insert must write the generated key back to
            // the model.
            MemberUsersServices.Insert(member);
            string token = WebConfigurationManager.AppSettings["SeedMemberToken"];
            // A missing or empty setting creates the member without any login device.
            if (string.IsNullOrEmpty(token))
            {
                return;
            }
            // The token expires 100 years from now, so for practical purposes it does not lapse.
            UserLoginDeviceServices.Insert(new UserLoginDevice()
            {
                UserID = member.ID,
                AccessToken = token,
                ExpireTime = TimeHelper.Now.AddYears(100),
            });
        }
    }
}
