/*
 * Drives the main window: it loads settings, holds the list of images to replay, and sends each
 * image's Parameter string over TCP to the configured IP and port. CurrentPage is the 1-based
 * position of the last entry handled (0 before any), so the next entry is Images[CurrentPage];
 * Backward and Forward step one entry, Run sends the rest on a background task, and a double-click
 * sends one file directly. SendMessage is the single sending path and reuses one TcpClient opened
 * by ConnectTcpClient. IsRunning and CanSingleStepRun gate the step buttons through CanBackward
 * and CanForward.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows;
using System.Threading;

namespace ImitateImage
{
    /// <summary>
    /// 创建MainWindow类型的ViewModel类
    /// ViewModel类必须衍生自ViewModelBase
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region field

        private int _currentPage;
        private SizeToContent _sizeToContent = SizeToContent.Manual;
        private int _imagePages;
        private ObservableCollection<FilterImageViewModel> _images = new ObservableCollection<FilterImageViewModel>();
        private FilterImageViewModel _selectedImage;
        /// <summary>
        /// Copied from the settings by InitImages; decides whether entries are sent as files or as
        /// folders of files.
        /// </summary>
        private ImitateType _imitateType = ImitateType.Folder;

        private bool _canSingleStepRun = true;
        private bool _isRunning;
        /// <summary>
        /// Mirrors the settings' ConfigValid; Forward is allowed only when it is true.
        /// </summary>
        private bool _isSetted;

        private double _width = 800;
        private double _height = 600;
        /// <summary>
        /// Window size saved by OnExpand before switching to automatic sizing, restored when
        /// switching back.
        /// </summary>
        private double _tempWidth = 0;
        private double _tempHeight = 0;

        /// <summary>
        /// Set to false once a stop has been requested, and back to true when the run task
        /// finishes.
        /// </summary>
        private bool _canStop = true;

        private TcpClient _tcpClient;
        /// <summary>
        /// Replaced at the start of each run, so a cancelled source is not reused for the next one.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        private SettingViewModel _settingViewModel;

        #endregion

        #region proeprty

        public SettingViewModel SettingViewModel
        {
            get { return _settingViewModel; }
            set
            {
                _settingViewModel = value;
                RaisePropertyChanged("SettingViewModel");
            }
        }

        /// <summary>
        /// Private; raises notifications for CurrentPage, CanBackward and CanForward so the step
        /// buttons re-evaluate when a group step starts or ends.
        /// </summary>
        private bool CanSingleStepRun
        {
            get { return _canSingleStepRun; }
            set
            {
                _canSingleStepRun = value;

                RaisePropertyChanged("CurrentPage");
                RaisePropertyChanged("CanBackward");
                RaisePropertyChanged("CanForward");
            }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            // Also re-raises CanBackward and CanForward, which read IsRunning.
            set
            {
                _isRunning = value;
                RaisePropertyChanged("IsRunning");

                RaisePropertyChanged("CurrentPage");
                RaisePropertyChanged("CanBackward");
                RaisePropertyChanged("CanForward");
            }
        }

        public SizeToContent SizeToContent
        {
            get => _sizeToContent;
            set
            {
                if (_sizeToContent != value)
                {
                    _sizeToContent = value;
                    RaisePropertyChanged("SizeToContent");
                }
            }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    RaisePropertyChanged("Width");
                }
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    RaisePropertyChanged("Height");
                }
            }
        }

        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                if (_currentPage != value)
                {
                    _currentPage = value;
                    RaisePropertyChanged("CurrentPage");
                    RaisePropertyChanged("CanBackward");
                    RaisePropertyChanged("CanForward");
                }
            }
        }

        public int ImagePages
        {
            get { return _imagePages; }
            set
            {
                if (_imagePages != value)
                {
                    _imagePages = value;
                    RaisePropertyChanged("ImagePages");
                }
            }
        }

        public ObservableCollection<FilterImageViewModel> Images
        {
            get { return _images; }
            set
            {
                if (_images != value)
                {
                    _images = value;
                    RaisePropertyChanged("Images");
                }
            }
        }

        public FilterImageViewModel SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                if (_selectedImage != value)
                {
                    _selectedImage = value;
                    RaisePropertyChanged("SelectedImage");
                }
            }
        }


        /// <summary>
        /// Example with 3 images: at CurrentPage 0 Backward is off; at 1, 2 or 3 it is on when no
        /// run or group step is active.
        /// </summary>
        public bool CanBackward => CurrentPage > 0 && CanSingleStepRun && !IsRunning;


        /// <summary>
        /// Example with 3 images: Forward is on at CurrentPage 0, 1 and 2 and off at 3, and always
        /// off while IsSetted is false.
        /// </summary>
        public bool CanForward => IsSetted && CurrentPage < Images.Count && CanSingleStepRun && !IsRunning;


        public bool CanStop
        {
            get { return _canStop; }
            set
            {
                if (_canStop != value)
                {
                    _canStop = value;
                    RaisePropertyChanged("CanStop");
                }
            }
        }

        public bool IsSetted
        {
            get
            {
                return _isSetted;
            }
            set
            {
                if (_isSetted != value)
                {
                    _isSetted = value;
                    RaisePropertyChanged("IsSetted");
                }
            }
        }



        public ICommand BackwardCommand { get; set; }

        public ICommand ForwardCommand { get; set; }

        public ICommand RunCommand { get; set; }

        public ICommand ExpandCommand { get; set; }

        public ICommand SettingCommand { get; set; }

        public ICommand OpenDirectoryCommand { get; set; }

        public ICommand DoubleClickImageCommand { get; set; }

        #endregion

        // windows绑定的DataContext可以是类,布局实际上是在xaml中
        // 但是写上代码需要实例化出来绑定到xaml上面的,xaml那里并没有实例化这个过程(布局默认加载的)
        public MainViewModel()
        {
            // SaveCallback is set before Load so that InitImages is hooked up; the explicit
            // InitImages call then builds Images from what Load read, or from the defaults when
            // Config.xml is absent.
            _settingViewModel = new SettingViewModel();
            _settingViewModel.SaveCallback = InitImages;

            ConfigHelper.Load(_settingViewModel);
            InitImages();

            BackwardCommand = new Command(OnBackward);
            ForwardCommand = new Command(OnForward);
            RunCommand = new Command(OnRun);
            SettingCommand = new Command(OnSetting);
            ExpandCommand = new Command(OnExpand);
            OpenDirectoryCommand = new Command(OnOpenDirectory);
            DoubleClickImageCommand = new Command(OnDoubleClickImage);
        }

        #region private function

        /// <summary>
        /// Rebuilds Images as a new collection over the settings' current Items and resets the
        /// position to 0, so a new or saved configuration starts again from the first entry.
        /// </summary>
        private void InitImages()
        {
            Images = new ObservableCollection<FilterImageViewModel>(_settingViewModel.Items);
            ImagePages = Images.Count;
            IsSetted = _settingViewModel.ConfigValid;
            CurrentPage = 0;
            _imitateType = _settingViewModel.CurrentType;
        }

        /// <summary>
        /// Steps back one and replays the entry now at the current position. Example: at
        /// CurrentPage 3 it moves to 2 and resends Images[1]; at 1 it moves to 0 and sends nothing.
        /// </summary>
        private void OnBackward(object obj)
        {
            if (CanBackward)
            {
                CurrentPage--;
                if (CurrentPage > 0)
                {
                    ImitateImage(CurrentPage - 1);
                }
            }
        }

        /// <summary>
        /// Advances one and sends the newly reached entry: at CurrentPage 0 it moves to 1 and sends
        /// Images[0].
        /// </summary>
        private void OnForward(object obj)
        {
            if (CanForward)
            {
                CurrentPage++;
                ImitateImage(CurrentPage - 1);
            }
        }

        /// <summary>
        /// Sends the entry at index: in File mode only if it has a Parameter; in Folder mode each
        /// child with a Parameter, in order, on a background task.
        /// </summary>
        private void ImitateImage(int index)
        {
            if (!Images.Any())
            {
                MessageBox.Show("仿图文件为空");
                return;
            }
            // single step
            if (_imitateType == ImitateType.File)
            {
                if (!string.IsNullOrEmpty(Images[index].Parameter))
                {
                    SendMessage(Images[index]);
                }
            }else if (_imitateType == ImitateType.Folder)   // group step
            {
                var images = Images[index].Children;
                Task task1 = new TaskFactory().StartNew(() =>
                {

                    // Disables both step buttons while the group is being sent, so Backward or
                    // Forward cannot start an overlapping group step.
                    CanSingleStepRun = false;
                    for (int j = 0; j < images.Count; j++)
                    {
                        if (!string.IsNullOrEmpty(images[j].Parameter))
                        {
                            SendMessage(images[j]);
                            // Pauses ItemInterval milliseconds after every child that was sent,
                            // including the last.
                            Thread.Sleep(_settingViewModel.ItemInterval);
                        }
                    }
                    CanSingleStepRun = true;
                });
            }
        }

        /// <summary>
        /// Toggles a run: while running it requests cancellation and returns; otherwise it sends
        /// from Images[CurrentPage] to the end on a background task. Cancellation is checked only
        /// between entries, so an entry being sent or a Sleep already started finishes first.
        /// </summary>
        private void OnRun(object obj)
        {
            if (IsRunning)
            {
                _cancellationTokenSource.Cancel();
                CanStop = false;
                return;
            }
            _cancellationTokenSource = new CancellationTokenSource();

            if (!Images.Any())
            {
                MessageBox.Show("仿图文件为空");
                return;
            }

            // The token is passed to StartNew, so a cancel before the task starts keeps the
            // delegate from running at all.
            Task task1 = new TaskFactory().StartNew(() =>
            {
                IsRunning = true;

                if (_imitateType == ImitateType.File)
                {
                    for (int i = CurrentPage; i < Images.Count; i++)
                    {
                        if (_cancellationTokenSource.IsCancellationRequested)
                        {
                            break;
                        }
                        // CurrentPage is set through the dispatcher; Invoke is synchronous, so the
                        // lambda sees the current i. Example: starting at CurrentPage 2, the first
                        // pass sets it to 3 and sends Images[2].
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CurrentPage = i + 1;
                        });

                        if (!string.IsNullOrEmpty(Images[i].Parameter))
                        {
                            SendMessage(Images[i]);
                            // The group pause is skipped after the last entry and after entries
                            // with no Parameter.
                            if (i < Images.Count - 1)
                            {
                                Thread.Sleep(_settingViewModel.GroupInterval);
                            }
                        }
                    }
                }
                else if (_imitateType == ImitateType.Folder)
                {
                    for (int i = CurrentPage; i < Images.Count; i++)
                    {
                        if (_cancellationTokenSource.IsCancellationRequested)
                        {
                            break;
                        }

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CurrentPage = i + 1;
                        });

                        // Children are sent in order, pausing ItemInterval between them but not
                        // after the last child.
                        for (int j = 0; j < Images[i].Children.Count; j++)
                        {
                            if (_cancellationTokenSource.IsCancellationRequested)
                            {
                                break;
                            }
                            if (!string.IsNullOrEmpty(Images[i].Children[j].Parameter))
                            {
                                SendMessage(Images[i].Children[j]);
                                if (j < Images[i].Children.Count - 1)
                                {
                                    Thread.Sleep(_settingViewModel.ItemInterval);
                                }
                            }
                        }
                        // Unlike File mode, the pause between folders happens even when a folder
                        // sent nothing.
                        if (i < Images.Count - 1)
                        {
                            Thread.Sleep(_settingViewModel.GroupInterval);
                        }
                    }
                }

                // Reached both on normal completion and after a cancellation break, re-enabling
                // stepping and the stop button.
                IsRunning = false;
                CanStop = true;
            }, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Toggles automatic window sizing. Example: at 800x600 the first call stores 800 and 600
        /// and switches to WidthAndHeight; the next call switches back to Manual and restores
        /// 800x600.
        /// </summary>
        private void OnExpand(object obj)
        {
            if (SizeToContent == SizeToContent.Manual)
            {
                _tempHeight = Height;
                _tempWidth = Width;
                SizeToContent = SizeToContent.WidthAndHeight;
            }
            else
            {
                SizeToContent = SizeToContent.Manual;
                Height = _tempHeight;
                Width = _tempWidth;

            }
        }

        /// <summary>
        /// Opens the settings dialog modally over the main window, editing this same
        /// SettingViewModel instance rather than a copy.
        /// </summary>
        private void OnSetting(object obj)
        {
            var setting = new SettingWindow
            {
                DataContext = _settingViewModel,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };

            setting.ShowDialog();
        }

        /// <summary>
        /// Opens the selected entry's directory with Process.Start, only when that directory
        /// exists.
        /// </summary>
        private void OnOpenDirectory(object obj)
        {
            if (SelectedImage != null && Directory.Exists(SelectedImage.DirectoryPath))
            {
                System.Diagnostics.Process.Start(SelectedImage.DirectoryPath);
            }

        }

        /// <summary>
        /// Sends a double-clicked entry at once, only when no run is active, the argument is a
        /// FilterImageViewModel marked as a file, and it has a Parameter.
        /// </summary>
        private void OnDoubleClickImage(object obj)
        {
            FilterImageViewModel image;
            if (!IsRunning && (image = obj as FilterImageViewModel) != null &&
                image.IsFile && !string.IsNullOrEmpty(image.Parameter))
            {
                SelectedImage = image;
                SendMessage(image);
            }
        }

        /// <summary>
        /// Ensures _tcpClient is connected to the configured endpoint: a missing or disconnected
        /// client is closed and replaced, then Connect is tried synchronously. Any failure,
        /// including an IP that IPAddress.Parse rejects, returns false instead of throwing.
        /// </summary>
        private bool ConnectTcpClient()
        {
            // 对于new不出来的也就是创建不出来的成员可以先初始化成null方便后面使用
            if (_tcpClient == null || !_tcpClient.Connected)
            {
                _tcpClient?.Close();
                _tcpClient = new TcpClient();
            }

            if (!_tcpClient.Connected)
            {
                try
                {
                    IPAddress ipAddress = IPAddress.Parse(_settingViewModel.IP);
                    _tcpClient.Connect(ipAddress, _settingViewModel.Port);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        private void SendMessage(FilterImageViewModel vm)
        {
            // Selecting happens before any checks, so the entry is highlighted even when sending
            // then fails.
            SelectedImage = vm;
            SelectedImage.IsSelected = true;

            string message = string.Empty;

            // file不存在也会继续执行下去!所以得加个条件
            if (!File.Exists(vm.FilePath))
            {
                message = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " 文件: \"" + vm.FilePath + "\" 不存在";
            }
            else
            {
                bool valid = ConnectTcpClient();
                if (valid)
                {
                    try
                    {
                        NetworkStream networkStream = _tcpClient.GetStream();
                        if (networkStream.CanWrite)
                        {
                            // string -> byte
                            byte[] writeBuffer = Encoding.UTF8.GetBytes(vm.Parameter);
                            // The Parameter text is written as raw UTF-8 bytes with no length
                            // prefix or terminator.
                            networkStream.Write(writeBuffer, 0, writeBuffer.Length);
                        }
                        else
                        {
                            valid = false;
                        }
                    }
                    catch
                    {
                        valid = false;
                    }

                    if (!valid)
                    {
                        message = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " 发送：\"" + vm.Parameter + "\" 失败";
                    }
                }
                else
                {
                    message = $"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff")} 连接: \"{_settingViewModel.IP}:{_settingViewModel.Port}\" 失败";
                }
            }

            // Each failure path ends in one MessageBox with a millisecond timestamp; a successful
            // send shows nothing.
            if (!string.IsNullOrEmpty(message))
            {
                MessageBox.Show(message);
            }
        }

        /// <summary>
        /// Closes the shared connection if one is open; with no client or a disconnected one it
        /// does nothing.
        /// </summary>
        public void CloseTcpClient()
        {
            if (_tcpClient != null && _tcpClient.Connected)
            {
                _tcpClient.Close();
            }
        }

        #endregion
    }
}
