using ComBusinessLayer.BaseBusiness;
using DralaLio;
using VelmeVel.ViewModelHelper;

namespace Tests;

/// <summary>
/// The rules under the face jobs that run without the camera and without Baidu's cloud
/// (no test here reaches the Baidu SDK's requests: creating its client sends nothing).
/// </summary>
[Collection(LocalDb.Name)]
public class FaceTests : LocalDb
{
    // The member face windows show the service's error code as a message (FaceErrorMsg); a code the
    // table doesn't know shows the service's own error_msg.
    [Theory]
    [InlineData("222202", "pic not has face", "图片中没有人脸")]
    [InlineData("223120", "liveness check fail", "活体检测未通过")]
    [InlineData("999999", "unknown error", "unknown error")]
    public void ServiceErrorCodes_BecomeTheMessageShown(string error_code, string error_msg, string shown)
    {
        Assert.Equal(shown, FaceErrorMsg.Convert(error_code, error_msg));
    }

    // FaceRegister / FaceSearch first check the four parameters they hand to the camera window (CheckData):
    // the first one absent, null or blank gives ret_code -1 with its name, before any camera window or cloud call.
    [Theory]
    [InlineData(@"{""APIKey"":""k"",""SecretKey"":""s"",""GroupID"":""g""}", "未指定参数AppID")]
    [InlineData(@"{""AppID"":"" "",""APIKey"":""k"",""SecretKey"":""s"",""GroupID"":""g""}", "未指定参数AppID")]
    [InlineData(@"{""AppID"":""a"",""APIKey"":null,""SecretKey"":""s"",""GroupID"":""g""}", "未指定参数APIKey")]
    [InlineData(@"{""AppID"":""a"",""APIKey"":""k"",""GroupID"":""g"",""UserID"":""u""}", "未指定参数SecretKey")]
    [InlineData(@"{""AppID"":""a"",""APIKey"":""k"",""SecretKey"":""s"",""GroupID"":""""}", "未指定参数GroupID")]
    [InlineData(@"{""AppID"":""a"",""APIKey"":""k"",""SecretKey"":""s"",""GroupID"":""g""}", null)]
    public void FaceRegisterAndSearch_RefuseMissingParameters(string json, string message)
    {
        Assert.Equal(message == null ? "" : @"{""ret_code"":""-1"",""ret_msg"":""" + message + @"""}", ByFaceService.CheckData(json));
    }

    // A search names no member (the camera window is given none); with no face found (the window closed) it
    // answers with its JSON.
    [Fact]
    public void FaceSearch_WithoutUserID_AnswersWithItsJson()
    {
        Assert.Equal(@"{""ret_code"":""-1"",""ret_msg"":""搜索失败""}", ByFaceService.FaceSearch(@"{""AppID"":""a"",""APIKey"":""k"",""SecretKey"":""s"",""GroupID"":""g""}"));
    }

    // After the first sync FaceService.Init starts the face helper only when member face is on and the app id,
    // API key and secret key are all set; otherwise the face jobs later stop at "module not started".
    [Theory]
    [InlineData(1, "app-1", "key-1", "sec-1", true)]
    [InlineData(0, "app-1", "key-1", "sec-1", false)]
    [InlineData(1, "app-1", " ", "sec-1", false)]
    [InlineData(1, "", "key-1", "sec-1", false)]
    public void Init_StartsTheHelperOnlyWhenOnWithAllKeys(int memberFace, string appid, string apikey, string secretkey, bool started)
    {
        FaceService.faceHelper = null;
        var param = CommBusiness.systemParam;
        param.MemberFace = memberFace;
        (param.faceappid, param.faceapikey, param.facesecretkey) = (appid, apikey, secretkey);
        param.MemberFaceLiveness = "LOW";
        param.MemberFaceQuality = "NORMAL";
        try
        {
            FaceService.Init();

            Assert.Equal(started, FaceService.faceHelper != null);
        }
        finally
        {
            FaceService.faceHelper = null;
        }
    }

    // Members' faces live in one group per parent store ("XXYLVIP" + spid), so every branch of a chain
    // finds the same members; without store info the group is empty and the face jobs stop.
    [Fact]
    public void FaceGroup_IsThatOfTheParentStore()
    {
        CommBusiness.systemParam.StoreInfo = new Models.DBModels.sys_store { id = 12, spid = 10 };
        Assert.Equal("XXYLVIP10", FaceService.GetMemberFaceGroupID());

        CommBusiness.systemParam.StoreInfo = null;
        Assert.Equal("", FaceService.GetMemberFaceGroupID());
    }
}
