namespace Lanravia
{
    /// <summary>
    /// 当前登录身份(管理员 PermissionsAdmin 或会员登录设备 UserLoginDevice)
    /// </summary>
    public class AuthorizeIdentity<T> where T : class
    {
        public AuthorizeIdentity(T userModel)
        {
            UserModel = userModel;
        }

        /// <summary>
        /// 登录用户
        /// </summary>
        public T UserModel { get; private set; }
    }
}
