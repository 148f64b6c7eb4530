/*
 * Drives output bits of an IO device from a list of WriteIOInfo entries. OnDoRun maps each entry's
 * AddressName to a device output and writes the level entries (On, Off, FromLink) one after
 * another. It then starts every pulse entry together and ends them in order of pulse width,
 * sleeping between ends and subtracting the time the end writes took. Failures from both phases
 * are gathered into one error message. WriteIO performs each single write and turns exceptions
 * into false. AtomWriteIOSetting owns the entry list, its reference items and its XML form, and
 * Search finds the atom by device name or by a configured output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    public class AtomWriteIO : AtomHaveDeviceBase, IInwardSearch
    {
        protected override AtomStatus OnDoRun()
        {
            AtomStatus status = AtomStatus.Done;
            // The atom needs an IIO device and at least one entry; if either is missing, the run
            // fails before anything is written.
            IIO device = GetDevice<IIO>();
            if (device == null)
            {
                SetErrorInfo("0x00450042", string.Empty);
                return AtomStatus.Error;
            }

            if (Setting.IOInfos.Count == 0)
            {
                SetErrorInfo("0x00450065", string.Empty);
                return AtomStatus.Error;
            }

            try
            {
                // A copy of the device outputs is searched; AddressName holds the output's
                // BitIndex as text.
                List<IOInfo> outs = new List<IOInfo>(device.Outputs);
                List<WriteIOInfo> writes = new List<WriteIOInfo>();
                List<WriteIOInfo> pulses = new List<WriteIOInfo>();
                foreach (WriteIOInfo info in Setting.IOInfos)
                {
                    IOInfo where = outs.FirstOrDefault(p => p.BitIndex.ToString() == info.AddressName);
                    // Address is stored on the entry itself and kept until a run finds a match, so
                    // an unmatched name leaves the previous or null address in place.
                    if (where != null)
                    {
                        info.Address = where;
                    }

                    // On, Off and FromLink set a fixed level and go to writes; every other mode
                    // goes to pulses, where WriteIO handles HighPulse and LowPulse and returns
                    // false for anything else.
                    if (WriteMode.On == info.Mode || WriteMode.Off == info.Mode || WriteMode.FromLink == info.Mode)
                    {
                        writes.Add(info);
                    }
                    else
                    {
                        pulses.Add(info);
                    }
                }

                // errs collects level-write failures and errs1 collects pulse failures, so the
                // final message can word each kind differently.
                List<WriteIOInfo> errs = new List<WriteIOInfo>();
                List<WriteIOInfo> errs1 = new List<WriteIOInfo>();
                foreach (WriteIOInfo info in writes)
                {
                    if (!WriteIO(device, info))
                    {
                        errs.Add(info);
                    }
                }

                if (0 < pulses.Count)
                {
                    // Pulse widths are resolved once and keyed by each entry's GUID Key, so the
                    // sort and the delays below see the same values even for linked widths.
                    Dictionary<string, int> pulseWidthsValue = new Dictionary<string, int>();
                    foreach (var item in pulses)
                    {
                        pulseWidthsValue.Add(item.Key, Setting.GetReferencedData(item.PulseWidth));
                    }

                    // OrderBy is stable, so entries with equal widths keep their configured order.
                    List<WriteIOInfo> sp = pulses.OrderBy(p => pulseWidthsValue[p.Key]).ToList();

                    List<bool> res = new List<bool>();
                    List<WriteIOInfo> infos = new List<WriteIOInfo>();
                    List<int> delays = new List<int>();
                    // delays holds the gap before each pulse end: the first width, then each width
                    // minus the previous one. Widths 20, 50, 50 and 100 give delays 20, 30, 0 and
                    // 50, so each pulse ends near its own width after the common start.
                    delays.Add(pulseWidthsValue[sp[0].Key]);
                    infos.Add(sp[0]);
                    for (int i = 1; i < sp.Count; i++)
                    {
                        infos.Add(sp[i]);
                        delays.Add(pulseWidthsValue[sp[i].Key] - pulseWidthsValue[sp[i - 1].Key]);
                    }

                    // All pulses are started back to back before any is ended; res keeps each
                    // start result in sorted order, matching infos and delays by index.
                    while (sp.Count > 0)
                    {
                        WriteIOInfo info = sp.ElementAt(0);
                        res.Add(WriteIO(device, info));
                        sp.RemoveAt(0);
                    }

                    // spend holds the durations of end writes made since the last sleep and
                    // shortens the next sleep. With delays 20 and 30, a first end write taking 5
                    // ms makes the second sleep 25 ms. When a delay is not larger than the sum of
                    // spend, no sleep happens and spend keeps growing.
                    List<int> spend = new List<int>();
                    while (delays.Count > 0)
                    {
                        if (delays[0] - spend.Sum() > 0)
                        {
                            System.Threading.Thread.Sleep(delays[0] - spend.Sum());
                            spend.Clear();
                        }

                        delays.RemoveAt(0);
                        // A pulse whose start write failed is not ended and is reported as a pulse
                        // failure.
                        if (res[0])
                        {
                            var timeBegin = DateTime.Now;
                            // With inverse set to true, WriteIO writes the opposite level:
                            // HighPulse ends with false, LowPulse with true.
                            bool r1 = WriteIO(device, infos[0], true);
                            spend.Add((int) (DateTime.Now - timeBegin).TotalMilliseconds);
                            if (!r1)
                            {
                                errs1.Add(infos[0]);
                            }
                        }
                        else
                        {
                            errs1.Add(infos[0]);
                        }

                        infos.RemoveAt(0);
                        res.RemoveAt(0);
                    }
                }

                if (errs.Count > 0 || errs1.Count > 0)
                {
                    status= AtomStatus.Error;
                    List<string> msgs = new List<string>();
                    foreach (WriteIOInfo er in errs)
                    {
                        msgs.Add(string.Format(TranslateHelper.GetTranslation("Atom.WriteIO.WriteFailed"), er.Address.GetDescription()));
                    }

                    foreach (WriteIOInfo er in errs1)
                    {
                        msgs.Add(string.Format(TranslateHelper.GetTranslation("Atom.WriteIO.WritePulseFailed"),
                            er.Address.GetDescription()));
                    }

                    // All failure lines are joined into one message for SetErrorInfo and the error
                    // log.
                    string all = string.Join(";\r\n ", msgs.ToArray());
                    SetErrorInfo("0x00450066",all);
                    if (InstanceLogBase.IsErrorEnable)
                    {
                        RunningLog.WriteError(Core.Enums.VPModule.ZALNOVIO, Name, Owner,
                            "0x00450066",
                            $"Device={device.DisplayName} WriteFailed.Msg:" + all);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception escaping the two phases ends the run as an error carrying the
                // exception text; outputs already written are not reset here.
                status = AtomStatus.Error;
                string errMsg = string.Format(Translate("WriteFailed"), ex.Message);
                SetErrorInfo("0x00450067",errMsg);
            }

            return status;
        }

        public override IAtom Clone()
        {
            AtomWriteIO ret = new AtomWriteIO();
            this.DoClone(ret);
            return ret;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomWriteIOSetting();
        }

        /// <summary>
        /// Performs one write for an entry and returns whether it succeeded. inverse matters only
        /// for pulse modes: false gives the start level and true gives the end level. Exceptions
        /// are logged and returned as false, and an unknown mode returns false without writing.
        /// </summary>
        private bool WriteIO(IIO device,WriteIOInfo info,bool inverse=false)
        {
            bool ret = true;
            try
            {
                switch (info.Mode)
                {
                    case WriteMode.On:
                        ret = device.WriteIO(info.Address, true);
                        break;
                    case WriteMode.Off:
                        ret = device.WriteIO(info.Address, false);
                        break;
                    case WriteMode.FromLink:
                        // FromLink resolves the boolean reference at the moment of writing, so
                        // each run can write a different level.
                        bool isOn = Setting.GetReferencedData(info.BooleanValue);
                        ret = device.WriteIO(info.Address, isOn);
                        break;
                    case WriteMode.HighPulse:
                        ret = device.WriteIO(info.Address, !inverse);
                        break;
                    case WriteMode.LowPulse:
                        // This evaluates to inverse: false at pulse start, true at pulse end.
                        ret = device.WriteIO(info.Address, inverse?true:false);
                        break;
                    default:
                        ret = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                ret = false;
                string msg = $"Write Bit='{info.Address?.GetDescription()}' Mode={info.Mode} Error.Ex:{ex}";
                RunningLog.WriteError(Core.Enums.VPModule.ZALNOVIO, Name, Owner,
                    "0x00450068",msg);
            }

            return ret;
        }

        private new AtomWriteIOSetting Setting
        {
            get { return base.Setting as AtomWriteIOSetting; }
            set { base.Setting = value; }
        }

        public override bool Validate()
        {
            // The device and entry checks all run; among the entries, only the first with an empty
            // AddressName adds a message before the loop stops.
            bool isCanRun = base.Validate();
            if (!ValidateDevice())
            {
                isCanRun = false;
            }

            if (Setting.IOInfos.Count == 0)
            {
                AppendBuildMessage("0x00450065",string.Empty,InfoType.Error);
                isCanRun = false;
            }
            else
            {
                foreach (WriteIOInfo info in Setting.IOInfos)
                {
                    if (info.AddressName == string.Empty)
                    {
                        AppendBuildMessage("0x00450065",string.Empty,InfoType.Error);
                        isCanRun = false;
                        break;
                    }
                }
            }
            return isCanRun;
        }

        public override bool Search(string condition)
        {
            // An empty condition never matches, and a device-name match returns true before any
            // entry is checked.
            if (string.IsNullOrEmpty(condition))
            {
                return false;
            }
            if (this.MatchDeviceName(condition))
            {
                return true;
            }
            if (Setting.IOInfos.Count == 0)
            {
                return false;
            }
            IIO device = GetDevice<IIO>();
            if (device == null)
            {
                return false;
            }

            foreach (WriteIOInfo info in Setting.IOInfos)
            {
                // The output lookup matches the way OnDoRun does; ioinfo is null when no output
                // has that BitIndex, and it is passed to device.Math as it is.
                var ioinfo = device.Outputs.FirstOrDefault(p => p.BitIndex.ToString() == info.AddressName);
                if (device.Math(condition, ioinfo))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class AtomWriteIOSetting : AtomHaveDeviceSetting
    {
        private const string SegWriteIOInfos = "WriteIOInfos";

        /// <summary>
        /// The entry order is the order in which level writes happen in OnDoRun, and it is the
        /// order MoveIndex changes.
        /// </summary>
        public ICollection<WriteIOInfo> IOInfos { get; set; }

        public AtomWriteIOSetting() : base()
        {
            DeviceID = string.Empty;
            IOInfos = new List<WriteIOInfo>();
        }

        /// <summary>
        /// 新建IO信息
        /// </summary>
        public WriteIOInfo AddIOInfo()
        {
            // A new entry gets a pulse width of 20 and a fresh boolean reference, and is appended
            // to IOInfos.
            var refDelay=CreateRefItem(typeof(int)) as RefItem<int>;
            refDelay.CustomValue = 20;
            var ret = CreateRefItem<bool>();
            WriteIOInfo info = new WriteIOInfo( refDelay, ret );
            IOInfos.Add(info);
            return info;
        }

        /// <summary>
        /// 删除IO信息
        /// </summary>
        public void RemoveInfo(WriteIOInfo info)
        {
            // The boolean reference registration is dropped before the entry is removed from the
            // list.
            RemoveReference(info.BooleanValue);
            IOInfos.Remove(info);
        }

        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
            // Clear runs first, so reloading replaces the entries instead of appending to them.
            Clear();
            DeviceID = DALMELIO.Core.Serialization.XmlHelper.GetAttributeValue<string>(ele, SegDeviceID, null);
            // The WriteIOInfos element must exist; each child becomes a new entry with freshly
            // created reference items, which the entry then fills from the XML.
            foreach (var xew in ele.Element(SegWriteIOInfos).Elements())
            {
                RefItem<int> delay = CreateRefItem(typeof(int)) as RefItem<int>;
                var refBool= CreateRefItem<bool>();
                WriteIOInfo info = new WriteIOInfo(delay, refBool);
                info.Deserialize(xew);
                IOInfos.Add(info);
            }
        }

        protected override System.Xml.Linq.XElement DoSerialize()
        {
            System.Xml.Linq.XElement ret = new System.Xml.Linq.XElement(SegSetting);
            ret.SetAttributeValue(SegDeviceID, DeviceID);
            var tmp1 = new System.Xml.Linq.XElement(SegWriteIOInfos);
            for (int i = 0; i < IOInfos.Count; i++)
            {
                tmp1.Add(this.IOInfos.ElementAt(i).Serialize());
            }

            ret.Add(tmp1);
            return ret;
        }

        public void Clear()
        {
            // Each entry's pulse-width reference is unregistered before the list is emptied.
            foreach (var info in IOInfos)
            {
                RemoveReference(info.PulseWidth);
            }

            IOInfos.Clear();
        }

        public void MoveIndex(int oldIndex, int newIndex)
        {
            // The cast requires IOInfos to be a List<WriteIOInfo>, as the constructor creates it.
            // newIndex counts after the removal, so on [A, B, C] MoveIndex(0, 2) yields [B, C, A].
            var objs = (List<WriteIOInfo>) IOInfos;
            var info = objs[oldIndex];
            objs.RemoveAt(oldIndex);
            objs.Insert(newIndex,info);
        }

        protected override List<KeyValuePair<RefItemBase, string>> OnGetValidateRefItems()
        {
            // Only the reference items a mode uses are handed to validation: PulseWidth for
            // HighPulse and LowPulse, and BooleanValue for FromLink. Unused links therefore do not
            // fail the check.
            List<KeyValuePair<RefItemBase, string>> ret = base.OnGetValidateRefItems();
            foreach (WriteIOInfo info in IOInfos)
            {
                if (info.PulseWidth != null)
                {
                    if (info.Mode == WriteMode.HighPulse || info.Mode == WriteMode.LowPulse)
                    {
                        ret.Add(new KeyValuePair<RefItemBase, string>(info.PulseWidth,
                            TranslateHelper.GetTranslation("Atom.WriteIO.PulseWidth") ?? ""));
                    }
                }
                

                if (info.BooleanValue != null)
                {
                    if(info.Mode==WriteMode.FromLink)
                    {
                        ret.Add(new KeyValuePair<RefItemBase, string>(info.BooleanValue,
                            TranslateHelper.GetTranslation("Atom.WriteIO.WriteValue") ?? ""));

                    }
                    
                }
            }
            return ret;
        }
    }


    /// <summary>
    /// One configured output write: which bit (AddressName), how to write it (Mode), and the
    /// references used by the pulse and FromLink modes.
    /// </summary>
    public class WriteIOInfo
    {
        private const string SegInfo = "Info";
        private const string SegMode = "Mode";
        private const string SegAddressName = "AddressName";
        private const string SegPulseWidth = "PulseWidth";
        private const string SegBooleanValue = "BooleanValue";

        /// <summary>
        /// Key is a new GUID per instance and is not serialized, so it identifies entries only
        /// within one loaded setting, which is all OnDoRun's width dictionary needs.
        /// </summary>
        public string Key { get; }
        public string AddressName { get; set; }
        public WriteMode Mode { get; set; }
        public RefItem<int> PulseWidth { get; set; }

        public RefItem<bool> BooleanValue { get; set; }

        /// <summary>
        /// Address is resolved at run time by OnDoRun from the device outputs and is not saved.
        /// </summary>
        public IOInfo Address { get; set; }

        public WriteIOInfo( RefItem<int> pulseWidth,RefItem<bool> booleanValue)
        {
            PulseWidth = pulseWidth;
            Key = Guid.NewGuid().ToString();
            AddressName = string.Empty;
            BooleanValue = booleanValue;
        }

        public System.Xml.Linq.XElement Serialize()
        {
            System.Xml.Linq.XElement ret = new System.Xml.Linq.XElement(SegInfo);
            ret.SetAttributeValue(SegAddressName, AddressName);
            ret.SetAttributeValue(SegMode, Mode);
            ret.Add(new System.Xml.Linq.XElement(SegPulseWidth, PulseWidth.Serialize()));
            ret.Add(new System.Xml.Linq.XElement(SegBooleanValue, BooleanValue.Serialize()));
            return ret;
        }

        public void Deserialize(System.Xml.Linq.XElement ele)
        {
            AddressName = DALMELIO.Core.Serialization.XmlHelper.GetAttributeValue<string>(ele, SegAddressName, null);
            // A missing Mode loads as Off. The PulseWidth element is required, while BooleanValue
            // may be absent, in which case the reference stays as created.
            Mode = DALMELIO.Core.Serialization.XmlHelper.GetAttributeValue<WriteMode>(ele, SegMode, WriteMode.Off);
            PulseWidth.Deserialize(ele.Element(SegPulseWidth).Element("RefItem"));
            var tt = ele.Element(SegBooleanValue);
            if (tt != null)
            {
                BooleanValue.Deserialize(tt.Element("RefItem"));
            }

        }

    }

    /// <summary>
    /// Shared base for settings bound to one device; both settings' serializers in this document
    /// save DeviceID under the DeviceID attribute.
    /// </summary>
    public abstract class AtomHaveDeviceSetting : AtomInputSettingBase, IHaveDeviceSetting
    {
        protected const string SegDeviceID = "DeviceID";

        public string DeviceID { get; set; } = string.Empty;

        protected AtomHaveDeviceSetting() : base()
        {
        }
    }
}
