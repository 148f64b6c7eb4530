/*
 * Parameters for a substring operation: Input, StartIndex and Length. StartIndex and Length are
 * integer references added to Parameters in that order. They are serialized as the first and
 * second Parameter elements and read back by position. Validation checks the range before
 * execution, and each failing check returns its own code.
 */
using System.Linq;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class StringSubParameter : StringOperationInputParameter
    {
        public RefParameterItem<int> StartIndex { get; set; }

        public RefParameterItem<int> Length { get; set; }

        public StringSubParameter(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            StartIndex = new RefParameterItem<int>(atomSetting) { PropertyName = "StartIndex" };
            Length = new RefParameterItem<int>(AtomSetting) { PropertyName = "Length" };
            Parameters.Add(StartIndex);
            Parameters.Add(Length);
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure decides the code. For input "hello"
        /// (length 5): start 1 with length 3 is OK. Start 5 gives IndexInValid, because start must
        /// be below the length. Start 2 with length 4 gives LengthInValid, since 6 exceeds 5. An
        /// empty input always fails the index check.
        /// </summary>
        public override StringOperationResultEnum CheckParametersValid()
        {
            var input = GetParameterValue(Input);
            if (input == null)
                return StringOperationResultEnum.InputInValid;

            var startIndex = GetParameterValue(StartIndex);
            if (startIndex == null)
                return StringOperationResultEnum.ParameterInvalid;
            string txt = input.ToString();
            if (!int.TryParse(startIndex.ToString(), out var start) || start < 0 || start >= txt.Length)
                return StringOperationResultEnum.IndexInValid;
            var length = GetParameterValue(Length);
            if (length == null)
                return StringOperationResultEnum.ParameterInvalid;
            if (!int.TryParse(length.ToString(), out var len) || len < 0 || start + len > txt.Length)
                return StringOperationResultEnum.LengthInValid;
            return StringOperationResultEnum.OK;
        }



        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // Needs at least two Parameter elements. Fewer makes the indexing throw.
            var eleParams = ele.Element(SegParameters).Elements("Parameter").ToList();
            StartIndex.Deserialize(eleParams[0]);
            Length.Deserialize(eleParams[1]);
        }

        public override IStringOperationParameter CloneParammeter()
        {
            // The copy keeps the same Owner until the cloned item calls SetOwner.
            var rtn = new StringSubParameter(AtomSetting, Owner);
            var eleSelf = this.Serialize();
            rtn.Deserialize(eleSelf);

            // Each parameter is replaced with one that wraps the ref item returned by
            // CloneRefItem, so the copy does not hold the source's RefItem instances. Input is not
            // in Parameters and is replaced directly.
            var inputRef = AtomSetting.CloneRefItem(Input.RefItem, true);
            rtn.Input = new RefParameterItem<string>(AtomSetting, inputRef);
            var startIndexRef = AtomSetting.CloneRefItem(StartIndex.RefItem, true);
            // StartIndex and Length are removed and re-added in the same order. The list then
            // holds the new objects in the order that OnDeserialize expects.
            rtn.Parameters.Remove(rtn.StartIndex);
            rtn.StartIndex = new RefParameterItem<int>(AtomSetting, startIndexRef);
            rtn.Parameters.Add(rtn.StartIndex);

            var lenRef = AtomSetting.CloneRefItem(Length.RefItem, true);
            rtn.Parameters.Remove(rtn.Length);
            rtn.Length = new RefParameterItem<int>(AtomSetting, lenRef);
            rtn.Parameters.Add(rtn.Length);

            return rtn;
        }

        public override bool ValidateRefItem()
        {
            // The single & runs every check, including the base Input check.
            return base.ValidateRefItem() &
                SettingValidateRefItem(StartIndex) &
                SettingValidateRefItem(Length);
        }
    }
}
