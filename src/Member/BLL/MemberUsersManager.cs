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
            return id > 0 ? MemberUsersServices.GetModelbyId(id) : null;
        }

        /// <summary>
        /// 当前以访问令牌登录且状态正常的会员,否则null
        /// </summary>
        public static MemberUsers GetLoginMember()
        {
            var device = AuthorizeIHelper.GetPrincipal<UserLoginDevice>()?.UserModel;
            MemberUsers member = device == null ? null : GetModelbyId(device.UserID);
            return member != null && member.Status ? member : null;
        }

        /// <summary>
        /// 初始会员(表为空时),访问令牌取 appSettings:SeedMemberToken,默认 member-token-1
        /// (会员注册/登录属于会员模块,此处以固定令牌代替)
        /// </summary>
        public static void Seed()
        {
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
            MemberUsersServices.Insert(member);
            UserLoginDeviceServices.Insert(new UserLoginDevice()
            {
                UserID = member.ID,
                AccessToken = WebConfigurationManager.AppSettings["SeedMemberToken"] ?? "member-token-1",
                ExpireTime = TimeHelper.Now.AddYears(100),
            });
        }
    }
}
