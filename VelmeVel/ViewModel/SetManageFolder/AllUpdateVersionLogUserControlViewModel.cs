/*
 * Builds two text logs of update notes from the server's version list. The constructor turns the
 * running assembly's version into a number. Only when the system parameter reports online does it
 * call CheckVersion, which asks the web API for all versions and flattens the notes of each formal
 * and test version into FormalVerLog and TestVerLog. The view sees these through change
 * notifications.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.Update;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace VelmeVel.ViewModel.SetManageFolder
{
    public class AllUpdateVersionLogUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// Version digits joined into one integer and passed as the first argument of the version
        /// query.
        /// </summary>
        int intCurrentVer =0;
        public AllUpdateVersionLogUserControlViewModel()
        {
            // Reads the version of the assembly this code is running from.
            CurrentVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            intCurrentVer = int.Parse(CurrentVer.Replace(".", ""));
            // Offline, CheckVersion is skipped and both logs keep their empty starting strings.
            if (CommBusiness.systemParam.IsOnline)
            {
               CheckVersion();
            }

        }
        private string m_TestVerLog = "";
        public string TestVerLog
        {
            get { return m_TestVerLog; }
            set
            {
                m_TestVerLog = value;
                this.RaisePropertyChanged(() => TestVerLog);
            }
        }
        private string m_FormalVerLog = "";
        public string FormalVerLog
        {
            get { return m_FormalVerLog; }
            set
            {
                m_FormalVerLog = value;
                this.RaisePropertyChanged(() => FormalVerLog);
            }
        }
        /// <summary>
        /// Dotted version text, set once in the constructor.
        /// </summary>
        private string CurrentVer = "";

        private List<sys_version_Model> testVersionList = new List<sys_version_Model>();
        private List<sys_version_Model> formalVersionList = new List<sys_version_Model>();
        private void CheckVersion()
        {
            //获取当前版本  
            BusinessResult TestinfoResult = ComBusinessLayer.WebApiBusiness.ClientSynBusiness.getAllVersion(intCurrentVer.ToString(), "10000");
            //最新的正式版和体验版
            formalVersionList.Clear();
            testVersionList.Clear();
            // On a null or failed result both lists stay empty after the Clear calls, so the
            // formal log ends up empty and the test log shows the fixed notice. On success the
            // lists are replaced by the first two array items rather than filled.
            if (TestinfoResult != null && TestinfoResult.Success)
            {
               object[] objs= TestinfoResult.ArrayData;
               formalVersionList = (List<sys_version_Model>)objs[0];
               testVersionList = (List<sys_version_Model>)objs[1];
            }
            //当前更新信息
            FormalVerLog = "";
            foreach (sys_version_Model formalItem in formalVersionList)
            {
                // When IsMiniVerion is the string "1" the allupdateinfo text is used, otherwise
                // jdupdateinfo, and blank text adds nothing.
                string strinfo = CommBusiness.IsMiniVerion == "1" ? formalItem.allupdateinfo : formalItem.jdupdateinfo;
                if (!string.IsNullOrWhiteSpace(strinfo))
                {
                    string[] vupdateinfos = strinfo.Split(';');
                    foreach (string strinfoItem in vupdateinfos)
                    {
                        // Each ';'-separated piece is followed by a blank line: "a;b" gives
                        // "a\r\n\r\nb\r\n\r\n". Every concatenation goes through the setter, so
                        // each piece raises its own change notification.
                        FormalVerLog = FormalVerLog + strinfoItem + "\r\n\r\n";
                    }
                }
            }
            //最新体验版更新信息    
            TestVerLog = "";
            // A null or empty test list shows a fixed notice instead of notes.
            if (testVersionList != null && testVersionList.Count > 0)
            {
                foreach (sys_version_Model testItem in testVersionList)
                {
                    string strinfo = CommBusiness.IsMiniVerion == "1" ? testItem.allupdateinfo : testItem.jdupdateinfo;
                    if (!string.IsNullOrWhiteSpace(strinfo))
                    {
                        string[] vupdateinfos = strinfo.Split(';');
                        foreach (string strinfoItem in vupdateinfos)
                        {
                            // Test notes are separated by a single line break, unlike the formal
                            // ones.
                            TestVerLog = TestVerLog + strinfoItem + "\r\n" ;
                        }
                    }
                }
            }
            else
            {
                TestVerLog = "最新体验版本未发布";
            }
           
        }

    }
}
