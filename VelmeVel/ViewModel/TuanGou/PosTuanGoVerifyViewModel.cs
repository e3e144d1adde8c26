/*
 * Backs a dialog that verifies a group-buy coupon before checkout, either scanned or typed in. OK
 * trims the entered code, clears the input box and queries the coupon through the payment business
 * object. The result must pass a chain of checks: it needs certificates, dytype 1, at least one
 * product group, and items in every group. Only a coupon that passes every check is stored in
 * douYinFavourableModel before the dialog closes through BaseOKClose. Each failed check shows a
 * message and returns focus to the input box while the dialog stays open. Switching the input type
 * always clears the current code.
 */
using VelmeVel.CommControls;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;

namespace VelmeVel.ViewModel.TuanGou
{
    public class PosTuanGoVerifyViewModel : BaseViewModel
    {
        IApiDouYinPayBusiness apiDouYinPayBusiness=new ApiDouYinPayBusiness();

        /// <summary>
        /// The setter clears InputCode through ChangeInputType before raising the change. Any
        /// change of mode therefore discards a half-entered code.
        /// </summary>
        public int InputType
        {
            get { return m_InputType; }
            set
            {
                m_InputType = value;
                ChangeInputType();
                RaisePropertyChanged(() => InputType);
            }
        }
        /// <summary>
        /// Starts at 2; the empty-input prompt asks for a scan only when the type is 1 and
        /// otherwise asks for a typed code.
        /// </summary>
        int m_InputType = 2;

        public string InputCode
        {
            get { return m_InputCode; }
            set
            {
                m_InputCode = value;
                RaisePropertyChanged(() => InputCode);
            }
        }
        string m_InputCode = "";

        /// <summary>
        /// Holds the coupon only after it passed every check in SearchTuanGouCoupons; it is
        /// assigned just before the OK close.
        /// </summary>
        public DouYinFavourableModel douYinFavourableModel
        {
            get;
            set;
        }

        public PosTuanGoVerifyViewModel()
        {
           
        }

        /// <summary>
        /// Each get returns a new RelayCommand; the command holds no state of its own.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return new RelayCommand(ActionCancel); }
        }

        private void ActionCancel()
        {
            BaseClose();
        }

        private void ChangeInputType()
        {
            InputCode = "";
        }

        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOk); }
        }

        private void ActionOk()
        {
            // Trimming is written back, so surrounding whitespace disappears from the box as well
            // as from the search text.
            InputCode = InputCode.Trim();
            if (string.IsNullOrWhiteSpace(InputCode))
            {
                if (InputType == 1)
                {
                    CMessageBox.Show("请扫描团购券",0,"");
                }
                else
                {
                    CMessageBox.Show("请输入团购券码",0,"");
                }
                BaseFocus();
                return;
            }

            // The code is copied before the box is cleared, because clearing InputCode would
            // otherwise lose the value to search for.
            string searchtext = InputCode;
            //清空输入框
            InputCode = "";
            SearchTuanGouCoupons(searchtext);//查询结束后会根据情况关闭窗体
        }

        /// <summary>
        /// 查询团购券
        /// </summary>
        /// <param name="code"></param>
        public void SearchTuanGouCoupons(string code)
        {
            BusinessResult business = apiDouYinPayBusiness.QueryTuanGouCoupun(code);
            if (!business.Success)
            {
                CMessageBox.Show(business.Message,0,"");
                BaseFocus();
                return;
            }

            DouYinFavourableModel dou = (DouYinFavourableModel)business.Data;
            // The raw entered text is kept on the result model as inputtext.
            dou.inputtext = code;
            // The checks run in a fixed order and each stops at the first failure, so only one
            // message is shown per attempt.
            if (dou.certificates == null || dou.certificates.Length == 0)
            {
                CMessageBox.Show("" + dou.businesstypeName + "唯一码无效，不允许使用", 0, "");
                BaseFocus();
                return;
            }
            //抖音脚本团购代金券使用
            if (dou.dytype != 1)
            {
                CMessageBox.Show("前置核销暂不支持代金券，请在结账页面核销。",0,"");
                BaseFocus();
                return;
            }
            //团购券一定要有商品
            if (dou.prolist == null || dou.prolist.Count <= 0)
            {
                CMessageBox.Show("此团购劵未设置团购商品分组prolist为空",0,"");
                BaseFocus();
                return;
            }

            //商品分组都有商品
            if (dou.prolist.Any(c => c.detail == null || !(c.detail.Count > 0)))
            {
                CMessageBox.Show("此团购劵有商品分组未设置团购商品", 0, "");
                BaseFocus();
                return;
            }

            douYinFavourableModel = dou;

            BaseOKClose();
        }

        ICommand _changeInputTypeCommand;
        public ICommand ChangeInputTypeCommand
        {
            get
            {
                if(_changeInputTypeCommand==null)
                    _changeInputTypeCommand = new RelayCommand<object>(ActionChangeInputTypeCommand);
                return _changeInputTypeCommand;
            }
        }

        /// <summary>
        /// A null parameter is ignored. Otherwise Convert.ToInt32 turns the parameter into the mode
        /// number, so the string "1" and the integer 1 both select mode 1.
        /// </summary>
        private void ActionChangeInputTypeCommand(object obj)
        {
            if(obj==null)
                return;
            int inputtype = Convert.ToInt32(obj);
            this.InputType = inputtype;
            BaseFocus();
        }
    }
}
