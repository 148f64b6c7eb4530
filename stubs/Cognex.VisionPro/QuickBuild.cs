// Stand-in for the outside vision library (Cognex.VisionPro.QuickBuild and .ToolGroup): the job
// manager, jobs (an acquisition followed by a tool group), the tool group and the job's edit form,
// written from their callers. No job runs: a job's image comes from its acquisition FIFO and there
// is no camera, so running a job ends at once with an acquisition error; the manager holds its
// jobs by name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ToolBlock;

namespace Cognex.VisionPro.ToolGroup
{
    /// <summary>Runs its tools one after another.</summary>
    [Serializable]
    public class CogToolGroup : CogToolBase
    {
        private CogToolCollection _tools = new CogToolCollection();

        public CogToolGroup() { }
        protected CogToolGroup(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public CogToolCollection Tools => _tools;

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            var result = CogToolResultConstants.Accept;
            foreach (ICogTool tool in _tools)
            {
                tool.Run();
                if (tool.RunStatus.Result > result)
                {
                    result = tool.RunStatus.Result;
                    message = tool.Name + ": " + tool.RunStatus.Message;
                }
            }
            return result;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }
}

namespace Cognex.VisionPro.QuickBuild
{
    public delegate void CogJobActionEventHandler(object sender, CogJobActionEventArgs e);

    public delegate void CogJobErrorEventHandler(object sender, CogJobErrorEventArgs e);

    /// <summary>Sent by a job for an action (a run, an image).</summary>
    public class CogJobActionEventArgs : EventArgs
    {
        public CogJobActionEventArgs(string name)
        {
            Name = name;
        }

        /// <summary>Name of the job.</summary>
        public string Name { get; }
    }

    /// <summary>Sent by a job that failed; Name says what failed.</summary>
    public class CogJobErrorEventArgs : EventArgs
    {
        public CogJobErrorEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>The first tool of a job's tool group: holds the acquired image.</summary>
    [Serializable]
    public class CogInputImageTool : CogToolBase
    {
        public CogInputImageTool() { }
        protected CogInputImageTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogImage OutputImage => InputImage;

        protected override CogToolResultConstants InternalRun(ref string message) => CogToolResultConstants.Accept;

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>
    /// A job: acquires an image through its acquisition FIFO and runs its vision tool on it. There
    /// is no camera, so a run fails with AcquisitionError ("no acquisition FIFO").
    /// </summary>
    [Serializable]
    public class CogJob : CogSerializableChangedEventBase
    {
        [field: NonSerialized] public event CogJobActionEventHandler Ran;
        [field: NonSerialized] public event CogJobActionEventHandler ImageAvailable;
        [field: NonSerialized] public event CogJobErrorEventHandler AcquisitionError;
        [field: NonSerialized] public event CogJobErrorEventHandler AcquisitionTimeout;

        public CogJob() { }
        protected CogJob(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public string Name { get; set; } = "";
        public ICogTool VisionTool { get; set; }

        [NonSerialized]
        private ICogAcqFifo _acqFifo;

        public ICogAcqFifo AcqFifo { get => _acqFifo; set => _acqFifo = value; }

        public bool Running { get; private set; }

        /// <summary>Runs the job once: acquires, hands the image to the first tool, runs the vision tool.</summary>
        public void Run()
        {
            if (_acqFifo == null)
            {
                AcquisitionError?.Invoke(this, new CogJobErrorEventArgs("No acquisition FIFO: there is no camera."));
                return;
            }
            Running = true;
            try
            {
                var image = _acqFifo.Acquire(out int _);
                if (VisionTool is ToolGroup.CogToolGroup group && group.Tools.Count > 0 && group.Tools[0] is CogInputImageTool input)
                    input.InputImage = image;
                ImageAvailable?.Invoke(this, new CogJobActionEventArgs(Name));
                VisionTool?.Run();
                Ran?.Invoke(this, new CogJobActionEventArgs(Name));
            }
            catch (CogException ex)
            {
                AcquisitionError?.Invoke(this, new CogJobErrorEventArgs(ex.Message));
            }
            finally
            {
                Running = false;
            }
        }

        public void Stop()
        {
            Running = false;
        }

        public void Shutdown()
        {
            Running = false;
        }
    }

    /// <summary>Holds the jobs by name; it starts none of them.</summary>
    public class CogJobManager
    {
        private readonly List<CogJob> _jobs = new List<CogJob>();

        public int JobCount => _jobs.Count;

        public CogJob Job(string name) => _jobs.Find(j => j.Name == name);

        public void JobAdd(CogJob job)
        {
            if (job == null) throw new ArgumentNullException(nameof(job));
            if (Job(job.Name) != null) throw new CogException("A job named " + job.Name + " is already in the manager.");
            _jobs.Add(job);
        }

        public void JobRemove(CogJob job)
        {
            _jobs.Remove(job);
        }

        public void JobRemove(string name)
        {
            _jobs.RemoveAll(j => j.Name == name);
        }

        /// <summary>Stops every job (none runs on its own here).</summary>
        public void Stop()
        {
            foreach (var job in _jobs) job.Stop();
        }

        public void Shutdown()
        {
            foreach (var job in _jobs) job.Shutdown();
            _jobs.Clear();
        }
    }

    /// <summary>Edit form of a job: shows the job's vision tool when it is a tool block.</summary>
    public class CogJobForm : Form
    {
        private readonly CogToolBlockEditV2 _edit = new CogToolBlockEditV2 { Dock = DockStyle.Fill };
        private CogJob _subject;

        public CogJobForm(bool showToolBar)
        {
            Text = "Job";
            Controls.Add(_edit);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CogJob Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                _edit.Subject = value?.VisionTool as CogToolBlock;
                Text = value?.Name ?? "Job";
            }
        }
    }
}

namespace Cognex.VisionPro.QuickBuild.Implementation { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.QuickBuild.Implementation.Internal { internal static class NamespaceMarker { } }
