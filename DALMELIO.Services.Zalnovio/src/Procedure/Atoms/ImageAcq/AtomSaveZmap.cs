/*
 * Saves a referenced 3D image to a file. DoRun resolves the image reference to IImage3DData and
 * fails with an error code when that data is null or empty. It then builds a path, estimates a
 * size and passes a ZmapInfo to the inherited Save, and publishes the path as an output. Validate
 * adds a file-name check for manual naming mode. The setting class defaults the format to ".zmap"
 * and limits the image reference to 3D data.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
	public class AtomSaveZmap : AtomSaveImage
	{
		public override FeatureCodeType FeatureCode => FeatureCodeType.Torvetra;

		public override IAtom Clone()
		{
			var ret = new AtomSaveZmap();
			DoClone(ret);
			return ret;
		}

		protected override AtomStatus DoRun()
		{
			AtomSaveZmapSetting settingM = Setting as AtomSaveZmapSetting;
			var singleData = settingM.GetReferencedData(settingM.Image) as IImage3DData;
			// A reference that does not resolve to IImage3DData gives null from the cast, so it
			// reports the same error as a null Data array.
			if (singleData?.Data == null)
			{
				SetErrorInfo("0x00430401", Translate("DataIsNull") ?? "", null);
				return AtomStatus.Failed;
			}
			else if (singleData.Data.Length == 0)
			{
				SetErrorInfo("0x00430402", Translate("DataLengthIsZero") ?? "", null);
				return AtomStatus.Failed;
			}

			var filePath = GetFilePath();

			// A blank path skips saving and the output, yet the atom still returns Finish.
			if (!string.IsNullOrWhiteSpace(filePath))
			{
				// 尺寸计算只计算必要的数据
				long size = singleData.Data.Length * 2;
				// The estimate counts two units per Data element, plus two per Intensity element
				// when any are present: 1000 data values and 1000 intensities give 2000 + 2000 =
				// 4000.
				if (singleData.Intensity != null && singleData.Intensity.Length > 0)
				{
					size += singleData.Intensity.Length * 2;
				}

				Save(new ZmapInfo()
				{
					FilePath = filePath,
					Image3DData = singleData,
					Size = size
				});
				OutputItems.SetValueByName(SegFilePath, filePath);
			}

			return AtomStatus.Finish;
		}

		protected override void CreateSetting()
		{
			Setting = new AtomSaveZmapSetting();
		}

		public override bool Validate()
		{
			// A disabled atom passes validation without any check.
			if (!IsEnabled)
			{
				return true;
			}

			var isOk = ValidateRefItems() && ValidateRefSources();

			AtomSaveZmapSetting setting = Setting as AtomSaveZmapSetting;

			if (setting.FileNameMode == FileNameMode.Manual)
			{
				// In manual mode the name fails when its reference item is invalid, or when it
				// references nothing and its custom text is blank.
				if (!setting.ValidateRefItem(setting.FileName) ||
				    (!setting.ContainsReference(setting.FileName) &&
				     string.IsNullOrWhiteSpace(setting.FileName.CustomValue)))
				{
					var info = TranslateHelper.GetTranslation("Atom.SaveImage.FileNameNotConfig");
					AppendBuildMessage("0x00430403", info, InfoType.Error);
					isOk = false;
				}
			}

			return isOk;
		}
	}

	public class AtomSaveZmapSetting : AtomSaveImageSetting
	{
		public static string[] SupportZmapSaveFormats = new[]
			{ ".dczmap", ".zmap", ".tiff", ".pcd" };

		public const string SegZmapExtension = ".zmap";

		public AtomSaveZmapSetting()
		{
			Format = SegZmapExtension;
		}

		protected override RefItemBase CreateImageRefItem()
		{
			return CreateRefItem<IImage3DData>();
		}

		protected override List<KeyValuePair<RefItemBase, string>> OnGetValidateRefItems()
		{
			var baseList = base.OnGetValidateRefItems();
			baseList.Add(new KeyValuePair<RefItemBase, string>(Image, "Atom.SaveZmap.Data"));
			return baseList;
		}

		protected override List<Type> GetImageCompatibleTypes()
		{
			return [typeof(IImage3DData)];
		}
	}
}
