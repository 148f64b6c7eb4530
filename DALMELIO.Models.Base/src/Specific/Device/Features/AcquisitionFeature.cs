/*
 * Describes what a camera can do as a set of named feature objects. The base type holds a name
 * fixed at construction and a settable support flag; the range type adds limits and a step, and
 * the enum type adds a replaceable list of allowed strings. CameraFeatures creates one object per
 * known feature in its constructor. Its properties have no setters, so the objects stay the same
 * for its whole life and callers change only their contents (IsSupported, limits, values) in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// One camera feature; IsSupported records whether the connected camera offers it.
    /// </summary>
    public class CameraFeature
    {
        /// <summary>
        /// Starts false, the bool default; nothing in these classes sets it, so a feature reads as
        /// unsupported until outside code marks it.
        /// </summary>
        public bool IsSupported { get; set; }
        /// <summary>
        /// Get-only and set once by the constructor, so a feature's name cannot change after
        /// creation.
        /// </summary>
        public string Name { get;  }

        public CameraFeature(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            // A new CameraFeature("Crop") prints "Name=Crop,IsSupported=False", because bool
            // formats as True or False.
            return string.Format("Name={0},IsSupported={1}", Name, IsSupported);
        }
    }

    /// <summary>
    /// Numeric feature with limits. Increment starts at 1 until a camera reports its real step
    /// size.
    /// </summary>
    public class CameraRangeFeature : CameraFeature
    {

        /// <summary>
        /// MinValue and MaxValue start at 0, and nothing here checks that MinValue is no greater
        /// than MaxValue or that Increment is positive.
        /// </summary>
        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public double Increment { get; set; }


        public CameraRangeFeature(string name) : base(name)
        {
            Increment = 1;
        }

        public override string ToString()
        {
            // Increment is left out of the text; a new Gain feature prints
            // "Name=Gain,IsSupported=False,Range:[0,0]".
            return string.Format("Name={0},IsSupported={1},Range:[{2},{3}]", Name, IsSupported, MinValue, MaxValue);
        }
    }

    /// <summary>
    /// Feature whose value is chosen from a list of allowed strings. Contains is case-sensitive.
    /// </summary>
    public class CameraEnumFeature : CameraFeature
    {
        /// <summary>
        /// Only the reference is read-only: the list itself can be changed, so callers can also Add
        /// to it directly instead of going through Update.
        /// </summary>
        public List<string> Values { get; }

        public CameraEnumFeature(string name) : base(name)
        {
            // Created here so Values is never null, even for a feature the camera never fills in.
            Values = new List<string>();

        }

        /// <summary>
        /// Empties the allowed values but leaves IsSupported unchanged.
        /// </summary>
        public void Clear()
        {
            Values.Clear();
        }

        public override string ToString()
        {
            // With values Mono8 and RGB8 this prints "Values:[Mono8,RGB8]"; an empty list prints
            // "Values:[]".
            return string.Format("Name={0},IsSupported={1},Values:[{2}]", Name, IsSupported, string.Join(",", Values.ToArray()));
        }

        public bool Contains(string strValue)
        {
            return Values.Contains(strValue);
        }

        /// <summary>
        /// Replaces the allowed values instead of appending to them, so calling it again never
        /// leaves duplicates.
        /// </summary>
        public void Update(IEnumerable<string> strValues)
        {
            // Clearing first means Update(["A","B"]) followed by Update(["B"]) leaves only ["B"].
            // Duplicates inside strValues itself are kept as given.
            Values.Clear();
            // Items are added in the order strValues yields them. A null argument makes AddRange
            // throw after the list has already been cleared, so the old values are lost.
            Values.AddRange(strValues);
        }
    }

    /// <summary>
    /// Holds every feature the software knows for a camera, each created as unsupported with empty
    /// ranges or values. A camera driver is expected to fill in the ones it supports.
    /// </summary>
    public class CameraFeatures
    {
        public CameraEnumFeature PixelFormat { get; }
        public CameraRangeFeature Exposure { get; }
        public CameraRangeFeature Gain { get; }
        public CameraRangeFeature Gamma { get; }
        public CameraRangeFeature AutoTargetValue { get; }
        public CameraFeature AutoAOIUsageWhiteBalance { get; }
        public CameraRangeFeature LineDebouncerTime { get; }

        /// <summary>
        /// Crop is only an on/off capability; the crop rectangle's limits live in the four separate
        /// range features CropX, CropY, CropWidth and CropHeight that follow.
        /// </summary>
        public CameraFeature Crop { get; }
        public CameraRangeFeature CropX { get; }
        public CameraRangeFeature CropY { get; }
        public CameraRangeFeature CropWidth { get; }
        public CameraRangeFeature CropHeight { get; }


        public CameraEnumFeature AutoAOISelector { get; }
        public CameraEnumFeature ExposureAuto { get; }
        public CameraRangeFeature AutoAOIWidth { get; }
        public CameraRangeFeature AutoAOIHeight { get; }
        public CameraRangeFeature AutoAOIOffsetX { get; }
        public CameraRangeFeature AutoAOIOffsetY { get; }
        /// <summary>
        /// HardTrigger is a plain flag; its count, source, activation edge and delay are tracked as
        /// separate features, each with its own IsSupported.
        /// </summary>
        public CameraFeature HardTrigger { get; }
        public CameraRangeFeature HardTriggerNum { get; }
        public CameraEnumFeature HardTriggerSource { get; }
        public CameraEnumFeature HardTriggerActivation { get; }
        public CameraRangeFeature HardTriggerDelay { get; }
        public CameraFeature AcquisitionStart { get; }
        public CameraRangeFeature AcquisitionFrequency { get; }
        public CameraFeature LineStart { get; }
        public CameraEnumFeature StroboscopicPhoto { get; }
        public CameraEnumFeature LineSelector { get; }
        public CameraEnumFeature LineMode { get; }
        public CameraEnumFeature TriggerSelector { get; }
        public CameraEnumFeature TriggerMode { get; }
        public CameraEnumFeature DeviceScanType { get; }
        public CameraEnumFeature LineSource { get; }
        public CameraEnumFeature AcquisitionMode { get; }
        public CameraEnumFeature TriggerSource { get; }
        public CameraEnumFeature rotaryEncoderInputASource { get; }
        public CameraEnumFeature rotaryEncoderInputBSource { get; }
        public CameraEnumFeature rotaryEncoderSrcActivation { get; }
        public CameraRangeFeature triggerFrameCount { get; }
        public CameraRangeFeature lineDebouncingPeriod { get; }
        public CameraRangeFeature ImageTimeout { get; }
        public CameraEnumFeature Resolution { get; }


        public CameraRangeFeature Brightness { get; }
        public CameraEnumFeature AutoWhiteBalance { get; }
        public CameraRangeFeature WhiteBalanceRatioR { get; }
        public CameraRangeFeature WhiteBalanceRatioG { get; }
        public CameraRangeFeature WhiteBalanceRatioB { get; }
        public CameraEnumFeature PreampGain { get; }

        /// <summary>
        /// Every property gets a fresh instance whose Name is the same text as the property name,
        /// so two CameraFeatures objects never share feature state.
        /// </summary>
        public CameraFeatures()
        {

            // No feature depends on another, so the order of these assignments has no effect.
            PixelFormat = new CameraEnumFeature("PixelFormat");
            Exposure = new CameraRangeFeature("Exposure");
            Gain = new CameraRangeFeature("Gain");
            Gamma = new CameraRangeFeature("Gamma");
            AutoTargetValue = new CameraRangeFeature("AutoTargetValue");
            // Declared as CameraFeature but created as CameraRangeFeature, so range data is
            // reached only by casting.
            AutoAOIUsageWhiteBalance = new CameraRangeFeature("AutoAOIUsageWhiteBalance");
            LineDebouncerTime = new CameraRangeFeature("LineDebouncerTime");
            // Like HardTrigger, AcquisitionStart and LineStart below, Crop is created as a plain
            // CameraFeature with no range or value list.
            Crop = new CameraFeature("Crop");
            CropX = new CameraRangeFeature("CropX");
            CropY = new CameraRangeFeature("CropY");
            CropWidth = new CameraRangeFeature("CropWidth");
            CropHeight = new CameraRangeFeature("CropHeight");
            AutoAOISelector = new CameraEnumFeature("AutoAOISelector");
            ExposureAuto = new CameraEnumFeature("ExposureAuto");
            AutoAOIOffsetX = new CameraRangeFeature("AutoAOIOffsetX");
            AutoAOIOffsetY = new CameraRangeFeature("AutoAOIOffsetY");
            AutoAOIWidth = new CameraRangeFeature("AutoAOIWidth");
            AutoAOIHeight = new CameraRangeFeature("AutoAOIHeight");
            HardTrigger = new CameraFeature("HardTrigger");
            HardTriggerDelay = new CameraRangeFeature("HardTriggerDelay");
            HardTriggerSource = new CameraEnumFeature("HardTriggerSource");
            HardTriggerActivation = new CameraEnumFeature("HardTriggerActivation");
            HardTriggerNum = new CameraRangeFeature("HardTriggerNum");
            AcquisitionStart = new CameraFeature("AcquisitionStart");
            AcquisitionFrequency = new CameraRangeFeature("AcquisitionFrequency");
            LineStart = new CameraFeature("LineStart");
            StroboscopicPhoto = new CameraEnumFeature("StroboscopicPhoto");
            LineSelector = new CameraEnumFeature("LineSelector");
            LineMode = new CameraEnumFeature("LineMode");
            TriggerSelector = new CameraEnumFeature("TriggerSelector");
            DeviceScanType = new CameraEnumFeature("DeviceScanType");
            TriggerMode = new CameraEnumFeature("TriggerMode");
            LineSource = new CameraEnumFeature("LineSource");
            AcquisitionMode = new CameraEnumFeature("AcquisitionMode");
            TriggerSource = new CameraEnumFeature("TriggerSource");
            // These names start with lowercase to match the feature name strings passed in, which
            // are read back as Name.
            this.rotaryEncoderInputASource = new CameraEnumFeature("rotaryEncoderInputASource");
            this.rotaryEncoderInputBSource = new CameraEnumFeature("rotaryEncoderInputBSource");
            this.rotaryEncoderSrcActivation = new CameraEnumFeature("rotaryEncoderSrcActivation");
            this.triggerFrameCount = new CameraRangeFeature("triggerFrameCount");
            this.lineDebouncingPeriod = new CameraRangeFeature("lineDebouncingPeriod");
            this.ImageTimeout = new CameraRangeFeature("ImageTimeout");
            this.Resolution = new CameraEnumFeature("Resolution");

            this.Brightness = new CameraRangeFeature("Brightness");
            this.AutoWhiteBalance = new CameraEnumFeature("AutoWhiteBalance");
            this.WhiteBalanceRatioR = new CameraRangeFeature("WhiteBalanceRatioR");
            this.WhiteBalanceRatioG = new CameraRangeFeature("WhiteBalanceRatioG");
            this.WhiteBalanceRatioB = new CameraRangeFeature("WhiteBalanceRatioB");
            this.PreampGain = new CameraEnumFeature("PreampGain");

        }
    }
}
