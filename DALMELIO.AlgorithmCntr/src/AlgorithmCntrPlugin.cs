/*
 * Registers this plugin's atom types and their setting view models with shared services when
 * Initialize runs. It first adds a XAML resource dictionary to the theme manager under the key
 * "VPAlgorithm". It then registers a creator lambda on the atom factory for each atom key, and
 * maps several atom types to setting view model creators, some with a data template key. The
 * container atom is registered under two keys, so both keys build the same type, and the outcome
 * of those registrations is written to the log. IsInitialized becomes true only after every
 * registration call has returned.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.AlgorithmCntr.Models.Atoms;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using System.Collections.Generic;

namespace DALMELIO.AlgorithmCntr
{
	public class AlgorithmCntrPlugin : IPlugin
	{
		/// <summary>
		/// Set to true only as the last step of Initialize, so it stays false if any registration
		/// throws.
		/// </summary>
		public bool IsInitialized { get; private set; }

		/// <summary>
		/// Fixed at 1; nothing else in the class varies it.
		/// </summary>
		public int GetVersion()
		{
			return 1;
		}

		public void Initialize()
		{
			// The pack URI names a resource dictionary inside this assembly, added to the theme
			// manager under the plugin key "VPAlgorithm".
			ServiceManager.Instance.GetService<IThemeManager>()
				.AddPluginResources("VPAlgorithm", new List<Uri>{new Uri("pack://application:,,,/DALMELIO.AlgorithmCntr;component/Resources/Specific.xaml", UriKind.RelativeOrAbsolute) });

			#region Plugin Structure
			//AtomFactory
			IAtomFactoryManager atomFactory = ServiceManager.Instance.GetService<IAtomFactoryManager>();
			// Setting view model creators go through the factory exposed by the atom factory
			// manager, so atom creation and setting view models share one manager.
			IAtomSettingViewModelCreatorFactory atomSettingVMCreatorFactory = atomFactory.AtomSettingVMCreatorFactory;

			atomFactory.RegisterCreator("Algorithm.AlgorithmGroup", (s) =>
			{
				// Each creator ignores its argument s and returns a fresh atom on every call.
				return new AtomAlgoCntr();
			});

			// The check only logs; a failed registration does not stop initialization.
			if (!atomFactory.IsRegistered("Algorithm.AlgorithmGroup"))
			{
				Logger.ForceWriteLine("1 Algorithm.AlgorithmGroup is not registered, please check the plugin initialization code.");
			}
			else
			{
				Logger.ForceWriteLine("1 Algorithm.AlgorithmGroup is registered successfully.");
			}

			//As Module.AlgorithmGroup which compatible with alpha
			atomFactory.RegisterCreator("Module.AlgorithmGroup", (s) =>
			{
				// Same type as under "Algorithm.AlgorithmGroup", so either key produces an
				// AtomAlgoCntr.
				return new AtomAlgoCntr();
			});

			if (!atomFactory.IsRegistered("Module.AlgorithmGroup"))
			{
				Logger.ForceWriteLine("2 Module.AlgorithmGroup is not registered, please check the plugin initialization code.");
			}
			else
			{
				Logger.ForceWriteLine("2 Module.AlgorithmGroup is registered successfully.");

			}
			// Re-checks the first key after the second registration and logs only on failure; the
			// leading "1" or "2" in each message shows which checkpoint wrote it.
			if (!atomFactory.IsRegistered("Algorithm.AlgorithmGroup"))
			{
				Logger.ForceWriteLine("2 Algorithm.AlgorithmGroup is not registered, please check the plugin initialization code.");
			}

			//Logic command
			atomFactory.RegisterCreator("Logic.AlgoIF", (s) =>
			{
				// Of the logic atoms, only IF, ELSEIF, Loop and Switch get setting view models
				// below; Else, Break, Group, FlowRoot and Case have none here.
				return new AtomAlgoLogicIF();
			});

			atomFactory.RegisterCreator("Logic.AlgoELSEIF", (s) =>
			{
				return new AtomAlgoLogicElseIf();
			});

			atomFactory.RegisterCreator("Logic.AlgoELSE", (s) =>
			{
				return new AtomAlgoLogicElse();
			});

			atomFactory.RegisterCreator("Logic.AlgoLoop", (s) =>
			{
				return new AtomAlgoLogicLoop();
			});

			atomFactory.RegisterCreator("Logic.AlgoBreak", (s) =>
			{
				return new AtomAlgoLogicBreak();
			});

			atomFactory.RegisterCreator("Logic.AlgoGroup", (s) =>
			{
				return new AtomAlgoLogicGroup();
			});

			atomFactory.RegisterCreator("Logic.AlgoSwitch", (s) =>
			{
				return new AtomAlgoLogicSwitch();
			});

			atomFactory.RegisterCreator("Auto.ChildFlowRunner", (s) =>
			{
				return new AtomChildFlowRunner();
			});

			atomFactory.RegisterCreator("Auto.FlowRoot", (s) =>
			{
				return new AtomAlgoFlowRoot();
			});

			atomFactory.RegisterCreator("Auto.AlgoCase", (s) =>
			{
				return new AtomAlgoLogicCase();
			});

			atomFactory.RegisterCreator("Utility.AlgoWriteVariable", (s) =>
			{
				return new AtomAlgoWriteVariable();
			});

			//As View and AtomViewModel
			atomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomAlgoCntr),
				(atom) =>
				{
					// The second lambda returns the resource key of the data template for this
					// atom's settings; the IF, ELSEIF and Loop registrations pass no such lambda.
					return new AtomAlgoCntrViewModel(atom);
				},
				(atom) =>
				{
					return "AtomSetting.AtomAlgoCntr.DataTemplate";
				});

			atomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomAlgoLogicIF),
				(atom) =>
				{
					return new AtomAlgoLogicIFViewModel(atom);
				});

			atomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomAlgoLogicElseIf),
				(atom) =>
				{
					// ELSEIF reuses the IF setting view model.
					return new AtomAlgoLogicIFViewModel(atom);
				});

			atomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomAlgoLogicLoop),
				(atom) =>
				{
					return new AtomAlgoLogicLoopViewModel(atom);
				});

			atomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomChildFlowRunner),
				(atom) =>
				{
					return new AtomChildFlowRunnerViewModel(atom);
				}, (atom) =>
				{
					return "AtomSetting.AtomCFRunner.DataTemplate";
				});

			atomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomAlgoLogicSwitch),
				(atom) =>
				{
					return new AtomAlgoLogicSwitchViewModel(atom);
				}, (atom) =>
				{
					return "AtomSetting.AtomAlgoSwitch.DataTemplate";
				});

			//As View and AtomViewModel
			atomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomAlgoWriteVariable),
				(atom) =>
				{
					return new AtomAlgoWriteVariableViewModel(atom);
				}, (atom) =>
				{
					return "AtomSetting.AtomAlgoWriteVariable.DataTemplate";
				});


			#endregion

			IsInitialized = true;
		}

		/// <summary>
		/// Empty: registrations stay in the factories and IsInitialized is not reset.
		/// </summary>
		public void Uinitialize()
		{
		}

 
	}
}
