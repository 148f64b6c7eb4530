/*
 * Writes a message to a user-chosen log during a procedure run. Validate checks that the chosen
 * log is registered with the logger service, and that the content is either a valid reference or
 * non-empty text. DoRun resolves the two titles and the content, then writes them at the chosen
 * level.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomLog : AtomBase
    {
        protected override void CreateSetting()
        {
            Setting = new AtomLogSetting();
        }

        public override bool Validate()
        {
            bool res = base.Validate();
            AtomLogSetting setting = Setting as AtomLogSetting;
            var logService = ServiceManager.Instance.GetService<ILoggerService>();
            // Each check sets res to false instead of returning, so every failing check adds its
            // own build message.
            if(setting.UserLog == null
                || !logService.UserLogs.Contains(setting.UserLog))
            {
                AppendBuildMessage("0x00411210", null, InfoType.Error);
                res = false;
            }

            // Referenced content is validated through the setting, while plain text only needs to
            // be non-empty.
            if (setting.ContainsReference(setting.RefContent))
            {
                if (!setting.ValidateRefItem(setting.RefContent))
                {
                    AppendBuildMessage("0x00411211", null, InfoType.Error);
                    res = false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(setting.RefContent.CustomValue))
                {
                    AppendBuildMessage("0x00411211", null, InfoType.Error);
                    res = false;
                }
            }
            return res;
        }

        protected override AtomStatus DoRun()
        {
            AtomLogSetting setting = Setting as AtomLogSetting;
            var title1 = setting.GetReferencedData(setting.RefTitle1);
            var title2 = setting.GetReferencedData(setting.RefTitle2);
            // The cast selects the RefItemBase overload; a null result is written as an empty
            // string.
            var content = setting.GetReferencedData((RefItemBase)setting.RefContent);
            // With no UserLog nothing is written, yet the atom still reports SUCCESS.
            setting.UserLog?.WriteLog(setting.SelectedLogLevel, content == null ? "" : content.ToString(), title1, title2);
            return AtomStatus.SUCCESS;
        }

        public override IAtom Clone()
        {
            var setting = new AtomLog();
            this.DoClone(setting);
            return setting;
        }
    }
}
