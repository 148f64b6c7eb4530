/*
 * Backs the basic settings page of the line tool and opens its training dialog.
 * OpenTrainModelCommand runs OpenTrainModelWindow. That method cleans the previous training record
 * view model, builds a new one around the record from CreateSubTrainRecord, and shows
 * PowerLineTrainModelWindow modally over it. OnClean releases the same view model when the page is
 * torn down.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.PowerLine.Models;
using DALMELIO.PowerLine.UserControls;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.PowerLine.ViewModels
{
    /// <summary>
    /// 卡尺斜线测量工具右侧参数页面ViewModel
    /// </summary>
    public class AtomPowerLineBasicPageViewModel : AtomAlgoSettingROIPageViewModel
    {
        private VPRecordViewModel _trainRecordVM;

        // 构造
        public AtomPowerLineBasicPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            Description = "Atom.Algorithm2D.BaseSetting";

            // No CanExecute predicate is passed, so RelayCommand.CanExecute always returns true
            // for this command.
            OpenTrainModelCommand = new RelayCommand(OpenTrainModelWindow);
        }

        /// <summary>
        /// 训练过程数据
        /// </summary>
        public VPRecordViewModel TrainRecordVM
        {
            get { return _trainRecordVM; }
            // Raises change notification, so bound views switch to the new record.
            set { _trainRecordVM = value; RaisePropertyChanged("TrainRecordVM"); }
        }

        #region 重写

        /// <summary>
        /// 页面的数据绑定Key
        /// </summary>
        public override string DataTemplateKey => "AtomAlgo.PowerLine.BasicPage.DataTemplate";

        /// <summary>
        /// 当前正在配置的Setting的快捷访问。
        /// </summary>
        public AtomPowerLineSetting Setting
        {
            get { return Parent.Setting as AtomPowerLineSetting; }
        }

        public new AtomPowerLine Atom
        {
            get { return base.Parent.Atom as AtomPowerLine; }
        }

        #endregion


        #region 命令
        public ICommand OpenTrainModelCommand { get; }
        #endregion

        #region 方法



        /// <summary>
        /// 创建训练数据的ViewModel。
        /// </summary>
        /// <returns>创建的ViewModel，如果数据还没有获取到则返回空。</returns>
        private VPRecord CreateSubTrainRecord()
        {
            // The record is always returned, with or without an image, so callers never receive
            // null.
            VPRecord record = new VPRecord() { Name = "Train" };
            if (Atom.TrainImage == null && Setting.InputImage == null)
            {
                return record;
            }
            else if (Atom.TrainImage == null && Setting.InputImage != null)//如果训练图没有，则采用输入图像
            {
                // When only the input image exists, it is resolved through the setting. It becomes
                // the training image only if it is an 8-bit gray image; any other type returns the
                // record without an image.
                var img = Setting.GetReferencedData<IVPImage>(Setting.InputImage);
                if (img is DALMELIO.Core.Image.VPImage8Gray)
                {
                    (Atom.Setting as DALMELIO.PowerLine.Models.AtomPowerLineSetting).TrainImage = img;
                }
                else
                {
                    return record;
                }
            }
            // Reached when Atom.TrainImage is set or the gray input image was just adopted. The
            // image shown is always taken from the setting's TrainImage.
            var image = (Atom.Setting as DALMELIO.PowerLine.Models.AtomPowerLineSetting).TrainImage;
            record.SetImage(image);
            return record;
        }




        /// <summary>
        /// 清理资源
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            // Cleaned before the reference is dropped, so the record's resources are released.
            TrainRecordVM?.Clean();
            TrainRecordVM = null;
        }

        private void OpenTrainModelWindow()
        {
            // The old view model is cleaned first, so each opening of the dialog starts from a
            // newly built record.
            TrainRecordVM?.Clean();
            TrainRecordVM = new VPRecordViewModel(Atom, CreateSubTrainRecord(), true);
            PowerLineTrainModelWindow window = new PowerLineTrainModelWindow(Atom, TrainRecordVM);
            // The owner is the first window that is currently active, or null when none is active.
            window.Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
            // ShowDialog blocks until the training window closes.
            window.ShowDialog();
        }


        #endregion
    }
}
