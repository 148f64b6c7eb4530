/*
 * Describes one procedure output shown as an atom output: its name, its type and its latest value.
 * It saves name, source and type into an hpOutput_item element, turning the type into a name
 * through ITypeService, and reads them back the same way. ChangeTypeCommand lets the view change
 * the type, but only to a type in allowTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;

namespace DALMELIO.HalconTools.Models
{
    public class ProcedureOutputItem : ViewModel
    {
        /// <summary>
        /// Only ChangeType checks against this list; ApplyRecommendType and Deserialize set
        /// DataType without it.
        /// </summary>
        private static List<Type> allowTypes = new List<Type>()
        {
            typeof(int),
            typeof(int[]),
            typeof(double),
            typeof(double[]),
            typeof(string),
            typeof(string[]),
            typeof(object),
            typeof(object[]),
            typeof(HalconDotNet.HTuple),
            typeof(HalconDotNet.HObject),
        };

        public string _OldProcedureOutputName { get; set; }
        public Type _OldDataType { get; set; }

        public bool TryPraseToBitmap { get; set; }


        public string ProcedureOutputName { get; set; }
        public string SourceProcedureName { get; set; }

        public Type DataType { get; set; }

        public object Value { get; set; }

        public ButtonCommand ChangeTypeCommand { get; set; }

        public Type RecommendType { get; set; }

        /// <summary>
        /// The argument is stored as both the source name and the output name;
        /// SyncProcdureInputOutput passes a parameter name here.
        /// </summary>
        public ProcedureOutputItem(string procedureName)
        {
            ChangeTypeCommand = new ButtonCommand("change", ChangeType, null, null, null);

            SourceProcedureName = procedureName;
            ProcedureOutputName = procedureName;
        }

        public ProcedureOutputItem(XElement ele)
        {
            ChangeTypeCommand = new ButtonCommand("change", ChangeType, null, null, null);

            this.Deserialize(ele);
        }

        /// <summary>
        /// Does nothing when RecommendType is null; otherwise it notifies the view, which
        /// ChangeType does not do.
        /// </summary>
        public void ApplyRecommendType()
        {
            if (RecommendType != null)
            {
                DataType = RecommendType;
                RaisePropertyChanged(nameof(DataType));
            }
        }

        void ChangeType(object obj)
        {
            // The change is ignored unless the old and new types are both present and the new type
            // is in allowTypes.
            if (obj is ValueChangedEventArgs<Type> arg && arg.OldValue != null && arg.NewValue != null &&
                ProcedureOutputItem.allowTypes.Contains(arg.NewValue))
            {
                DataType = arg.NewValue;
            }
        }

        /// <summary>
        /// Only the name, source and type are saved; Value, TryPraseToBitmap and RecommendType are
        /// not.
        /// </summary>
        public XElement Serialize()
        {
            ITypeService typeService= ServiceManager.Instance.GetService<ITypeService>();

            XElement ele = new XElement("hpOutput_item");
            ele.SetAttributeValue("ProcedureOutputName", ProcedureOutputName);
            ele.SetAttributeValue("SourceProcedureName", SourceProcedureName);
            ele.SetAttributeValue("DataType", typeService.GetTypeName( DataType));

            return ele;
        }

        public void Deserialize(XElement element)
        {
            ITypeService typeService = ServiceManager.Instance.GetService<ITypeService>();

            // Missing attributes give null values, and DataType comes from ITypeService looking up
            // the saved type name.
            ProcedureOutputName = element.Attribute("ProcedureOutputName")?.Value;
            SourceProcedureName = element.Attribute("SourceProcedureName")?.Value;
            DataType = typeService.GetType(element.Attribute("DataType")?.Value);
        }
    }
}
