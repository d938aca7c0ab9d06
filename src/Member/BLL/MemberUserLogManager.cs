/*
 * Writes one member operation log row, stamping it with the current time and the client IP of the
 * current request.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;

namespace Lanravia.BLL
{
    /// <summary>
    /// 会员操作日志
    /// </summary>
    public class MemberUserLogManager
    {
        public static void Insert(MemberUsersLogType logType, long userId, string mobile, string email, string userName, string message)
        {
            // Null strings become "" because MemberUsersLogServices maps these columns as
            // required.
            MemberUsersLogServices.Insert(new MemberUsersLog()
            {
                LogType = logType,
                UserId = userId,
                Mobile = mobile ?? "",
                Email = email ?? "",
                UserName = userName ?? "",
                Message = message ?? "",
                AddTime = TimeHelper.Now,
                AddIp = IPUrlHelper.GetIP(),
            });
        }
    }
}
