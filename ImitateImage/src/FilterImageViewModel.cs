/*
 * Represents one entry of the image list: a file to send, or, in Folder mode, a folder whose
 * Children are files. Each property setter stores the new value and raises PropertyChanged only
 * when it differs from the old one; IsSelected also fires IsSelectedChanged. ConfigHelper saves
 * the path, sequence and Parameter fields, while IsSelected and IsExpanded are not saved.
 */
using System;
using System.Collections.ObjectModel;

namespace ImitateImage
{
    public class FilterImageViewModel : ViewModelBase
    {
        #region field

        private string _directory = string.Empty;
        private string _filePath = string.Empty;
        private string _fileName = string.Empty;
        /// <summary>
        /// Null means no sequence was set; ConfigHelper stores that as an empty attribute and reads
        /// it back as null.
        /// </summary>
        private int? _sequence;
        private int? _childSequence;
        /// <summary>
        /// Entries start as files; ConfigHelper sets this to false for Folder entries it loads, and
        /// MainViewModel sends a double-clicked entry only when it is true.
        /// </summary>
        private bool _isFile = true;
        /// <summary>
        /// Unlike the path fields this starts as null; callers test it with string.IsNullOrEmpty
        /// before sending.
        /// </summary>
        private string _parameter;
        /// <summary>
        /// Starts as an empty collection, so Children is non-null until a caller assigns null.
        /// </summary>
        private ObservableCollection<FilterImageViewModel> _children = new ObservableCollection<FilterImageViewModel>();
        private bool _isSelected = false;
        private bool _isExpanded = true;


        #endregion

        #region event

        /// <summary>
        /// A plain delegate field rather than an event, so any code holding the object can invoke
        /// or replace it; the IsSelected setter raises it.
        /// </summary>
        public EventHandler IsSelectedChanged;

        #endregion

        #region property

        public string DirectoryPath
        {
            get
            {
                return _directory;
            }
            set
            {
                if (_directory != value)
                {
                    _directory = value;
                    RaisePropertyChanged("DirectoryPath");
                }
            }
        }

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    RaisePropertyChanged("FilePath");
                }
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }

        public int? Sequence
        {
            get
            {
                return _sequence;
            }
            set
            {
                // Lifted comparison on int?: going from null to 0 counts as a change, null to null
                // does not.
                if (_sequence != value)
                {
                    _sequence = value;
                    RaisePropertyChanged("Sequence");
                }
            }
        }

        public int? ChildSequence
        {
            get
            {
                return _childSequence;
            }
            set
            {
                if (_childSequence != value)
                {
                    _childSequence = value;
                    RaisePropertyChanged("ChildSequence");
                }
            }
        }

        public bool IsFile
        {
            get { return _isFile; }
            set
            {
                if (_isFile != value)
                {
                    _isFile = value;
                    RaisePropertyChanged("IsFile");
                }
            }
        }

        public string Parameter
        {
            get
            {
                return _parameter;
            }
            set
            {
                if (_parameter != value)
                {
                    _parameter = value;
                    RaisePropertyChanged("Parameter");
                }
            }
        }

        public ObservableCollection<FilterImageViewModel> Children
        {
            get { return _children; }
            set
            {
                // Compares references, so assigning a different collection with the same items
                // still notifies.
                if (_children != value)
                {
                    _children = value;
                    RaisePropertyChanged("Children");
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;

                    //另外使用一套事件通知机制
                    IsSelectedChanged?.Invoke(this, new EventArgs());

                    // PropertyChanged is raised after IsSelectedChanged, and both listeners see
                    // the new value already stored.
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }
        }
        #endregion
    }
}
