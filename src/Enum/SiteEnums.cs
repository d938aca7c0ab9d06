namespace Lanravia.Enum
{
    /// <summary>
    /// 站点复制方式（各版本叫法为别名，数值相同）
    /// </summary>
    public enum CopyWebType
    {
        /// <summary>
        /// 不复制
        /// </summary>
        不复制 = 0,
        /// <summary>
        /// 只复制站组属性，不复制内容
        /// </summary>
        复制站组属性 = 1,
        /// <summary>
        /// 复制整站内容（按模版生成网站）
        /// </summary>
        CopyWeb = 2, 按模版生成网站 = CopyWeb,
        /// <summary>
        /// 复制为子站点
        /// </summary>
        CopyChildWeb = 3,
        /// <summary>
        /// 克隆站点：与源站点数据一致，读取源站点（CopyWebInfoId）的数据
        /// </summary>
        CloneSite = 4, 一致 = CloneSite,
    }

    /// <summary>
    /// 自定义链接重定向方式
    /// </summary>
    public enum CustomUrlRedirectMode
    {
        /// <summary>
        /// Zero is the value an unset field takes, so a row that never chose a mode does not
        /// redirect.
        /// </summary>
        不重定向 = 0,
        /// <summary>
        /// 临时重定向（302）
        /// </summary>
        短效重定向 = 1,
        /// <summary>
        /// 永久重定向（301）
        /// </summary>
        长效重定向 = 2,
    }

    /// <summary>
    /// 链接打开方式
    /// </summary>
    public enum Target
    {
        /// <summary>
        /// Member names double as the HTML target values and as the keys of
        /// ChannelTypeManager.GetTargetList, so renaming one changes those keys.
        /// </summary>
        _self = 0,
        _parent = 1,
        _blank = 2,
        _top = 3,
    }

    /// <summary>
    /// 栏目留言设置
    /// </summary>
    public enum ChannelAllowDiscuss
    {
        /// <summary>
        /// Values run from most to least restrictive; zero, the unset default, allows no messages.
        /// </summary>
        不允许留言 = 0,
        只允许会员留言 = 1,
        允许所有人留言 = 2,
    }

    /// <summary>
    /// 会员日志类型
    /// </summary>
    public enum MemberUsersLogType
    {
        MemberUserInfoCollect = 0,
        MemberUserInfoCancelCollect = 1,
        提交留言 = 2,
        删除留言 = 3,
    }

    /// <summary>
    /// 提示页类型
    /// </summary>
    public enum PrintTipsType
    {
        Error = 0,
    }

    /// <summary>
    /// 上传文件类型（决定文件的存放分类）
    /// </summary>
    public enum UploadType
    {
        /// <summary>
        /// Each value picks the storage category of an uploaded file, so changing a number moves
        /// where new files of that kind go.
        /// </summary>
        CMSLink = 0,
        栏目单图 = 1,
        栏目缩略图 = 2,
        栏目PDF = 3,
        栏目文件 = 4,
        栏目音频 = 5,
        栏目视频 = 6,
        栏目附件 = 7,
        栏目压缩包 = 8,
    }
}
