using System.Windows;
using System.Windows.Controls;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;
namespace DALMELIO.HalconTools.UserControls
{
}
