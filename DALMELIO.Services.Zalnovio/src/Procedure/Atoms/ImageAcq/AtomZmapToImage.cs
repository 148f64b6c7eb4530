/*
 * Turns a buffer of Z values into an image by passing it, with width, height, axis scales and
 * offset, to a converter chosen by the setting's convert type. Converters sit in a static table
 * shared by all instances; the static constructor registers only the Bitmap converter, and
 * Register can add or replace others. DoRun checks the converter, the data and its length before
 * converting, then sets the Output Image item. Validate and SetConvertType consult the same table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
	/// <summary>
	/// <para>根据Z值转为灰度图。</para>
	/// </summary>
	public class AtomZmapToImage : AtomTimeConsumingBase
	{
		private const string SegOutputImage = "OutputImage";
		private const string SegOutputImageDisplayName = "Output Image";

		/// <summary>
		/// Static, so a converter registered once serves every instance; Register locks the table
		/// while writing to it.
		/// </summary>
		private static readonly Dictionary<ZmapToImageConvertType, IZmapToImageConverter> _converters=new Dictionary<ZmapToImageConvertType, IZmapToImageConverter>(4);
		AtomZmapToImageSetting _setting;



		public override DALMELIO.Models.Base.Specific.Enums.FeatureCodeType FeatureCode => DALMELIO.Models.Base.Specific.Enums.FeatureCodeType.ZmapImageTrans;

		static AtomZmapToImage()
		{
			Register(ZmapToImageConvertType.Bitmap, new ZmapToImageConverter_Bitmap());
		}

        protected override void SetDefaultCommonResultItems()
        {
            AddOutputItem(SegOutputImage, true, typeof(IBitmap), SegOutputImageDisplayName);
            base.SetDefaultCommonResultItems();
        }

        protected override AtomStatus DoRun()
        {
            // Setting and _setting refer to the same object after CreateSetting, so reading the
            // convert type from one and the inputs from the other gives one consistent setting.
            var setting=this.Setting as AtomZmapToImageSetting;

            var convertType=this._setting.ConvertType;

            IZmapToImageConverter converter;

            // An unregistered type fails before any data is read, and the type's translated
            // description is placed in the message.
            if (!_converters.TryGetValue(convertType, out converter))
            {
                var infoformat=Translate("ComponetLoadFailed");
                string convertinfo = TranslateHelper.GetTranslation(EnumDescriptionHelper.GetTranslaterDescription(convertType), false);
                string info=string.Format( infoformat, convertinfo);
                SetErrorInfo("0x00430704", info);
                return AtomStatus.FAILED;
            }

			var data = setting.GetReferencedData(setting.Data);

			if (data?.Data == null)
			{
				string info = Translate("DataIsNull");
				SetErrorInfo("0x00430701", info);
				return AtomStatus.FAILED;
			}

            if (data.Data.Length == 0)
            {
                string info = Translate("DataLengthIsZero");
                SetErrorInfo("0x00430702", info);
                return AtomStatus.FAILED;
            }

            //图像宽度
            int width =setting. GetReferencedData(setting.Width);

            //图像高度
            int height = setting.GetReferencedData(setting.Height);


			// The buffer must hold at least width times height values: width 100 and height 50
			// need 5000, and a longer buffer passes. With the default width and height of 0 the
			// product is 0, so this check passes.
			if (width * height > data.Data.Length)
			{
                string info = Translate("DataLengthError");
                SetErrorInfo("0x00430703", info);
                return AtomStatus.FAILED;
            }


            //当前比例
            double x = setting.GetReferencedData(setting.XScale);

			double y = setting.GetReferencedData(setting.YScale);

			double z= setting.GetReferencedData(setting.ZScale);

            double offset = setting.GetReferencedData(setting.Offset);

            try
            {
                // A null result from the converter gets its own failure code, separate from an
                // exception, whose message below records every input.
                object outputimage = converter.Convert(Id, data.Data, width, height, x, y, z, offset);

                if (outputimage == null)
                {
                    SetErrorInfo("0x00430705", Translate("ConvertFailed"));
                    return AtomStatus.FAILED;
                }

                ChangeOutputValueByName(SegOutputImage, outputimage);

            
            }
            catch (Exception ex)
            {
                string info = $"AtomZmapToImage ConvertType={convertType},DataLength={data.Data.Length},Width={width},Height={height},XScale={x},YScale={y},ZScale={z},Offset={offset} Run Error.Ex:{ex.ToString()}";
                SetErrorInfo("0x00430706", info);
                return AtomStatus.FAILED;
            }



            return AtomStatus.COMPLETED;
        }

        public override IAtom Clone()
        {
            AtomZmapToImage atom = new AtomZmapToImage();

            // DoClone copies this atom's state onto the new instance.
            DoClone(atom);

            return atom;
        }

       protected override void CreateSetting()
        {
            _setting = new AtomZmapToImageSetting();
            Setting = _setting;
        }

        public override bool Validate()
        {
            bool success=base.Validate();

            // Adds a build error when the setting names a type with no converter; the result of
            // base validation is kept.
            var type = _setting.ConvertType;
            if (!_converters.ContainsKey(type))
            {
                var infoformat = Translate("ComponetLoadFailed");
                string convertinfo = TranslateHelper.GetTranslation(EnumDescriptionHelper.GetTranslaterDescription(type),false);
                string info = string.Format(infoformat, convertinfo);
                AppendBuildMessage("0x00430707", info, InfoType.Error);
                success = false;
            }

            return success;

        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Reapplies the loaded convert type so the output item's type matches its converter;
            // an unregistered type leaves both unchanged.
            SetConvertType(_setting.ConvertType);
        }

        public void SetConvertType(ZmapToImageConvertType converType)
        {
            IZmapToImageConverter converter;

            // An unregistered type is ignored without error: neither the setting nor the output
            // item changes.
            if (_converters.TryGetValue(converType, out converter))
            
            {
                _setting.ConvertType = converType;

                ChangeOutputItemTypeByName(SegOutputImage, converter.OutputImageType);
            }
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public static void Register(ZmapToImageConvertType convertype,IZmapToImageConverter converter)
        {
            if(converter == null)
            {
                throw new ArgumentNullException(nameof(converter));
            }
            lock (_converters)
            {
                _converters.ContainsKey(convertype);
                // Replaces any converter already registered for the same type.
                _converters[convertype] = converter;
            }
        }

        public static IList<ZmapToImageConvertType> GetSupportConvertTypes()
        {
            // Returns a new list copied from the keys, read without taking the lock that Register
            // uses.
            return _converters.Keys.ToList();
        }
    }
}
