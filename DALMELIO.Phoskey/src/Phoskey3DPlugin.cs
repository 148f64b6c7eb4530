/*
 * Registers the Phoskey 3D camera with the host's device services when the plugin is initialized.
 * It adds a creator keyed by device name, a view model creator for the device class, and a driver
 * check that calls the SDK initializer through Phoskey3DHelper.HasDriver. IsInitialized becomes
 * true only after all three registrations have run without throwing.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;


namespace DALMELIO.Phoskey
{
	public class Phoskey3DPlugin : IPlugin
	{
		public bool IsInitialized { get; private set; }

		public int GetVersion()
		{
			return 1;
		}
		private const string PluginName = "Phoskey3D";


		public void Initialize()
		{
			IThemeManager IThemeManager = ServiceManager.Instance.GetService<IThemeManager>();


			IDeviceFactoryManager IDeviceFactoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
			IDeviceViewModelCreatorFactory deviceVmCreatorFactory = IDeviceFactoryManager.DeviceVMCreatorFactory;
			IDeviceDriverManager deviceDriverManager = IDeviceFactoryManager.DeviceDriverManager;


			// The "3D.Phoskey" key must match the name the host uses to create this device type;
			// the lambda ignores its argument.
			IDeviceFactoryManager.RegisterCreator("3D.Phoskey", (string x) => new Camera3DPhoskey());


			// The view model creator casts the device to ICamera3D, so any device passed in that
			// does not implement it throws InvalidCastException.
			deviceVmCreatorFactory.RegisterViewModelCreator(typeof(Camera3DPhoskey), (IDevice device) => new Camera3DPhoskeyViewModel((ICamera3D)device));


			//驱动加载情况
			deviceDriverManager.Register(DeviceTypeEnum.Camera3DPhoskey, (DeviceTypeEnum d) => Phoskey3DHelper.HasDriver);


			this.IsInitialized = true;
		}

		public void Uinitialize()
		{

		}



	}
}
