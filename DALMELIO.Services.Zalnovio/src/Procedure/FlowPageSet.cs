/*
 * Holds the main flow page, the list of pages searched for ownership, and lazily created virtual
 * atoms. MainPage is created once, and RestChildPage resets ChildPages to contain just it; lookups
 * walk ChildPages in order and return the first match. Save writes the main page to its own .page
 * file under a fixed subfolder and returns an index element, which Load reads back to deserialize
 * the page. Reset clears the main page, rebuilds ChildPages and disposes the cached virtual atoms,
 * so the next request creates new ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure;

public class FlowPageSet : IFlowPageSet
{
	public const string SegFlowPageSet = "FlowPageSet";
	/// <summary>
	/// Subfolder, relative to the given project folder, where page files are written; Save records
	/// it in the index element.
	/// </summary>
	const string SegFlowPage = @"Config\FlowAndTool\Flow\MainFlow";
	const string SegMainPage = "MainPage";
	const string SegChildPages = "ChildPages";
	const string SegChildPage = "ChildPage";
	const string SegSubFolder = "SubFolder";
	const string SegPageFileExtension = ".page";
	/// <summary>
	/// Id and sequence of the virtual group atom; GetOwnerPage maps this id to MainPage as a last
	/// resort.
	/// </summary>
	public const string VirtualGroupAtomID = "ATOM_2147483647";
	public const int VirtualGroupAtomSeq = int.MaxValue;


	/// <summary>
	/// 主界面
	/// </summary>
	public IFlowPage MainPage { get; }

	/// <summary>
	/// 子界面
	/// </summary>
	public NotificationList<IFlowPage> ChildPages { get; }

	/// <summary>
	/// 移除所有的子界面
	/// </summary>
	public void RestChildPage()
	{
		// After this call ChildPages holds exactly one entry, MainPage.
		ChildPages.Clear();
		ChildPages.Add(MainPage);
	}


	/// <summary>
	/// 目前只有Atom类型代表虚拟算子当中用到的虚拟atom
	/// 这些虚拟atom默认不在toolboxservice
	/// 虚拟算子目前在框架自动添加算子模块中会用到
	/// </summary>
	private Dictionary<VirtualAtomType, IAtom> VirtualAtoms = [];
	public FlowPageSet()
	{
		MainPage = new FlowPage("Main");
		ChildPages = new NotificationList<IFlowPage>(capacity: 4);
		// MainPage must exist before this call, which adds it to the freshly created list.
		RestChildPage();
	}

	/// <summary>
	/// 获取界面的文件名
	/// </summary>
	/// <param name="pageName"></param>
	/// <returns></returns>
	private string GetPageFileName(string pageName)
	{
		// The page name is used unchanged, so a page named "Main" is stored as Main.page.
		return pageName;
	}

	public XElement Save(string folder)
	{
		// For a folder P the main page goes to P\Config\FlowAndTool\Flow\MainFlow\Main.page; the
		// directory is created if missing.
		string xmlfolder = System.IO.Path.Combine(folder, SegFlowPage);
		if (!System.IO.Directory.Exists(xmlfolder))
		{
			System.IO.Directory.CreateDirectory(xmlfolder);
		}
		var root = new XElement(SegFlowPageSet);
		// Only MainPage is written to disk; the returned element records the subfolder and file
		// name that Load needs.
		root.SetAttributeValue(SegSubFolder, SegFlowPage);
		var mainPageFileName = GetPageFileName(MainPage.Name);
		root.Add(new XElement(SegMainPage, mainPageFileName));
		var mainFileFullName = System.IO.Path.Combine(xmlfolder, mainPageFileName + SegPageFileExtension);
		var element = MainPage.Serialize();
		XmlHelper.SaveToDiskDirectly(element, mainFileFullName);
		return root;
	}

	public void Load(string folder, XElement ele)
	{
		// The running service is stopped before the page contents are replaced.
		ServiceManager.Instance.GetService<IZalnovioService>().Stop();
		// Attribute and Element are read without null checks, so an index element lacking
		// SubFolder or MainPage throws.
		var subFolder = ele.Attribute(SegSubFolder).Value;
		var flowPageFolder = Path.Combine(folder, subFolder);
		//MainPage
		var mainPageFileName = ele.Element(SegMainPage).Value;
		var mainFileFullName = Path.Combine(flowPageFolder, mainPageFileName + SegPageFileExtension);
		var mainPageElement = XElement.Load(mainFileFullName);
		MainPage.Deserialize(mainPageElement);
		var progressService = ServiceManager.Instance.GetService<IWizardManager>();
		progressService.UpdateProgress($"{TranslateHelper.Translate("ZalnovioLoad.StartBuild")}", progressService.State.ProgressValue);
		// Prebuild and Validate run only when this debug setting is "1"; the default is "0".
		if (ResourceManager.AppSettings("FactoryDebug", "EnableColorSwatch", "0") == "1")
		{
			ProcessSetConnectorService.Instance.Prebuild();
			ProcessSetConnectorService.Instance.Validate();
		}
		// The progress value advances by one between the start and end messages.
		progressService.UpdateProgress($"{TranslateHelper.Translate("ZalnovioLoad.EndBuild")}", progressService.State.ProgressValue + 1);
	}

	public void Reset()
	{
		(MainPage as FlowPage)?.Reset();
		if (!ChildPages.Contains(MainPage))
		{
			ChildPages.Add(MainPage);
		}
		RestChildPage();
		// Disposable cached virtual atoms are disposed, then the cache is emptied so
		// GetVirtualGroupModuleAtom recreates them on next use.
		VirtualAtoms.Foreach(x =>
		{
			if (x.Value is IDisposable atom)
				atom.Dispose();
		});
		VirtualAtoms.Clear();
	}

	public IFlowPage GetOwnerPage(IAtom atom)
	{
		if (atom != null)
		{
			foreach (var page in ChildPages)
			{
				// A branch node is first matched through a branch start whose Nodes contain the
				// same Id, then by a direct Id match.
				if (atom is IAtomBranchNode)
				{
					if (page.Atoms.FirstOrDefault(a => a is IAtomBranchStart end && end.Nodes.Any(n => n.Id == atom.Id)) != null)
						return page;
				}
				if (page.Atoms.FirstOrDefault(a => a.Id.Equals(atom.Id)) != null)
					return page;
			}
			// Atoms found in no child page are looked up through the algorithm container service;
			// only after that does the virtual group atom fall back to MainPage.
			var algoCntrPage = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlowPage(atom);
			if (algoCntrPage != null)
			{
				return algoCntrPage;
			}
			if(atom is IAtomGroup && atom.Id==VirtualGroupAtomID)
			{
				return this.MainPage;
			}
		}

		// Null atoms and unmatched atoms give null.
		return null;
	}

	public IFlowPage GetOwnerPage(IConnector connector)
	{
		foreach (var page in ChildPages)
		{
			// Matching uses Equals, and the first page in ChildPages holding the connector wins.
			if (page.Connectors.FirstOrDefault(c => c.Equals(connector)) != null)
				return page;
		}
		return null;
	}

	public IFlowPage GetOwnerPage(INote note)
	{
		foreach (var page in ChildPages)
		{
			if (page.Notes.FirstOrDefault(n => n.Equals(note)) != null)
				return page;
		}
		return null;
	}

	public IAtom GetAtom(string atomId)
	{
		// Null or empty ids give null; otherwise the first atom with an equal Id, in ChildPages
		// order, is returned.
		if (string.IsNullOrEmpty(atomId))
			return null;
		foreach (var page in ChildPages)
		{
			var atom = page.Atoms.FirstOrDefault(a => a.Id.Equals(atomId));
			if (atom != null)
				return atom;
		}
		return null;
	}


	public void InitVirtualAtom()
	{
		try
		{
			GetVirtualGroupModuleAtom();

		}
		catch (System.Exception ex)
		{
			// Creation errors are logged rather than thrown, so startup continues and a later
			// GetVirtualAtom call tries creation again.
			Logger.WriteLineError(ex.ToString());
		}
	}
	public IAtom GetVirtualAtom(VirtualAtomType virtualAtomType)
	{
		// Only the group module type is supported; other types return null.
		if (virtualAtomType == VirtualAtomType.VirtualGroupModuleAtom)
		{
			return GetVirtualGroupModuleAtom();
		}
		return null;
	}
	#region VirtualGroupModule Analysis	
	private IAtom GetVirtualGroupModuleAtom()
	{
		// The atom is built once from the "Module.ModuleIdoc" toolbox entry with the fixed virtual
		// id and sequence, then cached; OnAdded runs only at creation.
		if (VirtualAtoms.ContainsKey(VirtualAtomType.VirtualGroupModuleAtom))
		{
			return VirtualAtoms[VirtualAtomType.VirtualGroupModuleAtom];
		}
		var toolInfo = ServiceManager.Instance.GetService<IToolBoxService>().GetToolInfo("Module.ModuleIdoc");
		var algorithmItem = ServiceManager.Instance.GetService<IAtomFactoryManager>()
			.Create(toolInfo, 0, 0, VirtualGroupAtomID, VirtualGroupAtomSeq);
		algorithmItem.OnAdded();
		VirtualAtoms[VirtualAtomType.VirtualGroupModuleAtom] = algorithmItem;
		return algorithmItem;
	}
	#endregion
}
