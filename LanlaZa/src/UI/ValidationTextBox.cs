/*
 * A text box that edits one property of an object by reflection instead of through WinForms
 * binding, and colours itself by whether the typed text is valid. When exactly one binding is
 * added and its source implements INotifyPropertyChanged, the binding is removed and its source
 * and member name are kept. The source's change notifications then re-read the property into Text.
 * While focused, typing turns the box pale green or pink after the range checks. Leaving the box
 * writes the text back or restores the property's value, then resets the colour to white.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using LanlaZa.Framework;
using LanlaZa.Algorithm;

namespace LanlaZa.UI
{
    public class ValidationTextBox : TextBox
    {
        /// <summary>
        /// Range checks used by the TextChanged handler; each EqualValid flag decides whether a
        /// value equal to its bound passes.
        /// </summary>
        bool m_MaxCheck;
        bool m_MaxEqualValid = true;
        double m_MaxValue;
        bool m_MinCheck;
        bool m_MinEqualValid = true;
        double m_MinValue;

        public ValidationTextBox()
        {
            TextChanged += ValidationTextBox_TextChanged;
            Leave += ValidationTextBox_Leave;
            KeyPress += ValidationTextBox_KeyPress;
            DataBindings.CollectionChanged += DataBindings_CollectionChanged;
        }

        void DataBindings_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (DataBindings.Count == 1)
            {
                Binding binding = DataBindings[0];
                BindingMemberInfo bmi = binding.BindingMemberInfo;
                if (bmi.BindingMember != null && binding.DataSource is INotifyPropertyChanged)
                {
                    if (BindingDataSource != null)
                        BindingDataSource.PropertyChanged -= BindingDataSource_PropertyChanged;
                    BindingDataSource  = binding.DataSource as INotifyPropertyChanged;
                    BindingMember = binding.BindingMemberInfo.BindingMember;
                    BindingDataSource.PropertyChanged += BindingDataSource_PropertyChanged;
                    // The binding is removed so that only this class's reflection code moves the
                    // value.
                    DataBindings.RemoveAt(0);
                    ReadBindingValue();
                }
            }
            else if (e.Action == CollectionChangeAction.Refresh && BindingDataSource != null)
            {
                // DataBindings.Clear() also lets go of the source taken over above.
                BindingDataSource.PropertyChanged -= BindingDataSource_PropertyChanged;
                BindingDataSource = null;
                BindingMember = null;
            }
        }

        void BindingDataSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only notifications for the bound member count; Invoke moves the read onto the
            // control's thread when the source raises the event elsewhere.
            if (e.PropertyName == BindingMember)
            {
                if (InvokeRequired)
                    Invoke(new Action(ReadBindingValue));
                else
                    ReadBindingValue();
            }
        }

        public bool MaxCheck { get => m_MaxCheck; set => m_MaxCheck = value; }

        public bool MaxEqualValid { get => m_MaxEqualValid; set => m_MaxEqualValid = value; }

        public double MaxValue { get => m_MaxValue; set => m_MaxValue = value; }

        public bool MinCheck { get => m_MinCheck; set => m_MinCheck = value; }

        public bool MinEqualValid { get => m_MinEqualValid; set => m_MinEqualValid = value; }

        public double MinValue { get => m_MinValue; set => m_MinValue = value; }

        INotifyPropertyChanged BindingDataSource;
        string BindingMember;

        void ValidationTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Hiding and reshowing the focused box moves focus away, which raises Leave and
            // commits the text.
            if (e.KeyChar == '\r') // Enter
            {
                Visible = false;
                Visible = true;
            }
        }

        void ValidationTextBox_Leave(object sender, EventArgs e)
        {
            if (ReadOnly)
                return;
            // Pink text is discarded by reloading the property, and a failed write also reloads
            // it, so the box does not keep text the write rejected.
            if (BackColor == Color.Pink)
                ReadBindingValue();
            else if (!WriteBindingValue())
                ReadBindingValue();
            BackColor = Color.White;
        }

        void ValidationTextBox_TextChanged(object sender, EventArgs e)
        {
            // Changes made while unfocused, such as reloads from the source, are not coloured.
            if (!Focused)
                return;

            if (!(MaxCheck || MinCheck))
                BackColor = Color.PaleGreen;
            else
            {
                try
                {
                    // Parse failures and out-of-range values both end in the catch. With MaxCheck
                    // on, MaxValue 10 and MaxEqualValid false, '10' turns pink, as does 'abc'.
                    double val = double.Parse(Text);
                    if ((MaxCheck && ((val > MaxValue) || (!MaxEqualValid && val == MaxValue))) ||
                        (MinCheck && ((val < MinValue) || (!MinEqualValid && val == MinValue))))
                        throw new ArgumentOutOfRangeException();
                    BackColor = Color.PaleGreen;
                }
                catch
                {
                    BackColor = Color.Pink;
                }
            }
        }

        void ReadBindingValue()
        {
            if (BindingMember != null && BindingDataSource != null)
            {
                PropertyInfo pi = BindingDataSource.GetType().GetProperty(BindingMember);
                if (pi != null)
                    Text = pi.GetValue(BindingDataSource, null) == null ? "" : pi.GetValue(BindingDataSource, null).ToString();
            }
        }

        bool WriteBindingValue()
        {
            if (BindingMember != null && BindingDataSource != null)
            {
                PropertyInfo pi = BindingDataSource.GetType().GetProperty(BindingMember);
                if (pi != null)
                {
                    try
                    {
                        // A null result writes nothing but still counts as success.
                        object val = Tools.ParseStringByType(Text, pi.PropertyType);
                        if (val != null)
                            pi.SetValue(BindingDataSource, val, null);
                    }
                    catch
                    {
                        // On a failed parse the property is set to its own value, and any error
                        // from that is ignored; returning false makes Leave reload the text.
                        try { pi.SetValue(BindingDataSource, pi.GetValue(BindingDataSource, null), null); }
                        catch { }
                        return false;
                    }
                }
            }
            // Also true when there is no binding.
            return true;
        }
    }
}
