/*
 * Names three kinds of choice item; the comment beside each gives the type it uses.
 */
using DALMELIO.Infrastructure.DataTypes;

namespace DALMELIO.Infrastructure.ViewModels.RedefineViewModels
{
    public enum ChoicesParamDataType
    {
        Normal,     //T
        Icon,       //StreamIcon
        Text,       //TextItem
    }
}
