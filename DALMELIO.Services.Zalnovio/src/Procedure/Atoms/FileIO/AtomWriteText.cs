/*
 * Writes string content to a text file as one step of a procedure, using an AtomWriteTextSetting.
 * DoRun resolves the folder and file name and fails with an IoErr status if either is blank. It
 * then places a relative folder under the application folder, creates the folder if needed, and
 * writes the content using the file mode mapped from the setting. Validate checks, before running,
 * that the folder, file name and content each have a reference or a non-blank custom value. Clone
 * creates a new atom and lets the base copy its state into it.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    using System;
    using System.IO;
    using DALMELIO.Core;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Enums;
    using DALMELIO.Models.Base.Specific.Procedure;

    /// <summary>
    /// 文本文件写入原子（以文本方式写入文件）
    /// </summary>
    public class AtomWriteText : AtomBase
    {
        /// <summary>
        /// 复制一个新的AtomBase
        /// 否则就无法实现多个工位同时跑多个Procedure
        /// </summary>
        public override IAtom Clone()
        {
            // A new instance with its state copied by DoClone lets each station run its own copy
            // of the atom.
            AtomWriteText newAtom = new AtomWriteText();
            base.DoClone(newAtom);
            return newAtom;
        }

        /// <summary>
        /// 创建配置对象
        /// </summary>
        protected override void CreateSetting()
        {
            // The setting type created here is the one that DoRun and Validate cast back to.
            this.Setting = new AtomWriteTextSetting();
        }

        /// <summary>
        /// 执行
        /// </summary>
        protected override AtomStatus DoRun()
        {
            AtomWriteTextSetting setting = this.Setting as AtomWriteTextSetting;

            // The folder comes from its reference or custom value; a null, empty or whitespace
            // result stops the run before any path is built.
            string folder = setting.GetReferencedData<string>(setting.Folder);
            if (string.IsNullOrWhiteSpace(folder))
            {
                this.SetErrorInfo("0x0045008B");
                return AtomStatus.IoErr;
            }

            string fileName = setting.GetReferencedData<string>(setting.FileName);
            if (string.IsNullOrWhiteSpace(fileName))
            {
                this.SetErrorInfo("0x0045008C");
                return AtomStatus.IoErr;
            }

            // A relative folder is resolved under the ZALNOVIO folder; a rooted path is used as is.
            if (!Path.IsPathRooted(folder))
            {
                // For example, "Logs" becomes the application folder joined with "Logs", while an
                // absolute path such as one rooted at a drive is left unchanged.
                folder = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, folder);
            }

            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // Content that resolves to null is written as an empty string, so the file is still
            // opened with the chosen mode.
            string content = setting.GetReferencedData<string>(setting.Content) ?? string.Empty;

            // The configured write mode decides whether the file is appended to, created or
            // overwritten, as mapped by FileWriteModeHelper.
            FileMode fileMode = FileWriteModeHelper.GetFileMode(setting.Mode);

            string path = Path.Combine(folder, fileName);
            try
            {
                // The stream is opened for writing only; any failure to open or write is caught
                // below and reported with the full path.
                using (FileStream fs = new FileStream(path, fileMode, FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(content);
                        // The writer is flushed before the stream is disposed, so all buffered
                        // text reaches the file.
                        sw.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                // The message combines the translated template with the path and the exception
                // message.
                string message = string.Format(Translate("WriteFailed"), path, ex.Message);
                this.SetErrorInfo("0x0045008D", message);
                return AtomStatus.IoErr;
            }

            return AtomStatus.Done;
        }

        /// <summary>
        /// 验证是否通过
        /// </summary>
        public override bool Validate()
        {
            // Every check runs even after an earlier one fails, so each missing field adds its own
            // build message.
            bool ok = base.Validate();

            var setting = this.Setting as AtomWriteTextSetting;

            if (!setting.ContainsReference(setting.Folder) && string.IsNullOrWhiteSpace(setting.Folder.CustomValue))
            {
                this.AppendBuildMessage("0x0045008E");
                ok = false;
            }
            if (!setting.ContainsReference(setting.FileName) && string.IsNullOrWhiteSpace(setting.FileName.CustomValue))
            {
                this.AppendBuildMessage("0x0045008F");
                ok = false;
            }

            if (!setting.ContainsReference(setting.Content) && string.IsNullOrWhiteSpace(setting.Content.CustomValue))
            {
                string.Format(Translate("FileContentNotConfig"), this.DisplayName);
                this.AppendBuildMessage("0x00450090");
                ok = false;
            }
            return ok;
        }
    }
}
