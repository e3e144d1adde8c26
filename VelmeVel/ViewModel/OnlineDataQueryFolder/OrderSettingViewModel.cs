/*
 * Lets the user switch online-order voice announcements and automatic printing on or off. The
 * constructor reads both flags from stored parameters. OK writes them back as MemoryParam entries
 * tagged with the current SID and SPID. It then copies them into CommBusiness so the running
 * application picks them up without a reload, reports success and closes.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using Models.DBModels;
using System.Collections.Generic;
using System.Windows.Input;

namespace VelmeVel.ViewModel.OnlineDataQueryFolder
{
    public class OrderSettingViewModel : BaseViewModel
    {
        #region ICommand

        public ICommand OKCommand => new GalaSoft.MvvmLight.Command.RelayCommand(ActionOKCommand);

        #endregion ICommand

        /// <summary>
        /// The "0" initial values are replaced in the constructor, so they only matter until it
        /// runs.
        /// </summary>
        private string m_AutomaticPrintingflag = "0";

        public string AutomaticPrintingflag
        {
            get { return m_AutomaticPrintingflag; }
            set
            {
                m_AutomaticPrintingflag = value;
                RaisePropertyChanged(() => AutomaticPrintingflag);
            }
        }

        private string m_VoiceBroadcastingflag = "0";

        public string VoiceBroadcastingflag
        {
            get { return m_VoiceBroadcastingflag; }
            set
            {
                m_VoiceBroadcastingflag = value;
                RaisePropertyChanged(() => VoiceBroadcastingflag);
            }
        }

        private IParamBusiness paramBusiness = new ParamBusiness();

        public OrderSettingViewModel()
        {
            var bp = paramBusiness.GetParameter("AutomaticPrintingflag");
            // A blank stored value counts as on: null, "" or whitespace becomes "1", while a
            // stored "0" stays "0".
            AutomaticPrintingflag = string.IsNullOrWhiteSpace(bp) ? "1" : bp;

            var vb = paramBusiness.GetParameter("VoiceBroadcastingflag");
            VoiceBroadcastingflag = string.IsNullOrWhiteSpace(vb) ? "1" : vb;
        }

        private void ActionOKCommand()
        {
            // Each entry is keyed by its code together with CommBusiness.SID and SPID, so the
            // saved values belong to those ids.
            var list = new List<t_bi_parameter>()
            {
                new t_bi_parameter()
                {
                    code="VoiceBroadcastingflag",
                    sid=CommBusiness.SID,
                    spid=CommBusiness.SPID,
                    type="MemoryParam",
                    value=VoiceBroadcastingflag
                },
                new t_bi_parameter()
                {
                    code="AutomaticPrintingflag",
                    sid=CommBusiness.SID,
                    spid=CommBusiness.SPID,
                    type="MemoryParam",
                    value=AutomaticPrintingflag
                }
            };
            // The stored parameters are written first, and then the in-memory copies in
            // CommBusiness are set to the same strings.
            paramBusiness.UpdateParameter(list);
            CommBusiness.VoiceBroadcastingflag = VoiceBroadcastingflag;//语音播报 0关闭 1开启
            CommBusiness.AutomaticPrintingflag = AutomaticPrintingflag;//自动打印 0关闭 1开启
            CMessageBox.Show("保存成功");
            _OkcloseAction();
        }
    }
}
