/*
 * Takes an admin file upload and returns its stored address in a ResultModel. Only the first
 * posted file is used and handed to the local upload store. A null address from that store is
 * reported as a file type that may not be uploaded.
 */
using System.ComponentModel;
using System.Web;
using System.Web.Http;

namespace Lanravia.Controllers
{
    /// <summary>
    /// 后台上传:POST /api/{SysPath}UploadApi/Upload(multipart,字段 file),content 为文件地址
    /// </summary>
    public class UploadApiController : MyApiController
    {
        /// <summary>
        /// 上传文件到本地存储
        /// </summary>
        [Models.ApiAdminValidate("", false)]
        [HttpPost, Description("上传文件")]
        public ResultModel Upload()
        {
            var result = new ResultModel("Upload");
            var files = HttpContext.Current.Request.Files;
            // An empty first file counts as no file, even when more files were posted. Code 1
            // means nothing to upload, 2 a rejected type and 0 success.
            if (files.Count == 0 || files[0].ContentLength == 0)
            {
                return result.Set(false, 1, "请选择要上传的文件！");
            }
            var url = UploadHelper.LocalUpload.Save(files[0].InputStream, files[0].FileName);
            if (url == null)
            {
                return result.Set(false, 2, "不允许上传该类型的文件！");
            }
            return result.Set(true, 0, "上传成功！", url);
        }
    }
}
