/*
 * Plays spoken and recorded voice prompts for payments, orders, service calls, room timers and
 * self-service screens. Most entry points read flags from CommBusiness.systemParam. When
 * AliPayPlayVoiceTwo is "1" they build a sentence and speak it on a task through one lazily
 * created, shared SpeechSynthesizer; otherwise they play WAV clips from the Sound folder under the
 * application base directory. Clip players are cached by name in loadPlayerList so a file is
 * loaded once and replayed afterwards. Money in WAV mode is read out as a payment-way clip
 * followed by one clip per character of a converted amount text, spaced by a clamped interval.
 */
using ComBusinessLayer.ServiceHelper;
using SeviceLayer;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;


namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// Its two static fields, speech and loadPlayerList, are shared by every method here and by the
    /// threads and tasks those methods start.
    /// </summary>
    public static class PlayVoice
    {
        /// <summary>
        /// 线上订单播放
        /// </summary>
        /// <param name="mplaytotal"></param>
        public static void OnlinePlaySoundWithMoney(decimal mplaytotal) 
        {
            // Mode two speaks the amount with text-to-speech instead of clips; unlike
            // PlaySoundWithMoney, this method does not check AliPayPlayVoice first.
            if(CommBusiness.systemParam.AliPayPlayVoiceTwo == "1") {
                Log4NetService.NotesToFile("线上支付语音播放的内容：" + mplaytotal.ToString());
                // The #0.## format keeps at most two decimals and drops trailing zeros, e.g.
                // 12.50m gives "12.5" and 8m gives "8".
                string voice = "线上订单收款" + mplaytotal.ToString("#0.##") + "元";
                // Speak is synchronous, so it runs on a task to keep the caller from waiting while
                // the sentence is read.
                System.Threading.Tasks.Task.Factory.StartNew(() => {
                    try {
                        // Whichever method reaches this first creates the shared synthesizer;
                        // voice, rate and volume are set only then, so later calls reuse those
                        // settings.
                        if (speech == null) {
                            speech = new System.Speech.Synthesis.SpeechSynthesizer();
                            speech.SelectVoiceByHints(System.Speech.Synthesis.VoiceGender.NotSet);
                            speech.Rate = -1;
                            speech.Volume = 100;
                        }
                        speech.Speak(voice);
                    }
                    catch (System.Exception ex) {
                        Log4NetService.NotesToFile("支付成功语音模式2播报异常:" + ex.ToString());
                    }
                });
                // The return keeps the clip-based fallback below from also playing.
                return;
            }

            // Mode one: the clip sequence, led by the online-order clip that PlaySoundWithMoneyOne
            // picks for Constants.XSZF.
            PlaySoundWithMoneyOne(Constants.XSZF, mplaytotal);
        }
        /// <summary>
        /// 房间保留时间不足提醒
        /// </summary>
        /// <param name="mplaytotal">剩余分钟</param>
        public static void RoomKeepTimeWarn(decimal mplaytotal) {
            // The reminder sentence comes from GetPlayVoiceStr with an empty room name, so it
            // starts directly with the countdown text.
            if (CommBusiness.systemParam.AliPayPlayVoiceTwo == "1") {
                // Example: 5.50m becomes "5.5" and is spoken as the remaining minutes; because
                // this text is never blank, MinutesAdvance is not used on this path.
                string voice = GetPlayVoiceStr(VoiceWavFileEnum.TimeoutReminder, "", "", "", "", mplaytotal.ToString("#0.##"));
                Log4NetService.NotesToFile("房间保留时间提醒的内容：" + voice);
                System.Threading.Tasks.Task.Factory.StartNew(() => {
                    try {
                        if (speech == null) {
                            speech = new System.Speech.Synthesis.SpeechSynthesizer();
                            speech.SelectVoiceByHints(System.Speech.Synthesis.VoiceGender.NotSet);
                            speech.Rate = -1;
                            speech.Volume = 100;
                        }
                        speech.Speak(voice);
                    }
                    catch (System.Exception ex) {
                        Log4NetService.NotesToFile("支付成功语音模式2播报异常:" + ex.ToString());
                    }
                });
                return;
            }

            // Resolves to roomkeeptime.wav in the status overload, which plays it even when
            // AliPayPlayVoice is off because RoomKeepTime is not among the statuses it mutes; the
            // minute count is not spoken in this mode.
            PlayWavFile(WeiZhiFuBillStatus.RoomKeepTime);
        }

        /// <summary>
        /// 语音播报服务信息
        /// </summary>
        public static void ServiceBroadcasting()
        {
            // Same two modes as the other prompts: a fixed spoken sentence, or the hjfw.wav clip.
            if (CommBusiness.systemParam.AliPayPlayVoiceTwo == "1")
            {
                Log4NetService.NotesToFile("有新的呼叫服务，请查看");
                string voice = "有新的呼叫服务请查看";
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        if (speech == null)
                        {
                            speech = new System.Speech.Synthesis.SpeechSynthesizer();
                            speech.SelectVoiceByHints(System.Speech.Synthesis.VoiceGender.NotSet);
                            speech.Rate = -1;
                            speech.Volume = 100;
                        }
                        speech.Speak(voice);
                    }
                    catch (System.Exception ex)
                    {
                        Log4NetService.NotesToFile("支付成功语音模式2播报异常:" + ex.ToString());
                    }
                });
                return;
            }
            else
            {
                // Cache key for this clip in loadPlayerList.
                string playPaywayName = "hjfw";
                string voiceName = System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\hjfw.wav";

                //内存中先查找，查到则播放，不在重复加载
                var playerInfoTmp = loadPlayerList.FirstOrDefault(c => c.name.Equals(playPaywayName));
                // A cached player is replayed without reloading the file.
                if (playerInfoTmp != null)
                {
                    try
                    {
                        playerInfoTmp.soundPlayer.Play();
                        // This branch runs on the calling thread, so the caller is blocked for 1
                        // second on a cached play and 1.8 seconds on the first load.
                        Thread.Sleep(1000);
                    }
                    catch
                    {

                    }
                }
                else
                {
                    // A missing file plays nothing and is not cached, so the existence check
                    // repeats on every call.
                    if (System.IO.File.Exists(voiceName))
                    {
                        try
                        {
                            var tmpPlayer = new System.Media.SoundPlayer(voiceName);
                            tmpPlayer.Play();
                            // The player is added only after Play returns without an exception; a
                            // failure to load or play skips caching.
                            loadPlayerList.Add(new BYPlayerInfo { name = playPaywayName, soundPlayer = tmpPlayer });
                            Thread.Sleep(1800);
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 播放微信、支付宝金额
        /// </summary>
        /// <param name="iWeiZhiFuType">播放方式 微信 支付宝</param>
        /// <param name="mplaytotal">播放的金额</param>
        public static void PlaySoundWithMoney(string iWeiZhiFuType, decimal mplaytotal)
        {
            // Logged before the switch check, so this entry appears even when voice is turned off.
            Log4NetService.NotesToFile("开始播放语音");
            // AliPayPlayVoice other than "1" silences all money announcements here, in both modes.
            if (CommBusiness.systemParam.AliPayPlayVoice != "1")
                return;

            // Only Alipay, WeChat and UnionPay amounts are announced; any other type, including
            // Constants.XSZF, returns silently.
            if (iWeiZhiFuType == Constants.PAY_ALIPAY || iWeiZhiFuType == Constants.PAY_WECHAT || iWeiZhiFuType == Constants.PAY_UNIONPAY)
            {
                if (CommBusiness.systemParam.AliPayPlayVoiceTwo == "1")
                {
                    PlaySoundWithMoneyTwo(iWeiZhiFuType, mplaytotal);
                    return;
                }


                PlaySoundWithMoneyOne(iWeiZhiFuType, mplaytotal);
            }
        }
        /// <summary>
        /// 根据金额获取播报金额（模式1）
        /// </summary>
        /// <param name="iWeiZhiFuType"></param>
        /// <param name="mplaytotal"></param>
        private static void PlaySoundWithMoneyOne(string iWeiZhiFuType, decimal mplaytotal) {
            // The amount text from NumberConvertHelper is reshaped below so that each character
            // can be matched to a clip file.
            var numhelper = new NumberConvertHelper(mplaytotal);
            string sPlayStr = numhelper.ToString();
            string sPlayYuanJiao = "";
            string sPlayYuan = "";
            // Whether and where the yuan character appears decides which of the three shapes below
            // applies.
            int playnum = sPlayStr.IndexOf("元");
            Log4NetService.NotesToFile("播放的内容：" + sPlayStr);
            try
            {
                if (playnum >= 0)
                {
                    // Example: a text such as "十二元三角四分" splits into "十二" and "三角四分" and becomes
                    // "十二点三四元"; a text that ends in 元 keeps its shape because the remainder is
                    // blank.
                    sPlayYuan = sPlayStr.Substring(0, playnum);
                    sPlayYuanJiao = sPlayStr.Substring(playnum + 1);
                    if (!string.IsNullOrWhiteSpace(sPlayYuanJiao))
                        sPlayStr = sPlayYuan + "点" + sPlayYuanJiao.Replace("角", "").Replace("分", "") + "元";
                }
                else if (sPlayStr.IndexOf("角") >= 0)
                {
                    // No yuan part but a jiao part: e.g. "三角" becomes "零点三元".
                    sPlayStr = "零点" + sPlayStr.Replace("角", "").Replace("分", "") + "元";
                }
                else
                {
                    // Only a fen part is left: e.g. "五分" becomes "零点零五元".
                    sPlayStr = "零点零" + sPlayStr.Replace("分", "") + "元";
                }

            }
            catch (System.Exception ex)
            {
                // After an exception, sPlayStr keeps the last value assigned to it, which may be
                // the unconverted helper text.
                Log4NetService.NotesToFile("转换语音播放金额异常：" + ex.Message);
            }

            // The helper's out-of-range text is the only value that suppresses playback.
            if (sPlayStr != "金额超出范围")
            {
                string PlayVoiceName = "";
                // A background thread plays the payment-way clip and then the amount clips in
                // order, so the caller returns at once; IsBackground lets the process exit without
                // waiting for it.
                Thread t = new Thread(() =>
                {
                    var playPaywayName = "";

                    // Any type not matched below, such as Alipay, falls to the zfbpay clip.
                    if (iWeiZhiFuType == Constants.PAY_WECHAT)
                    {
                        playPaywayName = "wxpay";
                        PlayVoiceName = System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\wxpay.wav";
                    }
                    else if (iWeiZhiFuType == Constants.PAY_UNIONPAY)
                    {
                        playPaywayName = "unionpay";
                        PlayVoiceName = System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\unionpay.wav";
                    }
                    else if(iWeiZhiFuType == Constants.XSZF)
                    {
                        playPaywayName = "xszfpay";
                        PlayVoiceName = System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\xszfpay.wav";
                    }
                    else
                    {
                        playPaywayName = "zfbpay";
                        PlayVoiceName = System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\zfbpay.wav";
                    }
                    //内存中先查找，查到则播放，不在重复加载
                    var playerInfoTmp = loadPlayerList.FirstOrDefault(c => c.name.Equals(playPaywayName));
                    if (playerInfoTmp != null)
                    {
                        try
                        {
                            playerInfoTmp.soundPlayer.Play();
                            // SoundPlayer.Play returns immediately, so these sleeps are what
                            // separate the clips: 1.8 seconds after the online-order clip, 1
                            // second after any other cached payment-way clip.
                            if(playerInfoTmp.name == "xszfpay") {
                                Thread.Sleep(1800);
                            }
                            else {
                                Thread.Sleep(1000);
                            }
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        if (System.IO.File.Exists(PlayVoiceName))
                        {
                            try
                            {
                                var tmpPlayer = new System.Media.SoundPlayer(PlayVoiceName);
                                tmpPlayer.Play();
                                loadPlayerList.Add(new BYPlayerInfo { name = playPaywayName, soundPlayer = tmpPlayer });
                                // On first load, the payment-way clip always gets 1.8 seconds,
                                // whatever its type.
                                Thread.Sleep(1800);
                            }
                            catch
                            {

                            }
                        }
                    }
                    // Example: a configured 300 becomes 400, 1500 becomes 1000, and 700 is used as
                    // it is.
                    int playIntevel = CommBusiness.systemParam.PlayVoiceIntevel;//播放语音间隔时间
                    if (playIntevel < 400)
                    {
                        playIntevel = 400;//防止播放间隔过快播放不完整
                    }
                    if (playIntevel > 1000)
                    {
                        playIntevel = 1000;
                    }
                    // Plays one clip per character, using the character as both cache key and file
                    // name, e.g. Sound\点.wav; a character with no file is skipped but still takes
                    // one interval.
                    for (int i = 0; i < sPlayStr.Length; i++)
                    {
                        string playMoney = sPlayStr.Substring(i, 1);

                        //内存中先查找，查到则播放，不在重复加载
                        var playerInfo = loadPlayerList.FirstOrDefault(c => c.name.Equals(playMoney));
                        if (playerInfo != null)
                        {
                            try
                            {
                                playerInfo.soundPlayer.Play();
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            // PlayVoiceName is reused here after it held the payment-way path.
                            PlayVoiceName = System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\" + playMoney + ".wav";

                            if (System.IO.File.Exists(PlayVoiceName))
                            {
                                try
                                {
                                    var tmpPlayer = new System.Media.SoundPlayer(PlayVoiceName);
                                    tmpPlayer.Play();
                                    loadPlayerList.Add(new BYPlayerInfo { name = playMoney, soundPlayer = tmpPlayer });
                                }
                                catch
                                {
                                }
                            }
                        }

                        // The spacing between clip starts comes only from this sleep, because Play
                        // does not wait for a clip to finish.
                        Thread.Sleep(playIntevel);
                    }

                });
                t.IsBackground = true;
                t.Start();
            }
        }
        /// <summary>
        /// 根据提示枚举，播放对应的wav文件
        /// </summary>
        /// <param name="PlayWavFlag"></param>
        public static void PlayWavFile(WeiZhiFuBillStatus PlayWavFlag)
        {
            // With AliPayPlayVoice not "1", only payment, refund and member-payment results are
            // muted; order, rider, reminder and room-time clips still play.
            if(CommBusiness.systemParam.AliPayPlayVoice != "1")
                switch (PlayWavFlag)
                {
                    case WeiZhiFuBillStatus.PayOK:
                    case WeiZhiFuBillStatus.PayFail:
                    case WeiZhiFuBillStatus.RefundOK:
                    case WeiZhiFuBillStatus.RefundFail:
                    case WeiZhiFuBillStatus.VipPayOK:
                        return;
                }
            try
            {
                string fileName = "";
                // The switch compares int values, so alias members of WeiZhiFuBillStatus that
                // share a value select the same file.
                switch ((int)PlayWavFlag)
                {
                    case (int)WeiZhiFuBillStatus.PayOK:
                        fileName = "pay_success.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.PayFail:
                        fileName = "pay_faild.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.RefundOK:
                        fileName = "refund_success.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.RefundFail:
                        fileName = "refund_faild.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.NewOrder:
                        fileName = "neworder.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.RiderRecv:
                        fileName = "rider_recv.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.RiderCancel:
                        fileName = "rider_cancel.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.CancelOrder:
                        fileName = "cancel_order.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.ReminderOrder:
                        fileName = "reminder_order.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.VipPayOK:
                        fileName = "vippay_success.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.RoomKeepTime:
                        fileName = "roomkeeptime.wav";
                        break;
                }

                string PlayVoiceName = "";
                // An unmatched status leaves fileName empty, so the path names the Sound folder
                // itself; File.Exists returns false for a folder, and nothing plays.
                PlayVoiceName = System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\" + fileName;

                if (System.IO.File.Exists(PlayVoiceName))
                {
                    // Each call builds a new, uncached SoundPlayer on a background thread, so the
                    // caller does not wait.
                    Thread t = new Thread(() =>
                    {
                        try
                        {
                            System.Media.SoundPlayer Player = new System.Media.SoundPlayer(PlayVoiceName);
                            Player.Play();
                            
                        }
                        catch 
                        {
                        }
                    });
                    t.IsBackground = true;
                    t.Start();
                }
            }
            catch (System.Exception ex)
            {
                Log4NetService.NotesToFile("PlayWavFile异常：" + ex.Message);
            }
        }
        /// <summary>
        /// 播放微信、支付宝金额（模式2）
        /// </summary>
        /// <param name="iWeiZhiFuType"></param>
        /// <param name="mplaytotal"></param>
        public static void PlaySoundWithMoneyTwo(string iWeiZhiFuType, decimal mplaytotal)
        {
            string playPayWayName = "";
            // Any other type leaves the prefix empty, e.g. an unrecognised code with 20m speaks
            // just "收款20元".
            if (iWeiZhiFuType == Constants.PAY_WECHAT) {
                playPayWayName = "微信";
            } else if (iWeiZhiFuType == Constants.PAY_ALIPAY) {
                playPayWayName = "支付宝";
            } else if (iWeiZhiFuType == Constants.PAY_UNIONPAY) {
                playPayWayName = "云闪付";
            }

            // Example: PAY_WECHAT with 12.50m gives "微信收款12.5元".
            string voice =playPayWayName+ "收款" + mplaytotal.ToString("#0.##") + "元";
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    if (speech == null)
                    {
                        speech = new System.Speech.Synthesis.SpeechSynthesizer();
                        speech.SelectVoiceByHints(System.Speech.Synthesis.VoiceGender.NotSet);
                        speech.Rate = -1;
                        speech.Volume = 100;
                    }
                    speech.Speak(voice);
                }
                catch (System.Exception ex)
                {
                    Log4NetService.NotesToFile("支付成功语音模式2播报异常:" + ex.ToString());
                }
            });
        }

        /// <summary>
        /// 自助程序播放语音方法
        /// </summary>
        /// <param name="voiceType"></param>
        public static void SelfSpeak(EnumSelfPlayVoiceType voiceType) {
            // The enum's zero value means there is no prompt to play.
            if(voiceType == default(EnumSelfPlayVoiceType)) {
                return;
            }

            // Mode one falls back to the WAV clips; unlike the money methods, AliPayPlayVoice is
            // not checked here.
            if (CommBusiness.systemParam.AliPayPlayVoiceTwo != "1") {
                SelfPlayWAVFile(voiceType);
                return;
            }

            System.Threading.Tasks.Task.Factory.StartNew(() => {
                try {
                    // The configured volume applies only if this call creates the shared
                    // synthesizer; if another method created it first, that method's volume of 100
                    // stays.
                    int volume = 100;
                    if(speech == null) {
                        if(CommBusiness.systemParam != null && !string.IsNullOrWhiteSpace(CommBusiness.systemParam.SelfPlayVoiceVolume)) {
                            // Examples: "80" gives 80; "abc" fails to parse and leaves 0, which
                            // resets to 100; "150" also resets to 100.
                            int.TryParse(CommBusiness.systemParam.SelfPlayVoiceVolume,out volume);

                            if(volume <= 0 || volume > 100) {
                                volume = 100;
                            }
                        }
                        speech = new System.Speech.Synthesis.SpeechSynthesizer();
                        speech.SelectVoiceByHints(System.Speech.Synthesis.VoiceGender.NotSet);
                        speech.Rate = -1;
                        speech.Volume = volume;
                    }

                    // The spoken text is read from system settings on each call; voice types other
                    // than these two speak nothing.
                    switch (voiceType) {
                        case EnumSelfPlayVoiceType.ScannBarcode:
                            speech.Speak(CommBusiness.systemParam.SelfShoppingPlayVoiceText);
                            break;
                        case EnumSelfPlayVoiceType.SelectPayay:
                            speech.Speak(CommBusiness.systemParam.SelfPaywayPlayVoiceText);
                            break;
                    }
                }
                catch (System.Exception ex) {
                    Log4NetService.NotesToFile("语音提醒Speak异常:" + ex.ToString());
                }
            });
        }
        /// <summary>
        /// 语音提醒试听
        /// </summary>
        /// <param name="text"></param>
        public static void SpeakTest(string text,int _volume = 100,string AliPayPlayVoiceTwo = "0") {
            // The mode comes from the argument rather than the system settings, so a choice can be
            // tried before it is saved; in WAV mode the text is ignored and the scan-barcode clip
            // plays instead.
            if(AliPayPlayVoiceTwo != "1") {
                SelfPlayWAVFile(EnumSelfPlayVoiceType.ScannBarcode);
                return;
            }
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                try {
                    // A separate synthesizer is used here, so the trial volume never changes the
                    // shared one.
                    var tmpSpeech = new System.Speech.Synthesis.SpeechSynthesizer();
                    tmpSpeech.SelectVoiceByHints(System.Speech.Synthesis.VoiceGender.NotSet);
                    tmpSpeech.Rate = -1;
                    tmpSpeech.Volume = _volume;
                    tmpSpeech.Speak(text);
                }
                catch (System.Exception ex) {
                    Log4NetService.NotesToFile("试听语音提醒Speak异常:" + ex.ToString());
                }
            });
        }
        /// <summary>
        /// 自助程序提示音方式1
        /// </summary>
        /// <param name="voiceType"></param>
        public static void SelfPlayWAVFile(EnumSelfPlayVoiceType voiceType) {
            // Runs on a task, so the caller never waits; the cache keys used are the enum member
            // names.
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                string voiceName = "";
                string fileName = "";
                switch (voiceType) {
                    case EnumSelfPlayVoiceType.ScannBarcode:
                        voiceName = "ScannBarcode";
                        fileName = "scanbarcode.wav";
                        break;
                    case EnumSelfPlayVoiceType.SelectPayay:
                        voiceName = "SelectPayay";
                        fileName = "selectpayway.wav";
                        break;
                    default:
                        //没枚举匹配或是不会提示的，直接返回
                        return;
                }

                var playerInfoTmp = loadPlayerList.FirstOrDefault(c => c.name.Equals(voiceName));
                if (playerInfoTmp != null) {
                    try {
                        playerInfoTmp.soundPlayer.Play();
                    }
                    catch {

                    }
                }
                else {
                    string playFileName = System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\" + fileName;
                    if (System.IO.File.Exists(playFileName)) {
                        try {
                            var tmpPlayer = new System.Media.SoundPlayer(playFileName);
                            tmpPlayer.Play();
                            // The player is cached only after a successful first play; later calls
                            // reuse the same instance.
                            loadPlayerList.Add(new BYPlayerInfo { name = voiceName, soundPlayer = tmpPlayer });
                        }
                        catch {

                        }
                    }
                }

            });
        }
        /// <summary>
        /// 自助程序支付方式提示语音
        /// </summary>
        /// <param name="PlayWavFlag"></param>
        public static void SelfPlayPayWavFile(WeiZhiFuBillStatus PlayWavFlag)
        {
            try
            {
                // AliPayPlayVoice off mutes every status here, unlike the status overload of
                // PlayWavFile, which still plays order and rider clips.
                if (CommBusiness.systemParam.AliPayPlayVoice != "1")
                {
                    Log4NetService.NotesToFile("自助程序语音设置为：不播放");
                    return;
                }

                Log4NetService.NotesToFile("自助程序语音开始播放");

                string fileName = "";
                // VipPayOK and RoomKeepTime have no case here, so they leave fileName empty, the
                // folder path fails the existence check, and nothing plays.
                switch ((int)PlayWavFlag)
                {
                    case (int)WeiZhiFuBillStatus.PayOK:
                        fileName = "pay_success.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.PayFail:
                        fileName = "pay_faild.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.RefundOK:
                        fileName = "refund_success.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.RefundFail:
                        fileName = "refund_faild.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.NewOrder:
                        fileName = "neworder.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.RiderRecv:
                        fileName = "rider_recv.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.RiderCancel:
                        fileName = "rider_cancel.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.CancelOrder:
                        fileName = "cancel_order.wav";
                        break;
                    case (int)WeiZhiFuBillStatus.ReminderOrder:
                        fileName = "reminder_order.wav";
                        break;
                }

                string PlayVoiceName = "";
                PlayVoiceName = System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\" + fileName;

                if (System.IO.File.Exists(PlayVoiceName))
                {
                    // Playback happens on a background thread, so the caller returns at once.
                    Thread t = new Thread(() =>
                    {
                        System.Media.SoundPlayer Player = new System.Media.SoundPlayer(PlayVoiceName);
                        Player.Play();
                    });
                    t.IsBackground = true;
                    t.Start();
                }
            }
            catch (System.Exception ex)
            {
                Log4NetService.NotesToFile("PlayWavFile异常：" + ex.Message);
            }
        }
        /// <summary>
        /// 播放自定义的文件
        /// </summary>
        /// <param name="fileEnum"></param>
        /// <param name="playCount"></param>
        /// <param name="playInterval">单位为毫秒,默认100毫秒</param>
        public static void PlayWavFile(VoiceWavFileEnum fileEnum, int playCount, int playInterval = 100)
        {
            // Reads the DescriptionAttribute of the enum field named by ToString(); members
            // without one, such as TimeoutReminder, give null and only log.
            var strDes = fileEnum.GetType().GetField(fileEnum.ToString()).GetCustomAttribute<System.ComponentModel.DescriptionAttribute>()?.Description;
            if (!string.IsNullOrWhiteSpace(strDes))
            {
                // Description holds a bare file name, which is resolved inside the Sound folder.
                var path = System.AppDomain.CurrentDomain.BaseDirectory + "Sound\\" + strDes;
                Log4NetService.NotesToFile("开始播放音频" + strDes);
                // Arguments are passed by position, interval before count, to match the parameter
                // order of the private overload.
                PlayWavFile(path, playInterval,playCount);
            }
            else
            {
                Log4NetService.NotesToFile("文件不存在");
            }
        }
        
        /// <summary>
        /// Plays one file playCount times on a background thread, waiting playInterval milliseconds
        /// after each play; a playCount of 0 or less plays nothing.
        /// </summary>
        private static void PlayWavFile(string path, int playInterval = 100, int playCount = 1)
        {
            try
            {
                // The path must be non-blank, must exist and must end in .wav, case-insensitively;
                // otherwise the exception thrown below is caught at once and logged, so the caller
                // does not see it.
                if (!string.IsNullOrWhiteSpace(path) && System.IO.File.Exists(path) && path.ToLower().EndsWith(".wav"))
                {
                    // One player is created before the thread starts and reused for every repeat.
                    System.Media.SoundPlayer player = new System.Media.SoundPlayer(path);
                    Thread t = new Thread(() =>
                    {
                        for (int i = 0; i < playCount; i++)
                        {
                            // PlaySync blocks the worker thread until the clip ends, so repeats
                            // never overlap.
                            player.PlaySync();
                            Thread.Sleep(playInterval);
                        }
                    });
                    t.IsBackground = true;
                    t.Start();
                }
                else
                {
                    throw new System.IO.FileNotFoundException("未找到" + path);
                }
            }
            catch (System.Exception ex)
            {
                Log4NetService.NotesToFile("PlayWavFile异常：" + ex.Message);
            }
        }

        /// <summary>
        ///播放提醒的信息
        /// </summary>
        /// <param name="playCount">播放次数</param>
        public static void PlayReminderVoice(VoiceWavFileEnum voiceWavFileEnum, string roomname, string handcardno, string tname, string productname, int playCount = 1, string min = "") {
           

            // The text is empty when no case matches, or for product orders when both the room
            // name and the hand card number are blank.
            string voice = GetPlayVoiceStr(voiceWavFileEnum, roomname,handcardno, tname, productname,min);
            Log4NetService.NotesToFile("播放提示的内容：" + voice);
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                try {
                    if (speech == null) {
                        speech = new System.Speech.Synthesis.SpeechSynthesizer();
                        speech.SelectVoiceByHints(System.Speech.Synthesis.VoiceGender.NotSet);
                        speech.Rate = -1;
                        speech.Volume = 100;
                    }
                    // Speak is synchronous, so repeats follow one another; the loop then polls
                    // every 200 ms until the synthesizer reports Ready before the next repeat.
                    for (int i = 0; i < playCount; i++) {
                        speech.Speak(voice);

                        while (speech.State != System.Speech.Synthesis.SynthesizerState.Ready) {
                            System.Threading.Thread.Sleep(200);
                        }
                    }

                }
                catch (System.Exception ex) {
                    Log4NetService.NotesToFile("支付成功语音模式2播报异常:" + ex.ToString());
                }
            });
            
        }

        /// <summary>
        /// Builds the sentence for a reminder from only the arguments its case uses; the others are
        /// ignored, and an unmatched type returns an empty string.
        /// </summary>
        private static string GetPlayVoiceStr(VoiceWavFileEnum voiceWavFileEnum, string roomname,string handcardno, string tname, string productname,string min = "") {
            string voice = string.Empty;
            
            switch (voiceWavFileEnum) {
                case VoiceWavFileEnum.NewSubscribeItems:
                    voice =roomname+ "有新的预约信息请查看";
                    break;
                case VoiceWavFileEnum.NewOrdersForGoods: 
                    // The room name takes precedence over the hand card number; if both are blank,
                    // the result stays empty.
                    if (!string.IsNullOrWhiteSpace(roomname)) {
                        voice = roomname + "已下单商品" + productname;
                    }
                    else if (!string.IsNullOrWhiteSpace(handcardno)){
                        voice = handcardno + "已下单商品" + productname;
                    }
                    break;
                case VoiceWavFileEnum.NewClockUpItems:
                    voice = tname + "已上钟";
                    break;
                case VoiceWavFileEnum.NewBowerBellItems:
                    voice = tname + "已下钟";
                    break;
                case VoiceWavFileEnum.TimeoutReminder:
                    // A blank min falls back to the configured MinutesAdvance, e.g. when
                    // PlayReminderVoice is called with min left at its default.
                    if (string.IsNullOrWhiteSpace(min)) {
                        voice = roomname + "即将结束倒计时，剩余时间" + CommBusiness.systemParam.MinutesAdvance+"分钟" ;
                    }
                    else {
                        voice = roomname + "即将结束倒计时，剩余时间" + min +"分钟";
                    }
                    
                    break;
            }

            return voice;
        }


        /// <summary>
        /// Shared by every text-to-speech path except SpeakTest; it is created on first use, and
        /// its settings are fixed at that point.
        /// </summary>
        static System.Speech.Synthesis.SpeechSynthesizer speech = null;

        /// <summary>
        /// Cache of loaded clip players keyed by name: payment-way names, single amount characters,
        /// hjfw and the self-service enum names, each added after its first successful play.
        /// </summary>
        private static List<BYPlayerInfo> loadPlayerList = new List<BYPlayerInfo>();
        /// <summary>
        /// Pairs a cache key with its loaded player; lookups compare name with Equals.
        /// </summary>
        class BYPlayerInfo {
            public string name { get; set; }
            public System.Media.SoundPlayer soundPlayer { get; set; }
        }

        /// <summary>
        /// Values are explicit and not contiguous; alias members reuse existing values, so switches
        /// on the int value treat them as their base members.
        /// </summary>
        public enum WeiZhiFuBillStatus
        {
            PayOK = 2, 
            PayFail = 8,
            RefundOK = 11,
            RefundFail = 12,
            NewOrder = 13,
            RiderRecv = 15,
            RiderCancel = 16,
            CancelOrder = 17,
            ReminderOrder = 18,
            VipPayOK = 19,
            RoomKeepTime = 20,
            // 其它叫法
            微信微信收款到账 = PayOK,
            支付失败 = PayFail,
            倒计时语音 = RoomKeepTime,
            计时提示 = RoomKeepTime
        }

        /// <summary>
        /// TimeoutReminder and its alias carry no Description, so PlayWavFile only logs for them,
        /// while GetPlayVoiceStr still builds their sentence.
        /// </summary>
        public enum VoiceWavFileEnum {
            [System.ComponentModel.Description("newsubscribeitems.wav")]
            NewSubscribeItems, //新预约项目
            [System.ComponentModel.Description("newordersforgoods.wav")]
            NewOrdersForGoods,//新下单物品
            [System.ComponentModel.Description("newclockupitems.wav")]
            NewClockUpItems,//新上钟
            [System.ComponentModel.Description("newbowerbellitems.wav")]
            NewBowerBellItems,//新下钟
            TimeoutReminder,//超时提醒
            // 其它叫法：同值的成员共用播报内容；ToString 可能取到同值的任一名字，所以文件名也要标上
            [System.ComponentModel.Description("newordersforgoods.wav")]
            ProductNew = NewOrdersForGoods,
            [System.ComponentModel.Description("newordersforgoods.wav")]
            BillOfProducts = NewOrdersForGoods,
            [System.ComponentModel.Description("newordersforgoods.wav")]
            日结订水 = NewOrdersForGoods,
            [System.ComponentModel.Description("newclockupitems.wav")]
            AddClock = NewClockUpItems,
            [System.ComponentModel.Description("newclockupitems.wav")]
            项目入钟提醒 = NewClockUpItems,
            [System.ComponentModel.Description("newbowerbellitems.wav")]
            XiaTongZhi = NewBowerBellItems,
            [System.ComponentModel.Description("newbowerbellitems.wav")]
            回钟提示 = NewBowerBellItems,
            [System.ComponentModel.Description("newsubscribeitems.wav")]
            房间提示 = NewSubscribeItems,
            超时语音 = TimeoutReminder,
        }

    }
}
