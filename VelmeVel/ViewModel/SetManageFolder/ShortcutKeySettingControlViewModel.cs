/*
 * Loads, reorders and saves one of two shortcut-key lists, chosen by shortcutkeyType: main-view
 * keys or payment-way keys. addDataFinal fills shortcutkeylist from the current store's rows
 * (CommBusiness.SID), falls back to the default rows stored under id 0, and drops keys hidden in
 * the mini version. It runs from the constructor and again on each selection change. Up and Down
 * swap order values with the neighbouring row and move it in the bound collection. OK and
 * Initialization write through Save, which renumbers the rows, deletes the store's rows of that
 * type and writes the list back. At construction shortcutkeyType still holds 0, so the first load
 * depends on which ShortCutKeyType member, if any, has that value.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.ServiceHelper;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.ViewModel.SetManageFolder
{
    public class ShortcutKeySettingControlViewModel : BaseViewModel
    {
        /// <summary>
        /// keyBusiness reads and writes the shortcut rows. payBusiness only supplies the
        /// payment-way list used to seed pay-way key rows.
        /// </summary>
        public IShortCutKeyBusiness keyBusiness = new ShortCutKeyBusiness();
        public IPayBusiness payBusiness = new PayBusiness();
        /// <summary>
        /// Bound to the view. addDataFinal and Initialization replace this collection as a whole,
        /// while Up and Down reorder it in place.
        /// </summary>
        private ObservableCollection<t_shortcutkeyDto> m_shortcutkeylist = new ObservableCollection<t_shortcutkeyDto>();

        public ObservableCollection<t_shortcutkeyDto> shortcutkeylist
        {
            get { return m_shortcutkeylist; }
            set
            {
                m_shortcutkeylist = value;
                RaisePropertyChanged("shortcutkeylist");
            }
        }

        /// <summary>
        /// Integer form of ShortCutKeyType that picks the branch in every command. A value other
        /// than MainView or PayWayType makes loading and moving do nothing past the checks, and
        /// Save treats such a value as MainView when deleting.
        /// </summary>
        private int m_shortcutkeyType;


        public int shortcutkeyType
        {
            get { return m_shortcutkeyType; }
            set
            {
                m_shortcutkeyType = value;
                RaisePropertyChanged("shortcutkeyType");
            }
        }

        private t_shortcutkeyDto m_selectModel;

        /// <summary>
        /// The row that Up and Down act on. It is cleared on selection change.
        /// </summary>
        public t_shortcutkeyDto selectModel
        {
            get
            {
                return m_selectModel;
            }
            set
            {
                m_selectModel = value;
                RaisePropertyChanged("selectModel");
            }
        }

        public bool CanAddData = true;


        /// <summary>
        /// Maps key names to the labels shown to the user, and the empty entry stands for no
        /// modifier. The dictionary is static, so every instance shares it.
        /// </summary>
        private static Dictionary<string, string> DicModifiersKeyList = new Dictionary<string, string>
        {
            {"", ""},
            {"LeftCtrl", "Ctrl"},
            {"LeftShift", "Shift"},
            {"System", "Alt"},
        };

        public Dictionary<string, string> ModifiersKeyList
        {
            get { return DicModifiersKeyList; }
        }

        /// <summary>
        /// Each read builds a new RelayCommand with no CanExecute, so each handler does its own
        /// checks and reports problems with message boxes.
        /// </summary>
        public ICommand OKCommand
        {
            get { return new RelayCommand(ActionOKcommand); }
        }

        public ICommand InitializationCommand
        {
            get { return new RelayCommand(AtionInitializationcommand); }
        }

        public ICommand UpCommand
        {
            get { return new RelayCommand(Upcommand); }
        }

        public ICommand DownCommand
        {
            get { return new RelayCommand(ActionDownCommand); }
        }
        public ICommand SelectionChangedCommand
        {
            get { return new RelayCommand(ActionSelectionChangedCommand); }
        }

        #region Fields

        private BackgroundWorker bgLoadData;
        #endregion

        #region Constructors

        public ShortcutKeySettingControlViewModel()
        {
            addDataFinal();
        }



        #endregion
        #region Methods


        private void bgLoadData_DoWork(object sender, DoWorkEventArgs e)
        {
            addDataFinal();
        }


        /// <summary>
        /// Clears the selection and reloads from storage, so any Up/Down reordering not yet saved
        /// with OK is discarded.
        /// </summary>
        private void ActionSelectionChangedCommand()
        {
            selectModel = null;
            addDataFinal();
        }

        private void ActionDownCommand()
        {
            if (selectModel == null)
            {
                CMessageBox.Show("请选择项");
                return;
            }
            if (shortcutkeyType == (int)ShortCutKeyType.PayWayType)
            {
                //基础币种不能上下移动
                if (selectModel.paywaycode == "01" ||
                    selectModel.paywaycode == "02" ||
                    selectModel.paywaycode == "03" ||
                    selectModel.paywaycode == "04" ||
                    selectModel.paywaycode == "05"
                    )
                {
                    CMessageBox.Show("此为系统基础支付币种不能移动位置");
                    return;
                }
            }
            var index = shortcutkeylist.IndexOf(selectModel);
            // With 5 rows, index 4 is the last row and cannot move down.
            if (index == shortcutkeylist.Count() - 1)
            {
                CMessageBox.Show("此项已置底");
                return;
            }
            // Main-view rows swap seq with the next row in the list. This assumes seq values
            // follow list order.
            if (shortcutkeyType == (int)ShortCutKeyType.MainView)
            {
                var model = shortcutkeylist[index + 1];
                var seqValue = selectModel.seq;
                selectModel.seq = model.seq;
                model.seq = seqValue;
            }
            else if (shortcutkeyType == (int)ShortCutKeyType.PayWayType)
            {
                // Pay-way rows swap paywayisort instead of seq, for example 3 and 4 become 4 and
                // 3. Save later overwrites paywayisort with each row's 1-based list position, so
                // the Move below is what decides the stored order.
                var seq = selectModel.paywayisort;
                var modelw = shortcutkeylist[index + 1];
                selectModel.paywayisort = modelw.paywayisort;
                modelw.paywayisort = seq;
            }
            // Move raises a collection-change notification, so the bound view reorders without a
            // reload and selectModel still points at the same row.
            shortcutkeylist.Move(index, index + 1);
        }

        private void Upcommand()
        {
            if (selectModel == null)
            {
                CMessageBox.Show("请选择项");
                return;
            }
            if (shortcutkeyType == (int)ShortCutKeyType.PayWayType)
            {
                //支付不能上下移动
                if (selectModel.paywaycode == "01" ||
                    selectModel.paywaycode == "02" ||
                    selectModel.paywaycode == "03" ||
                    selectModel.paywaycode == "04" ||
                    selectModel.paywaycode == "05"
                    )
                {
                    CMessageBox.Show("此为系统基础支付币种不能移动位置");
                    return;
                }
            }
            var index = shortcutkeylist.IndexOf(selectModel);
            // Index 0 is the first row and cannot move up.
            if (index == 0)
            {
                CMessageBox.Show("此项已置顶");
                return;
            }
            // In pay-way mode the row with code "04" acts as the upper limit: a row directly below
            // it is reported as already at the top.
            if (shortcutkeyType == (int)ShortCutKeyType.PayWayType && shortcutkeylist[index - 1].paywaycode == "04")
            {
                CMessageBox.Show("此项已置顶");
                return;
            }
            if (shortcutkeyType == (int)ShortCutKeyType.MainView)
            {
                //选中数据与上一条数据交换序号
                var model = shortcutkeylist[index - 1];
                var seqValue = selectModel.seq;
                selectModel.seq = model.seq;
                model.seq = seqValue;

            }
            else if (shortcutkeyType == (int)ShortCutKeyType.PayWayType)
            {
                // Same swap as in Down, but with the row above.
                var seq = selectModel.paywayisort;
                var modelw = shortcutkeylist[index - 1];
                selectModel.paywayisort = modelw.paywayisort;
                modelw.paywayisort = seq;
            }
            shortcutkeylist.Move(index, index - 1);
        }
        /// <summary>
        /// 初始化默认值
        /// </summary>
        private void AtionInitializationcommand()
        {
            // Any answer other than Yes leaves everything unchanged.
            if (CMessageBox.Show("是否初始化设置？", "", 
                CMessageBoxButton.YesNO) == CMessageBoxResult.Yes)
            {
                if (shortcutkeyType == (int)ShortCutKeyType.MainView)
                {
                    // Default rows are read with store id 0. If there are none, the re-login
                    // warning is shown and the current list stays as it is.
                    var resultList = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.MainView, 0, true).ToObservableCollection();
                    if (resultList == null || (resultList != null && resultList.Count() == 0))
                    {
                        CMessageBox.Show(Constants.InitSettingErrorReLoginWarning);
                        return;
                    }
                    // The visible list is replaced only when Save reports success.
                    if (Save(resultList))
                    {
                        shortcutkeylist = resultList;
                        CMessageBox.Show("初始化设置成功");
                    }
                }
                else if (shortcutkeyType == (int)ShortCutKeyType.PayWayType)
                {
                    // Pay-way reset first deletes the pay-way key rows. If that returns false,
                    // nothing else happens and no message is shown.
                    if(keyBusiness.DelShortCutKey(ShortCutKeyType.PayWayType))
                    {
                        keyBusiness.insertPayShutkeyModel(new ObservableCollection<t_bi_paywayDto>(payBusiness.GetPaywayList()));
                        var resultList = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.PayWayType, 0, true).ToObservableCollection();
                        // Keeps the first KeyType 1 row already flagged as default. Otherwise it
                        // flags the KeyType 1 cash row, and if neither exists no default is set.
                        var cash = resultList.FirstOrDefault(c => c.KeyType == 1 && c.defflag == 1);
                        if (cash == null)
                        {
                            cash = resultList.FirstOrDefault(c => c.KeyType == 1 && c.paywaycode == Constants.PAY_CASH);
                            if (cash != null)
                            {
                                cash.defflag = 1;
                            }
                        }
                        if (Save(resultList))
                        {
                            shortcutkeylist = resultList;
                            CMessageBox.Show("初始化设置成功");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 初始化添加数据
        /// </summary>
        public void addDataFinal()
        {
            if (shortcutkeyType == (int)ShortCutKeyType.MainView)
            {
                // Store rows come first. If the store has none, the default rows are shown
                // unchanged; otherwise the store list is passed through
                // InsertNewZMmainShortCutKeyByStore and its result is used.
                shortcutkeylist = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.MainView,CommBusiness.SID, true).ToObservableCollection();
                if (shortcutkeylist == null || shortcutkeylist.Count <= 0)
                {
                    shortcutkeylist = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.MainView, 0, true).ToObservableCollection();
                }
                else
                {
                    shortcutkeylist = keyBusiness.InsertNewZMmainShortCutKeyByStore(shortcutkeylist, CommBusiness.SID); 
                }
                // Filtering here keeps mini-version-hidden keys out of the displayed list.
                RemoveNotMiniVerKey(shortcutkeylist);
            }
            else if (shortcutkeyType == (int)ShortCutKeyType.PayWayType)
            {
                // Checks whether any pay-way rows come back for id 0 with the last argument false,
                // and seeds them from the payment-way list if none do.
                // insertShortcutKeynothaveinPayway then runs on every load.
                var payShutkeyList=keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.PayWayType, 0, false);
                if (payShutkeyList==null || payShutkeyList.Count==0)
                {
                    keyBusiness.insertPayShutkeyModel(new ObservableCollection<t_bi_paywayDto>(payBusiness.GetPaywayList()));
                }
                keyBusiness.insertShortcutKeynothaveinPayway();
                shortcutkeylist = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.PayWayType, CommBusiness.SID, true).ToObservableCollection();
                // Fallback chain: store rows, then default rows, and if those are also empty the
                // defaults are seeded again and reloaded.
                if (shortcutkeylist == null || shortcutkeylist.Count <= 0)
                {
                    shortcutkeylist = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.PayWayType, 0, true).ToObservableCollection();
                    if(shortcutkeylist == null || shortcutkeylist.Count ==0)
                    {
                        keyBusiness.insertPayShutkeyModel(new ObservableCollection<t_bi_paywayDto>(payBusiness.GetPaywayList()));
                        shortcutkeylist = keyBusiness.GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.PayWayType, 0, true).ToObservableCollection();
                    }
                }
                RemoveNotMiniVerKey(shortcutkeylist);
                // The default flag set here stays in memory only, unless the renumbering below
                // saves it or the user presses OK.
                if (shortcutkeylist.Count() > 0)
                {
                    var cash = shortcutkeylist.FirstOrDefault(c => c.KeyType == 1 && c.defflag == 1);
                    if (cash == null)
                    {
                        cash = shortcutkeylist.FirstOrDefault(c => c.KeyType == 1 && c.paywaycode == Constants.PAY_CASH);
                        if (cash != null)
                        {
                            cash.defflag = 1;
                        }
                    }
                }
                // Repairs the order values. paywayisort counts positions, so the first row is
                // never tested. If any later row has paywayisort 0, every row is renumbered from 0
                // and saved, and the list is re-sorted. For example, values 1, 0, 2 trigger it at
                // position 1. Save then stores 1, 2, 3, so the sort keeps the current order.
                var paywayisort = 0;
                foreach (var record in shortcutkeylist)
                {
                    if (paywayisort != 0)
                    {
                        var paywayisort2 = record.paywayisort;
                        if (paywayisort2 == 0)
                        {
                            paywayisort = 0;
                            foreach (var record2 in shortcutkeylist)
                            {
                                record2.paywayisort = paywayisort;
                                paywayisort++;
                            }
                            Save(shortcutkeylist);
                            shortcutkeylist = shortcutkeylist.OrderBy(a => a.paywayisort).ToObservableCollection();
                            return;
                        }
                    }
                    paywayisort++;
                }
            }

        }

        /// <summary>
        /// Removes mini-version keys and stamps every row, main-view rows included, with the
        /// current store id and its 1-based position in paywayisort. It then deletes the store's
        /// rows of this type and writes the list. The boolean result comes from ReplaceShortCutKey
        /// alone.
        /// </summary>
        private bool Save(ObservableCollection<t_shortcutkeyDto> list)
        {
            RemoveNotMiniVerKey(list);
            var index = 0;
            foreach (var record in list)
            {
                index++;
                record.sid = CommBusiness.SID;
                record.paywayisort = index;
            }
            // Any shortcutkeyType other than PayWayType deletes main-view rows.
            ShortCutKeyType enumShortCutKeyType = ShortCutKeyType.MainView;
            if (shortcutkeyType == (int)ShortCutKeyType.PayWayType)
                enumShortCutKeyType = ShortCutKeyType.PayWayType;
            keyBusiness.DelStoreShortCutKey(enumShortCutKeyType);
            return keyBusiness.ReplaceShortCutKey(list, shortcutkeyType);
        }

        /// <summary>
        /// Acts only when IsMiniVerion is "1" and the list is not null. It edits the given list in
        /// place, so a list already bound to the view changes too. It removes four main-view key
        /// codes, pay codes 08, 09, 10 and 66, KeyRoomOpen when OperationMode is "2", and
        /// KeyHandCardOpen when OperationMode is "0".
        /// </summary>
        private void RemoveNotMiniVerKey(ObservableCollection<t_shortcutkeyDto> list)
        {
            if (CommBusiness.IsMiniVerion == "1" && list != null)
            {
                // Walking from the end means RemoveAt never shifts a row that has not been checked
                // yet.
                for (var i = list.Count - 1; i >= 0; i--)
                {
                    var keyCode = list[i].code;
                    if (keyCode == "KeyMemberSetProd" || keyCode == "KeyMemberGetProd" || keyCode == "KeyGenStockIn" || keyCode == "KeyGenKCModify")
                    {
                        list.RemoveAt(i);
                        continue;
                    }

                    var payCode = list[i].paywaycode;
                    if (payCode == "08" || payCode == "09" || payCode == "10"
                        || payCode == "66")
                    {
                        list.RemoveAt(i);
                    }
                    else if (keyCode == "KeyRoomOpen" && CommBusiness.OperationMode == "2")
                    {
                        list.RemoveAt(i);
                    }
                    else if (keyCode == "KeyHandCardOpen" && CommBusiness.OperationMode == "0")
                    {
                        list.RemoveAt(i);
                    }
                    continue;
                }
            }
        }
        /// <summary>
        /// 确定
        /// </summary>
        private void ActionOKcommand()
        {
            // Saves the list in its current order and closes only on success. If the save fails,
            // the view stays open with no message.
            if (Save(shortcutkeylist))
            {
                CMessageBox.Show("保存成功" + "," + "快捷键设置修改重启软件后生效");
                BaseClose();
            }
        }

        #endregion
    }
}
