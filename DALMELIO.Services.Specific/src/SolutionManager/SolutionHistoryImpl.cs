/*
 * Keeps a list of recently opened projects in memory and mirrors it to an XML file under the
 * user-defined path. The constructor reads the size cap from resources, builds the file path, then
 * loads the stored entries, dropping any whose folder no longer exists. Add refreshes or inserts
 * an entry, stamps it with the current time, trims the oldest entries beyond the cap, rewrites the
 * whole file and raises HistoryChanged. Load and save failures are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Services.Specific.SolutionManager
{
    public class SolutionHistoryImpl : ISolutionHistory
    {
        #region Private Field

        /// <summary>
        /// The same format writes and parses LastDateTime, so changing it stops existing files from
        /// reading back correctly.
        /// </summary>
        private readonly string _dateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private readonly string _latestProjectsInfoConfigFilePath = string.Empty;
        /// <summary>
        /// A cap of 0 turns recording off, and -1 means no limit, because trimming only runs when
        /// the cap is positive.
        /// </summary>
        private readonly int _maxZalnovioSaveNum = 20;

        #endregion

        #region CTOR

        public SolutionHistoryImpl()
        {
            LatestHistoryProjects = new List<ProjectInfo>();
            // Values below -1 are raised to -1, so a configured -5 becomes an unlimited history.
            _maxZalnovioSaveNum = Math.Max(-1, Core.ResourceManager.GetValue<int>("History", "MaxZalnovioSaveNum", 20));
            _latestProjectsInfoConfigFilePath = System.IO.Path.Combine(Core.ServiceManager.UserDefinedPath, "History", "Projects.xml");
            // This must run after the path is set, because loading reads from it.
            LoadLatestProjects();
            
        }
        #endregion
        #region Interface

        public event EventHandler HistoryChanged;

        public IList<ProjectInfo> LatestHistoryProjects { get; }

        public void Add(string zalnovioFilePath)
        {
            ISolutionManagerService svr = Core.ServiceManager.Instance.GetService<ISolutionManagerService>();
            // Paths inside the temporary solution folder are never recorded; the prefix check
            // ignores case.
            if (string.IsNullOrEmpty(zalnovioFilePath) || zalnovioFilePath.StartsWith(svr.TempSolutionFolder, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            if (_maxZalnovioSaveNum == 0)
            {
                return;
            }

            // The match is an exact, case-sensitive comparison, so the same file written with
            // different casing gets a second entry.
            ProjectInfo item = LatestHistoryProjects.FirstOrDefault(x => string.Equals(x.ZalnovioFilePath, zalnovioFilePath));
            if (item == null)
            {
                string zalnovioName = System.IO.Path.GetFileNameWithoutExtension(zalnovioFilePath);
                string zalnovioFolder = System.IO.Path.GetDirectoryName(zalnovioFilePath);
                item = new ProjectInfo
                {
                    Name = zalnovioName,
                    Description = zalnovioName,
                    ImagePath = Path.Combine(zalnovioFolder, zalnovioName + ".png"),
                    FolderPath = zalnovioFolder,
                    ZalnovioFilePath = zalnovioFilePath,
                };
                LatestHistoryProjects.Add(item);
            }
            // New and existing entries both get the current time, so reopening a project makes it
            // the newest.
            item.LastDateTime = DateTime.Now;
            if (LatestHistoryProjects.Count > _maxZalnovioSaveNum && _maxZalnovioSaveNum > 0)
            {
                // With a cap of 20 and 21 entries after adding, one entry with the earliest
                // LastDateTime is removed; the just-stamped item is the newest and stays.
                int needRemoveNum = LatestHistoryProjects.Count - _maxZalnovioSaveNum;
                // ToList copies the selection first, so removing items does not change the
                // sequence being enumerated.
                foreach (var item2 in LatestHistoryProjects.OrderBy(x => x.LastDateTime).Take(needRemoveNum).ToList())
                {
                    LatestHistoryProjects.Remove(item2);
                }
            }
            InnerSave();
            OnHistoryChanged();
        }

        /// <summary>
        /// Writes the current list, including any direct edits to LatestHistoryProjects, without
        /// raising HistoryChanged.
        /// </summary>
        public void Save()
        {
            InnerSave();
        }

        #endregion

        #region Private

        private void LoadLatestProjects()
        {
            try
            {
                // The list is cleared before reading, so if parsing throws partway, the entries
                // read so far remain and the error is only logged.
                LatestHistoryProjects.Clear();
                if (!VPFile.Exists(_latestProjectsInfoConfigFilePath))
                {
                    return;
                }
                XDocument xdoc = VPXDocument.LoadXDocument(_latestProjectsInfoConfigFilePath);
                XElement rootElement = xdoc.Root;
                IEnumerable<XElement> childElements = rootElement.Elements("Item");
                foreach (var itemElement in childElements)
                {
                    string zalnovioFolder = XmlHelper.GetAttributeValue(itemElement, "ZalnovioFolder", string.Empty);
                    // Entries whose folder is gone are skipped, so the next save drops them from
                    // the file.
                    if (!Directory.Exists(zalnovioFolder))
                    {
                        continue;
                    }
                    string zalnovioFilePath = XmlHelper.GetAttributeValue(itemElement, "ZalnovioFile", string.Empty);
                    // The name comes from the folder, whereas Add uses the file name without its
                    // extension.
                    string zalnovioName = System.IO.Path.GetFileName(zalnovioFolder);
                    string imagePath = System.IO.Path.Combine(zalnovioFolder, zalnovioName + ".png");
                    // If no PNG matches the folder name, the name of the first .vpsx file in the
                    // folder is used as the image base instead; that image may not exist either.
                    if (!File.Exists(imagePath))
                    {
                        string[] files = Directory.GetFiles(zalnovioFolder, "*.vpsx", SearchOption.TopDirectoryOnly);
                        if (files.Length > 0)
                        {
                            string configName = System.IO.Path.GetFileNameWithoutExtension(files[0]);
                            imagePath = System.IO.Path.Combine(zalnovioFolder, configName + ".png");
                        }
                    }
                    var item = new ProjectInfo
                    {
                        Name = zalnovioName,
                        Description = zalnovioName,
                        ImagePath = imagePath,
                        FolderPath = zalnovioFolder,
                        ZalnovioFilePath = zalnovioFilePath,
                        LastDateTime = XmlHelper.GetAttributeValueOfDateTime(itemElement, "LastDateTime", _dateFormat, default(DateTime)),
                    };
                    LatestHistoryProjects.Add(item);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(string.Format("SolutionHistoryImpl LoadLatestProjects ex:{0}", ex));
            }
        }

        private void InnerSave()
        {
            try
            {
                string folder = System.IO.Path.GetDirectoryName(_latestProjectsInfoConfigFilePath);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                if (File.Exists(_latestProjectsInfoConfigFilePath))
                {
                    // The old file is deleted before the new one is written, so if writing fails
                    // the stored history is lost and only a log entry remains.
                    File.Delete(_latestProjectsInfoConfigFilePath);
                }
                XElement rootElement = new XElement("Root");
                foreach (var item in LatestHistoryProjects)
                {
                    XElement itemElement = new XElement("Item");
                    itemElement.SetAttributeValue("ZalnovioFolder", item.FolderPath);
                    itemElement.SetAttributeValue("ZalnovioFile", item.ZalnovioFilePath);
                    itemElement.SetAttributeValue("LastDateTime", item.LastDateTime.ToString(_dateFormat));
                    rootElement.Add(itemElement);
                }
                XmlHelper.SaveToDiskDirectly(rootElement, _latestProjectsInfoConfigFilePath);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(string.Format("SolutionHistoryImpl InnerSave ex:{0}", ex));
            }
        }

        private string GetZalnovioFilePath(string folder)
        {
            string fileName = Path.GetFileName(folder);
            // For a folder C:\P\Demo this returns C:\P\Demo\Demo.vpsx.
            return Path.Combine(folder, fileName + ".vpsx");
        }

        protected virtual void OnHistoryChanged()
        {
            HistoryChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
