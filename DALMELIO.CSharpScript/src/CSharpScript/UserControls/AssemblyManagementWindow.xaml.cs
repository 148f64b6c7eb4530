using System.Windows;

namespace DALMELIO.CSharpScript.UserControls
{
    /// <summary>
    /// Dialog over AssemblyManagementWindowViewModel; its owner writes the choice back after it
    /// closes.
    /// </summary>
    public partial class AssemblyManagementWindow : Window
    {
        public AssemblyManagementWindow()
        {
            InitializeComponent();
        }
    }
}
