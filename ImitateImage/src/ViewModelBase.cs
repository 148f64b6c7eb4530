/*
 * Base for view models that notify bindings of property changes. CallerMemberName lets setters
 * call RaisePropertyChanged without naming the property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ImitateImage
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
