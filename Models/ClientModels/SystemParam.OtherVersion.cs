/*
 * Holds client-side runtime settings along with the current user and store records, as one object
 * that views can bind to. Each setting is a private field with a default initializer near the end
 * of the class and a property that reads and writes it. Most setters assign the field and then
 * raise a change notification through the NotificationObject base, passing the property name as a
 * literal string. A few setters and the two auto-properties notify nobody. Most settings are
 * strings holding digits, so parsing and range checks fall to whoever reads them.
 */
namespace Models.ClientModels
{
    using Models.DBModels;
    
    public class SystemParam : Models.ClientModels.NotificationObject
    {
        /// <summary>
        /// SysUserModel and StoreInfo are plain auto-properties, so assigning either raises no
        /// change event, and both start null.
        /// </summary>
        public Models.DBModels.sys_user SysUserModel
        { get; set; }
        
        public Models.DBModels.sys_store StoreInfo
        { get; set; }
        
        /// <summary>
        /// Unlike most settings here, IsOnline raises no change notification, so bindings see a new
        /// value only when they read it again; it starts true from its field initializer.
        /// </summary>
        public virtual bool IsOnline
        {
            get
            {
                return this.m_IsOnline;
            }
            set
            {
                this.m_IsOnline = value;
            }
        }
        
        /// <summary>
        /// Stores any string, including null or non-numeric text, without checks. The notification
        /// fires after the assignment, so a handler that reads AmountHandleType sees the new value.
        /// It also fires when the same value is assigned again, because there is no equality test.
        /// </summary>
        public string AmountHandleType
        {
            get
            {
                return this.m_AmountHandleType;
            }
            set
            {
                this.m_AmountHandleType = value;
                // The literal must equal the property name; if the property is renamed and this
                // string is not, bound views stop refreshing.
                this.RaisePropertyChanged("AmountHandleType");
            }
        }
        
        public virtual string AmountHandle
        {
            get
            {
                return this.m_AmountHandle;
            }
            set
            {
                this.m_AmountHandle = value;
                this.RaisePropertyChanged("AmountHandle");
            }
        }
        
        public virtual string OnlinePayNotRemoveZero
        {
            get
            {
                return this.m_OnlinePayNotRemoveZero;
            }
            set
            {
                this.m_OnlinePayNotRemoveZero = value;
                this.RaisePropertyChanged("OnlinePayNotRemoveZero");
            }
        }
        
        public virtual string SystemAutoScanPayCode
        {
            get
            {
                return this.m_SystemAutoScanPayCode;
            }
            set
            {
                this.m_SystemAutoScanPayCode = value;
                this.RaisePropertyChanged("SystemAutoScanPayCode");
            }
        }
        
        public virtual string HttpUseSecurityProtocol
        {
            get
            {
                return this.m_HttpUseSecurityProtocol;
            }
            set
            {
                this.m_HttpUseSecurityProtocol = value;
                this.RaisePropertyChanged("HttpUseSecurityProtocol");
            }
        }
        
        public virtual string AliPayPlayVoice
        {
            get
            {
                return this.m_AliPayPlayVoice;
            }
            set
            {
                this.m_AliPayPlayVoice = value;
                this.RaisePropertyChanged("AliPayPlayVoice");
            }
        }
        
        public virtual string AliPayPlayVoiceTwo
        {
            get
            {
                return this.m_AliPayPlayVoiceTwo;
            }
            set
            {
                this.m_AliPayPlayVoiceTwo = value;
                this.RaisePropertyChanged("AliPayPlayVoiceTwo");
            }
        }
        
        /// <summary>
        /// Like WechatPayTimeOut and uploadWXGoodsFlag, this setter only stores the value, so
        /// listeners that rely on change events do not learn of updates.
        /// </summary>
        public virtual string WechatPayTimeOutAutoQuery
        {
            get
            {
                return this.m_WechatPayTimeOutAutoQuery;
            }
            set
            {
                this.m_WechatPayTimeOutAutoQuery = value;
            }
        }
        
        public virtual string LeShuaServerType
        {
            get
            {
                return this.m_LeShuaServerType;
            }
            set
            {
                this.m_LeShuaServerType = value;
                this.RaisePropertyChanged("LeShuaServerType");
            }
        }
        
        /// <summary>
        /// Holds a number as text, default "10"; a caller has to parse it and handle failure
        /// itself, since the setter accepts anything.
        /// </summary>
        public virtual string WechatPayTimeOut
        {
            get
            {
                return this.m_WechatPayTimeOut;
            }
            set
            {
                this.m_WechatPayTimeOut = value;
            }
        }
        
        public string uploadWXGoodsFlag
        {
            get
            {
                return this.m_uploadWXGoodsFlag;
            }
            set
            {
                this.m_uploadWXGoodsFlag = value;
            }
        }
        
        public virtual string AutoLockScreen
        {
            get
            {
                return this.m_AutoLockScreen;
            }
            set
            {
                this.m_AutoLockScreen = value;
                this.RaisePropertyChanged("AutoLockScreen");
            }
        }
        
        public virtual string LightBaud
        {
            get
            {
                return this.m_LightBaud;
            }
            set
            {
                this.m_LightBaud = value;
                this.RaisePropertyChanged("LightBaud");
            }
        }
        
        /// <summary>
        /// Defaults to "180" and is stored independently of AutoLockScreen, so nothing here keeps
        /// the two consistent or checks that the text is a number.
        /// </summary>
        public virtual string AutoLockScreenSecond
        {
            get
            {
                return this.m_AutoLockScreenSecond;
            }
            set
            {
                this.m_AutoLockScreenSecond = value;
                this.RaisePropertyChanged("AutoLockScreenSecond");
            }
        }
        
        public virtual string vipEqualPhone
        {
            get
            {
                return this.m_vipEqualPhone;
            }
            set
            {
                this.m_vipEqualPhone = value;
                this.RaisePropertyChanged("vipEqualPhone");
            }
        }
        
        /// <summary>
        /// One of only two non-string settings: an int defaulting to 400, so it cannot hold
        /// non-numeric text, though zero or negative values are still accepted.
        /// </summary>
        public virtual int PlayVoiceIntevel
        {
            get
            {
                return this.m_PlayVoiceIntevel;
            }
            set
            {
                this.m_PlayVoiceIntevel = value;
                this.RaisePropertyChanged("PlayVoiceIntevel");
            }
        }
        
        public virtual string SelfPlayVoiceVolume
        {
            get
            {
                return this.m_SelfPlayVoiceVolume;
            }
            set
            {
                this.m_SelfPlayVoiceVolume = value;
                this.RaisePropertyChanged("SelfPlayVoiceVolume");
            }
        }
        
        /// <summary>
        /// Defaults to fixed Chinese prompt text from its field; any replacement, including an
        /// empty string, is stored and notified unchanged.
        /// </summary>
        public virtual string SelfPaywayPlayVoiceText
        {
            get
            {
                return this.m_SelfPaywayPlayVoiceText;
            }
            set
            {
                this.m_SelfPaywayPlayVoiceText = value;
                this.RaisePropertyChanged("SelfPaywayPlayVoiceText");
            }
        }
        
        public virtual string SelfShoppingPlayVoiceText
        {
            get
            {
                return this.m_SelfShoppingPlayVoiceText;
            }
            set
            {
                this.m_SelfShoppingPlayVoiceText = value;
                this.RaisePropertyChanged("SelfShoppingPlayVoiceText");
            }
        }
        
        /// <summary>
        /// A digit string defaulting to "42". Like AmountHandleType, uploadWXGoodsFlag,
        /// WechatTicketFlag and the two b-prefixed settings, it is non-virtual, so subclasses
        /// cannot override it.
        /// </summary>
        public string PrnWordWidth
        {
            get
            {
                return this.m_PrnWordWidth;
            }
            set
            {
                this.m_PrnWordWidth = value;
                this.RaisePropertyChanged("PrnWordWidth");
            }
        }
        
        public string WechatTicketFlag
        {
            get
            {
                return this.m_WechatTicketFlag;
            }
            set
            {
                this.m_WechatTicketFlag = value;
                this.RaisePropertyChanged("WechatTicketFlag");
            }
        }
        
        public string bAutoRegAndSettle
        {
            get
            {
                return this.m_bAutoRegAndSettle;
            }
            set
            {
                this.m_bAutoRegAndSettle = value;
                this.RaisePropertyChanged("bAutoRegAndSettle");
            }
        }
        
        public string bAutoReadCard
        {
            get
            {
                return this.m_bAutoReadCard;
            }
            set
            {
                this.m_bAutoReadCard = value;
                this.RaisePropertyChanged("bAutoReadCard");
            }
        }

        /// <summary>
        /// Initial values are set on the fields directly, so no change notification fires for them;
        /// listeners must read the properties once to pick up the defaults.
        /// </summary>
        private bool m_IsOnline = true;
        
        private string m_AmountHandleType = "0";
        
        private string m_AmountHandle = "0";
        
        private string m_OnlinePayNotRemoveZero = "0";
        
        /// <summary>
        /// Many settings default to "0" or "1", but not uniformly: SystemAutoScanPayCode,
        /// AliPayPlayVoice, LeShuaServerType and vipEqualPhone start at "1", while most others
        /// start at "0".
        /// </summary>
        private string m_SystemAutoScanPayCode = "1";
        
        private string m_HttpUseSecurityProtocol = "0";
        
        private string m_AliPayPlayVoice = "1";
        
        private string m_AliPayPlayVoiceTwo = "0";
        
        private string m_WechatPayTimeOutAutoQuery = "0";
        
        private string m_LeShuaServerType = "1";
        
        private string m_WechatPayTimeOut = "10";
        
        private string m_uploadWXGoodsFlag = "0";
        
        private string m_AutoLockScreen = "0";
        
        private string m_LightBaud = "0";
        
        private string m_AutoLockScreenSecond = "180";
        
        private string m_vipEqualPhone = "1";
        
        private int m_PlayVoiceIntevel = 400;
        
        private string m_SelfPlayVoiceVolume = "100";
        
        private string m_SelfPaywayPlayVoiceText = "请选择支付方式";
        
        private string m_SelfShoppingPlayVoiceText = "请扫描商品条码";
        
        private string m_PrnWordWidth = "42";
        
        private string m_WechatTicketFlag = "0";
        
        private string m_bAutoRegAndSettle = "0";
        
        /// <summary>
        /// bAutoRegAndSettle and bAutoReadCard both start at "0", and both setters notify on every
        /// assignment.
        /// </summary>
        private string m_bAutoReadCard = "0";
    }
}
