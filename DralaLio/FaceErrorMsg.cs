/*
 * Turns an error code returned by the face service into a Chinese message for display. Codes it
 * doesn't list fall back to the service's own error_msg. For example, "222202" returns the no-face
 * message, and an unlisted "999" returns error_msg unchanged.
 */
using System;

namespace DralaLio
{
    public class FaceErrorMsg
    {
        /// <summary>
        /// 根据错误代码转换成错误信息
        /// </summary>
        /// <param name="error_code"></param>
        /// <returns></returns>
        public static string Convert(string error_code,string error_msg) 
        {
            // Matching is an exact string comparison, so " 222202" or "0222202" falls to the
            // default case, and so does a null code.
            switch (error_code)
            { 
                case "4": return "集群超限额"; 
                case "14": return "IAM鉴权失败，建议用户参照文档自查生成sign的方式是否正确，或换用控制台中ak sk的方式调用";
                case "17": return "每天流量超限额";
                case "18": return "QPS超限额";
                case "19": return "请求总量超限额";  
                case "100": return "无效参数";
                case "110": return "Access Token失效";
                case "111": return "Access token过期";

                case "222001": return "必要参数未传入";
                // 222201, 222205, 222206 and 222302 share the same text, so they can't be told
                // apart by the returned message alone.
                case "222201": return "服务端请求失败";
                case "222202": return "图片中没有人脸";
                case "222203": return "无法解析人脸";
                case "222204": return "从图片的url下载图片失败";
                case "222205": return "服务端请求失败";
                case "222206": return "服务端请求失败";
                case "222207": return "未找到匹配的用户";
                case "222208": return "图片的数量错误";
                case "222209": return "face token不存在";
                case "222300": return "人脸图片添加失败";
                case "222301": return "获取人脸图片失败";
                case "222302": return "服务端请求失败";
                case "222303": return "获取人脸图片失败";  
                case "223100": return "操作的用户组不存在";
                case "223101": return "该用户组已存在";
                case "223102": return "该用户已存在";
                case "223103": return "找不到该用户";
                case "223104": return "group_list包含组数量过多";
                case "223105": return "该人脸已存在";
                case "223106": return "该人脸不存在";
                case "223110": return "uid_list包含数量过多";
                case "223111": return "目标用户组不存在";
                case "223112": return "quality_conf格式不正确";
                case "223113": return "人脸有被遮挡";
                case "223114": return "人脸模糊";
                case "223115": return "人脸光照不好";
                case "223116": return "人脸不完整";
                case "223117": return "app_list包含app数量过多";
                case "223118": return "质量控制项错误";
                case "223119": return "活体控制项错误"; 
                case "223120": return "活体检测未通过";
                case "223121": return "质量检测未通过 右眼遮挡程度过高";
                case "223122": return "质量检测未通过 左眼遮挡程度过高";
                case "223123": return "质量检测未通过 右脸遮挡程度过高";
                case "223124": return "质量检测未通过 左脸遮挡程度过高";
                case "223125": return "质量检测未通过 下巴遮挡程度过高";
                case "223126": return "质量检测未通过 鼻子遮挡程度过高";
                case "223127": return "质量检测未通过 嘴巴遮挡程度过高"; 
                case "222901": return "系统繁忙";
                // error_msg is returned exactly as passed, including null.
                default: return error_msg ; 
            }
        }
    }
}
