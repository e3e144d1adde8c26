/*
 * Instance wrapper around the Baidu AIP Face client. The constructor trims the credentials and
 * builds one client. Init may then change the liveness and quality settings that Search and
 * UserAdd send. Each method builds an options dictionary, calls the matching client method and
 * returns its result as object. Any exception is swallowed, so null means the call failed or was
 * skipped, and the caller can't see why.
 */
using System;
using System.Collections.Generic;

using Baidu.Aip.Face;

using SeviceLayer;

namespace DralaLio
{
    public class FaceHelper
    {
        /// <summary>
        /// One client is reused by every method; it is created once in the constructor from the
        /// trimmed keys.
        /// </summary>
        private Baidu.Aip.Face.Face baiduFace;
        /// <summary>
        /// AppID is not given to the client; only VideoSessioncode sends it.
        /// </summary>
        string AppID = "";
        string APIKey = "";
        string SecretKey = "";

        /// <summary>
        /// These defaults apply to Search and UserAdd until Init is called. UserUpdate,
        /// PersonVerify and Match send their own fixed values instead.
        /// </summary>
        string LivenessControl = "NONE";//LOW  NONE   -->活体检测控制
        string QualityControl = "NONE";//  -->图片质量控制

        /// <summary>
        /// 初始化人脸服务客户端
        /// </summary>
        /// <param name="appID"></param>
        /// <param name="apiKey"></param>
        /// <param name="sercretKey"></param>
        public FaceHelper(string appID, string apiKey, string sercretKey) 
        {
            // A null or blank value becomes "", and any other value is trimmed, so " key " and
            // "key" build the same client.
            AppID = !string.IsNullOrWhiteSpace(appID) ? appID.Trim() : "";
            APIKey = !string.IsNullOrWhiteSpace(apiKey) ? apiKey.Trim() : "";
            SecretKey = !string.IsNullOrWhiteSpace(sercretKey) ? sercretKey.Trim() : "";
            baiduFace = new Baidu.Aip.Face.Face(APIKey, SecretKey);
            // This timeout applies to every call made through this instance.
            baiduFace.Timeout = 60000; 
        }

        public void Init(string liveness, string quality) 
        {
            // The values are not checked; they go straight into the options of the next Search or
            // UserAdd.
            LivenessControl = liveness;
            QualityControl = quality;
        }

        // 在线检测
        public object Detect(byte[] imageData) 
        {
            //图片转成Base64字符串
            string image = Convert.ToBase64String(imageData);
            //指定图片类型为Base64
            string imageType = "BASE64";
            //调用人脸检测，可能会抛出网络等异常，请使用try/catch捕获
            var options = new Dictionary<string, object> {
                    {"face_field", "age"},				//可选参数，人脸属性
                    {"max_face_num", 1},				//默认为1，最多检测人脸个数。如司机端进行的为单人脸检测，故只能设置为1。
                    {"face_type", "LIVE"}				//默认为LIVE，人脸的类型 LIVE--生活照、IDCARD--身份证。 仅检测出的第一张人脸有效。
                };
            // Stays null if Detect throws.
            object result = null ; 
            try
            {
                result = baiduFace.Detect(image, imageType, options);
            }
            catch (Exception) 
            {
            }
            
            return result;
        }

        public object Search(byte[] imageData,string groupIdList,string user_id, int max_user_num)
        {
            //图片转成Base64字符串
            string image = Convert.ToBase64String(imageData);
            //指定图片类型为Base64
            string imageType = "BASE64";
            //调用人脸搜索，可能会抛出网络等异常，请使用try/catch捕获
            var options = new Dictionary<string, object> {
                    {"quality_control", QualityControl },				    
                    {"liveness_control", LivenessControl},
                    {"user_id",user_id},
                    {"max_user_num",max_user_num}
                };
            // user_id and max_user_num are always put in the options, even when user_id is null.
            object result = null;
            try
            {
                result = baiduFace.Search(image, imageType, groupIdList, options);
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// 注册人脸到库中
        /// </summary>
        /// <param name="imageData"></param>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="user_info"></param>
        /// <returns></returns>
        public object UserAdd(byte[] imageData, string groupId, string userId, string user_info)
        {
            //图片转成Base64字符串
            string image = Convert.ToBase64String(imageData);
            //指定图片类型为Base64
            string imageType = "BASE64";
            //调用人脸注册，可能会抛出网络等异常，请使用try/catch捕获
            var options = new Dictionary<string, object> {
                    {"user_info", user_info},
                    {"quality_control", QualityControl },				    
                    {"liveness_control", LivenessControl}
                };
            object result = null;
            try
            {
                // Uses the quality and liveness settings from Init, unlike UserUpdate.
                result = baiduFace.UserAdd(image, imageType, groupId, userId, options);
            }
            catch (Exception) 
            {
            }
            
			return result;
		}

        public object UserUpdate(string image,string imageType, string groupId, string userId,string user_info) 
        {
            // Takes an image that is already encoded, together with its type, and always sends
            // NORMAL quality and LOW liveness whatever Init set.
            var options = new Dictionary<string, object> {
                    {"user_info", user_info},
                    {"quality_control", "NORMAL" },				    
                    {"liveness_control", "LOW" }
                };
            object result = null;
            try
            {
                result = baiduFace.UserUpdate(image, imageType, groupId, userId, options);
            }
            catch (Exception)
            {
            } 

            return result;
        }

        public object FaceDelete(string groupId, string userId, string faceToken) 
        {
            object result = null; 
            try
            {
                // The client receives userId before groupId, the reverse of this method's
                // parameter order.
                result = baiduFace.FaceDelete(userId, groupId, faceToken, null);
            }
            catch (Exception) 
            {
            } 
            return result;
        }

        public object UserGet(string groupId, string userId) 
        {
            object result = null;
            try
            {
                // Same argument swap as FaceDelete: userId first, then groupId.
                result = baiduFace.UserGet(userId, groupId, null);
            }
            catch (Exception) 
            {
            }
            return result;
        }

        public object FaceGetlist(string groupId, string userId) 
        {
            object result = null;
            try
            {
                result = baiduFace.FaceGetlist(userId, groupId, null);
            }
            catch (Exception)
            {
            }
            return result;
        }

        public object GroupGetusers(string groupId,int start=0,int length=100) 
        {
            // With the default arguments, the first 100 users starting at 0 are requested.
            var options = new Dictionary<string, object> {
                    {"start", start},
                    {"length",length}			
                };
            object result = null;
            try
            {
                result = baiduFace.GroupGetusers(groupId, options); 
            }
            catch (Exception) 
            {
            }
            
            return result;
        }
        
        public object UserCopy(string userId,string src_group_id = "", string dst_group_id = "") 
        { 
		    Dictionary<string, object> options = new Dictionary<string, object> {
                        {"src_group_id", src_group_id},			    
                        {"dst_group_id", dst_group_id }	    
                    };
            object result = null;
            try
            {
                // When the source group is blank, no options are sent at all, so dst_group_id is
                // dropped too. For example, UserCopy("u1", "", "g2") sends neither group.
                if (string.IsNullOrWhiteSpace(src_group_id))
                {
                    result = baiduFace.UserCopy(userId, null);
                }
                else 
                {
                    result = baiduFace.UserCopy(userId, options);
                }
            }
            catch (Exception) 
            {
            }
            return result;
        }

        public object UserDelete(string groupId, string userId) 
        {
            object result = null;
            try
            {
                result = baiduFace.UserDelete(groupId, userId, null);
            }
            catch (Exception)
            {
            }
            return result;
        }

        public object GroupAdd(string groupId)
        {
		    object result = null;
            try
            {
                result = baiduFace.GroupAdd(groupId, null);
            }
            catch (Exception)
            {
            }
            return result;
        }

        public object GroupDelete(string groupId) 
        {
            object result = null;
            try
            {
                result = baiduFace.GroupDelete(groupId, null);
            }
            catch (Exception)
            {
            }
            return result;
        }

        public object GroupGetlist(int start,int length) 
        {
            object result = null;
            // A length of 0 means the request is sent with no paging options.
            if (length == 0)
            {
                try
                {
                    result = baiduFace.GroupGetlist(null);
                }
                catch (Exception)
                {
                }
            }
            else 
            {
                var options = new Dictionary<string, object> {
                    {"start", start},
                    {"length",length}			
                };
                try
                {
                    result = baiduFace.GroupGetlist(options);
                }
                catch (Exception)
                {
                }
            }
            
            return result;
        }

        public object PersonVerify(string image, string imageType, string idCardNumber, string name) 
        {
            // Fixed values, independent of Init.
            Dictionary<string, object> options = new Dictionary<string, object> { 
                    {"quality_control", "NORMAL" },				    
                    {"liveness_control", "LOW" }    
            };
            object result = null;
            try
            {
                result = baiduFace.PersonVerify(image, imageType, idCardNumber, name, options);
            }
            catch (Exception)
            {
            }
             
            return result;
        }

        public object VideoSessioncode() 
        {
            // Sends the AppID trimmed in the constructor.
            Dictionary<string, object> options = new Dictionary<string, object> {
                    {"appid", this.AppID}	
            };
            object result = null;
            try
            {
                result = baiduFace.VideoSessioncode(options); 
            }
            catch (Exception)
            {
            } 
            
            return result;
        }

        public object Match(string[] imageFaces) 
        {
            // With fewer than two images it returns null and never calls the service.
            if (imageFaces == null || imageFaces.Length < 2) 
            {
                return null;
            }
            Newtonsoft.Json.Linq.JArray options = new Newtonsoft.Json.Linq.JArray(); 
            for (int i = 0; i < imageFaces.Length; i++) 
            {
                // Every entry is labelled BASE64, so each element must already be base64 text. All
                // images share the same face type, quality and liveness settings.
                options.Add(new Newtonsoft.Json.Linq.JObject() {
                    {"image",imageFaces[i]},
                    {"image_type","BASE64"},
                    {"face_type","LIVE"},
                    {"quality_control","LOW"},
                    {"liveness_control","NONE"}
                });
            } 
             
            object result = null;
            try
            {
                result = baiduFace.Match(options); 
            }
            catch (Exception)
            {
            }

            return result;
        }

        public object Faceverify(string[] imageFaces) 
        {
            if (imageFaces == null || imageFaces.Length < 2)
            {
                return null;
            }
            Newtonsoft.Json.Linq.JArray options = new Newtonsoft.Json.Linq.JArray();
            for (int i = 0; i < imageFaces.Length; i++)
            {
                // Each image requests the age and beauty fields.
                options.Add(new Newtonsoft.Json.Linq.JObject() {
                    {"image",imageFaces[i]},
                    {"image_type","BASE64"},
                    {"face_field","age,beauty"}
                });
            } 

            object result = null;
            try
            {
                result = baiduFace.Faceverify(options); 
            }
            catch (Exception)
            {
            }
            
            return result;
        }
    }
}
