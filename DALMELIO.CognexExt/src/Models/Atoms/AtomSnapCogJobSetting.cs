/*
 * Owns one CogJob registered in a static CogJobManager shared by every instance. The constructor
 * creates the manager once under a lock and loads a template job from a file relative to the
 * application root. If that fails, it builds a job whose tool group holds a single
 * CogInputImageTool. Every job gets a fresh GUID name, and saving stores the serialized job as
 * CDATA.
 */
using System;
using System.Xml.Linq;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.QuickBuild;
using Cognex.VisionPro.QuickBuild.Implementation;
using Cognex.VisionPro.ToolGroup;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using Cognex.VisionPro;

namespace DALMELIO.CognexExt.Models.Atoms
{
    public class AtomSnapCogJobSetting : AtomInputSettingBase
	{
        /// <summary>
        /// Shared by all settings and created on first construction.
        /// </summary>
        public static CogJobManager JobManager { get; set; } = null;
        public const string SegJob = "Job";
        public const string SegEVRINEXFilePath = "..\\etc\\Plugins\\Cognex\\SnapCogJob\\CogJob.evrinex";
        /// <summary>
        /// Guards manager creation and every JobAdd or JobRemove, including the one in
        /// AtomSnapCogJob.Dispose.
        /// </summary>
        public static object LockObject = new object();
        public AtomSnapCogJobSetting()
        {
			lock (LockObject)
			{
                if (JobManager == null)
                {
                    JobManager = new CogJobManager();
                }
            }
			try
			{
				// The relative path is combined with RootPath, e.g. it resolves to a sibling etc
				// folder under the root's parent.
				string evrinexPath = System.IO.Path.Combine(ServiceManager.RootPath, SegEVRINEXFilePath);
				Job = CogSerializerHelper.LoadObjectFromFile(evrinexPath) as CogJob;
                // A unique name per instance; AtomSnapCogJob.Dispose removes the job from the
                // manager by this name.
                Job.Name = Guid.NewGuid().ToString();
            }
			catch
			{
                // Reached when loading fails or the loaded object is not a CogJob, since `as` then
                // yields null and setting Name throws.
                Job = new CogJob { Name = Guid.NewGuid().ToString() };
                CogToolGroup tools = new CogToolGroup();
                // Gives the tool-group-with-input-image-tool-first layout that
                // AtomSnapCogJob.DoRun requires.
                tools.Tools.Add(new CogInputImageTool());
                Job.VisionTool = tools;
            }
            lock (LockObject)
            {
                JobManager.JobAdd(Job);
            }
        }

        public CogJob Job { get; set; }

        protected override void DoDeserialize(XElement ele)
        {
            lock (LockObject)
            {
                // The current job leaves the manager before its replacement is added.
                JobManager.JobRemove(Job);
            }
            // Expects the first node of the Job element to be the CDATA section that DoSerialize
            // writes.
            var dataEle = ele.Element(SegJob).FirstNode as XCData;
            string info = dataEle.Value;
            Job = CogSerializerHelper.LoadObjectFromString(info, CogSerializationOptionsConstants.None) as CogJob;
            // Renamed after loading, so loading the same XML into several settings still gives
            // unique names in the shared manager.
            Job.Name = Guid.NewGuid().ToString();
            lock (LockObject)
            {
                JobManager.JobAdd(Job);
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement("Setting");
            // Uses the same None options as DoDeserialize, so the string round-trips.
            var info = CogSerializerHelper.SaveObjectToString(Job, CogSerializationOptionsConstants.None);
            XElement jobEle = new XElement(SegJob, new XCData(info));
            ele.Add(jobEle);
            return ele;
        }
    }
}
