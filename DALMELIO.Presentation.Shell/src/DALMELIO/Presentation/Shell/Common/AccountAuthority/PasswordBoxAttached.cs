using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.Common.AccountAuthority
{
    /// <summary>
    /// Attached property that lets a PasswordBox password be set from a binding.
    /// </summary>
    public class PasswordBoxAttached
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password",
            typeof(string), typeof(PasswordBoxAttached), new PropertyMetadata("", new PropertyChangedCallback(
            PasswordPropertyChangedCallback)));

        [AttachedPropertyBrowsableForType(typeof(PasswordBox))]
        public static string GetPassword(DependencyObject obj)
        {
            return (string)obj.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject obj, string value)
        {
            obj.SetValue(PasswordProperty, value);
        }

        /// <summary>
        /// Setting the password puts the caret at the start, so the non-public Select method is
        /// called by reflection to move it to the end. A null new value clears the box.
        /// </summary>
        private static void PasswordPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = d as PasswordBox;
            if (passwordBox != null)
            {
                passwordBox.Password = e.NewValue == null ? "" : e.NewValue.ToString();
                passwordBox.GetType()
                    .GetMethod("Select", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(passwordBox, new object[] { passwordBox.Password.Length, 0 });
            }
        }
    }
}
