/*
 * Drives the model selection window. It lists the *.Smod and then the *.Qmod file names found in
 * the atom's ModelFullDirectory. The user can import files into that directory, open it in the
 * shell, pick a model name, or choose to create a new model. The caller reads CreateNewModel and
 * SelectedModelName after the dialog closes. Refresh and open-folder create the directory first if
 * it is missing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DALMELIO.Algorithm.Models.ELClassify;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Algorithm.ViewModels.ELClassify
{
    /// <summary>
    /// 选择模型窗口的Viewmodel
    /// </summary>
    public class ELModelSelectWindowViewModel : ViewModel
    {
        private AtomELClassify _atom;
        /// <summary>
        /// Defaults to true, so closing the dialog with no explicit choice requests a new model.
        /// SelectedModelName starts as null.
        /// </summary>
        private bool _createNewModel = true;

        public ELModelSelectWindowViewModel(AtomELClassify atom)
        {
            _atom = atom;

            this.ModelNames = new ObservableCollection<string>();

            ImportCommand = new ButtonCommand("Import", OnImportCommand);
            RefreshCommand = new ButtonCommand("Refresh", OnRefreshCommand);
            OpenFolderCommand = new ButtonCommand("OpenFolder", OnOpenFolderCommand);
            SelectModelNameCommand = new ButtonCommand("SelectModelName", OnSelectModelNameCommand);
            //默认创建新模型
            CreateNewModel = true;

            //更新目录
            OnRefreshCommand(null);
        }

        /// <summary>
        /// 是否选择创建新模型
        /// </summary>
        public bool CreateNewModel
        {
            get
            {
                return _createNewModel;
            }
            set
            {
                if (_createNewModel == value)
                {
                    return;
                }

                _createNewModel = value;
                this.RaisePropertyChanged("CreateNewModel");
            }
        }

        /// <summary>
        /// 模型名称列表
        /// </summary>
        public ObservableCollection<string> ModelNames { get; set; }

        /// <summary>
        /// 选中的目录名称
        /// </summary>
        public string SelectedModelName { get; set; }

        //刷新
        public ButtonCommand RefreshCommand { get; private set; }

        // 打开该文件夹
        public ButtonCommand OpenFolderCommand { get; private set; }

        //导入
        public ButtonCommand ImportCommand { get; private set; }

        /// <summary>
        /// 选择模型名称命令
        /// </summary>
        public ButtonCommand SelectModelNameCommand { get; private set; }

        /// <summary>
        /// Several files can be chosen at once. Each one is copied under its own file name,
        /// overwriting any file of the same name.
        /// </summary>
        private void OnImportCommand(object obj)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();

            ofd.Filter = "Smod|*.Smod|Qmod|*.Qmod";
            ofd.Multiselect = true;

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foreach (string filename in ofd.FileNames)
                {
                    // 获取所选择的文件名称
                    string tarFile = filename.Substring(filename.LastIndexOf('\\') + 1);
                    // The target path is built by plain concatenation, so ModelFullDirectory must
                    // end with a path separator.
                    File.Copy(filename, _atom.ModelFullDirectory + tarFile, true);
                }

                // 刷新
                OnRefreshCommand(null);
            }
        }

        private void OnSelectModelNameCommand(object obj)
        {
            // A null parameter is ignored. A non-string parameter makes the cast throw. Choosing a
            // name does not change CreateNewModel.
            if (obj == null)
            {
                return;
            }

            this.SelectedModelName = (string)obj;
        }

        private void OnRefreshCommand(object obj)
        {
            // 打开目录不存在，则创建相应的目录
            if (!Directory.Exists(_atom.ModelFullDirectory))
            {
                Directory.CreateDirectory(_atom.ModelFullDirectory);
            }

            // Only the top directory is searched. Smod names come first, then Qmod names, each in
            // the order GetFiles returns them.
            DirectoryInfo TheFolder = new DirectoryInfo(_atom.ModelFullDirectory);

            // 扫描当前目录下的所有文件
            FileInfo[] smodFiles = TheFolder.GetFiles("*.Smod", SearchOption.TopDirectoryOnly);
            List<string> nameList = smodFiles.Select(p => { return p.Name; }).ToList();
            FileInfo[] qmodFiles = TheFolder.GetFiles("*.Qmod", SearchOption.TopDirectoryOnly);
            nameList.AddRange(qmodFiles.Select(p => { return p.Name; }));

            // Replaces the whole collection and raises the change by name, so bindings switch to
            // the new instance.
            this.ModelNames = new ObservableCollection<string>(nameList);

            this.RaisePropertyChanged("ModelNames");
        }

        //打开目录
        private void OnOpenFolderCommand(object obj)
        {
            if (!Directory.Exists(_atom.ModelFullDirectory))
            {
                Directory.CreateDirectory(_atom.ModelFullDirectory);
            }

            // The process is started with the directory path itself, not with a program.
            var prcc = new Process();
            prcc.StartInfo = new ProcessStartInfo(_atom.ModelFullDirectory);
            prcc.Start();
        }

        protected override void OnClean()
        {
            base.OnClean();

            // The names are cleared and the atom reference dropped, so this instance is not reused
            // after cleanup.
            ModelNames.Clear();
            RefreshCommand.Clean();
            OpenFolderCommand.Clean();
            ImportCommand.Clean();
            SelectModelNameCommand.Clean();
            _atom = null;
            
        }
    }
}
