/*
 * Discovers cameras through CLC_CSystem and answers lookups against the last discovery result. The
 * found camera handles are kept in m_DeviceList and their descriptions in m_DeviceInfoList. Each
 * enumerate call clears both lists and reruns discovery over all interface types. The filtering
 * overloads then drop cameras whose type bit (USB 1, GigE 2, CameraLink 4, GenTL 8) does not match
 * the given mask. The index-, key- and name-based methods read m_DeviceList, so they see only the
 * latest enumeration and find nothing before the first one. The idx-based queries wrap the chosen
 * handle in a temporary GigE or USB camera or interface object and dispose it once read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DeviceType = System.UInt32;
using Melnonex.LConv;

namespace ThridLibray
{
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    class EnumeratorEx : IEnumerator
    {
        /// <summary>
        /// Camera handles from the most recent discovery, after any filtering. A handle's position
        /// here is the idx every index-based method expects and the Index stored in its DeviceInfo.
        /// </summary>
        List<Melnonex.LConv.CLC_Camera> m_DeviceList = new List<Melnonex.LConv.CLC_Camera>();
        /// <summary>
        /// DeviceInfo objects built by the last enumeration. getDeviceInfoByKey searches this list,
        /// not the live handles.
        /// </summary>
        List<IDeviceInfo> m_DeviceInfoList = new List<IDeviceInfo>();

        /// <summary>
        /// Unfiltered discovery. Returns a new list that is empty when discovery reports failure or
        /// finds nothing. Each item is also cached in m_DeviceInfoList.
        /// </summary>
        public virtual List<IDeviceInfo> EnumerateDevicesList()
        {
            List<IDeviceInfo> deviceList = new List<IDeviceInfo>();
            try
            {
                // Both caches are cleared before discovery, so results from an earlier run never
                // mix with this one, even if discovery fails.
                m_DeviceList.Clear();
                m_DeviceInfoList.Clear();

                CLC_CSystem system = new CLC_CSystem();
                // Because m_DeviceList is passed by ref, discovery can fill or replace it.
                bool result = system.discovery(ref m_DeviceList, InterfaceType.INTERFACE_TYPE_ALL);

                if ((result == true) && (m_DeviceList.Count > 0))
                {
                    DeviceInfo info;
                    foreach (Melnonex.LConv.CLC_Camera camera in m_DeviceList)
                    {
                        info = new DeviceInfo();
                        info.Name = camera.getName();  
                        info.Key = camera.getKey();  
                        info.Vendor = camera.getVendor();   
                        info.Model = camera.getModel();    
                        info.Version = camera.getVersion();    
                        info.SerialNumber = camera.getSerialNumber();  
                        info.DeviceType = camera.getType(); 
                        // DeviceType keeps the raw type value. DeviceTypeEx holds the single-bit
                        // mask derived from it by CameraType2DeviceType.
                        CameraType type = (CameraType)camera.getType();    
                        info.DeviceTypeEx = CameraType2DeviceType(type); 
                        info.ManufactureInfo = camera.getManufactureInfo();
                        // IndexOf gives the camera's list position, which matches the idx expected
                        // by GetDeviceByIndex and the Gige and Usb info methods.
                        info.Index = m_DeviceList.IndexOf(camera);

                        deviceList.Add(info);
                        m_DeviceInfoList.Add(info);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Show rethrows, so a discovery error reaches the caller as a plain Exception
                // instead of an empty list.
                Catcher.Show(e); 
            }

            return deviceList;
        }

        /// <summary>
        /// Works like the unfiltered overload, but first removes cameras whose type bit shares no
        /// bit with nDeviceType. Mask 3 keeps USB (1) and GigE (2) and drops CameraLink (4). Mask 0
        /// removes every camera.
        /// </summary>
        public virtual List<IDeviceInfo> EnumerateDevicesList(UInt32 nDeviceType)
        {
            List<IDeviceInfo> deviceList = new List<IDeviceInfo>();

            try
            {
                m_DeviceList.Clear();
                m_DeviceInfoList.Clear();

                CLC_CSystem system = new CLC_CSystem();
                bool result = system.discovery(ref m_DeviceList, InterfaceType.INTERFACE_TYPE_ALL);

                if ((result == true) && (m_DeviceList.Count > 0))
                {
                    //filte
                    int i = 0;
                    CLC_Camera iCamera;
                    UInt32 tmptype;
                    // i advances only when a camera is kept, because Remove shifts the next camera
                    // into slot i. For [USB, CL, GigE] with mask 3, slot 1 is removed and GigE
                    // moves into slot 1 and is then tested.
                    while (i < m_DeviceList.Count)
                    {
                        iCamera = m_DeviceList[i];
                        tmptype = CameraType2DeviceType((CameraType)iCamera.getType());
                        if ((tmptype & nDeviceType) == 0)
                        {
                            m_DeviceList.Remove(iCamera);
                        }
                        else
                        {
                            i++;
                        }
                    }

                    DeviceInfo info;
                    foreach (Melnonex.LConv.CLC_Camera camera in m_DeviceList)
                    {
                        info = new DeviceInfo();
                        info.Name = camera.getName(); 
                        info.Key = camera.getKey();  
                        info.Vendor = camera.getVendor();   
                        info.Model = camera.getModel();     
                        info.Version = camera.getVersion();     
                        info.SerialNumber = camera.getSerialNumber();  
                        info.DeviceType = camera.getType(); 
                        info.DeviceTypeEx = CameraType2DeviceType((CameraType)camera.getType());    
                        info.ManufactureInfo = camera.getManufactureInfo();
                        // The index is taken after filtering, so it refers to positions in the
                        // filtered m_DeviceList.
                        info.Index = m_DeviceList.IndexOf(camera);

                        deviceList.Add(info);
                        m_DeviceInfoList.Add(info);
                    }
                }
            }
            catch (System.Exception e)
            {
                Catcher.Show(e); 
            }

            return deviceList;
        }

        /// <summary>
        /// Returns null, not an empty array, when discovery fails or finds no camera. Otherwise it
        /// returns one DeviceInfo per camera, stored at the camera's list position.
        /// </summary>
        public virtual IDeviceInfo[] EnumerateDevicesArray()
        {
            IDeviceInfo[] deviceArray = null;
            try
            {
                m_DeviceList.Clear();
                m_DeviceInfoList.Clear();

                CLC_CSystem system = new CLC_CSystem();
                bool result = system.discovery(ref m_DeviceList, InterfaceType.INTERFACE_TYPE_ALL);

                if ((result == true) && (m_DeviceList.Count > 0))
                {
                    deviceArray = new DeviceInfo[m_DeviceList.Count];
                    int i;
                    CameraType tmptype;
                    foreach (Melnonex.LConv.CLC_Camera camera in m_DeviceList)
                    {
                        i = m_DeviceList.IndexOf(camera);

                        deviceArray[i] = new DeviceInfo();
                        deviceArray[i].Name = camera.getName(); 
                        deviceArray[i].Key = camera.getKey();          
                        deviceArray[i].Vendor = camera.getVendor();        
                        deviceArray[i].Model = camera.getModel();  
                        deviceArray[i].Version = camera.getVersion(); 
                        deviceArray[i].SerialNumber = camera.getSerialNumber();     
                        deviceArray[i].DeviceType = camera.getType();  
                        tmptype = (CameraType)camera.getType();    
                        deviceArray[i].DeviceTypeEx = CameraType2DeviceType(tmptype); 
                        deviceArray[i].ManufactureInfo = camera.getManufactureInfo();
                        
                        // Index equals the array slot, which is also the camera's position in
                        // m_DeviceList.
                        deviceArray[i].Index = i;
                        m_DeviceInfoList.Add(deviceArray[i]);
                    }
                }
            }
            catch (System.Exception e)
            {
                Catcher.Show(e); 
            }

            return deviceArray;
        }

        /// <summary>
        /// Filters like the list overload. The null-versus-array decision is made before filtering,
        /// so a mask that removes every camera yields an empty array, not null.
        /// </summary>
        public virtual IDeviceInfo[] EnumerateDevicesArray(UInt32 nDeviceType)
        {
            IDeviceInfo[] deviceArray = null;

            try
            {
                m_DeviceList.Clear();
                m_DeviceInfoList.Clear();

                CLC_CSystem system = new CLC_CSystem();
                bool result = system.discovery(ref m_DeviceList, InterfaceType.INTERFACE_TYPE_ALL);

                if ((result == true) && (m_DeviceList.Count > 0))
                {
                    //filte
                    int j = 0;
                    CLC_Camera iCamera;
                    UInt32 tmptype;
                    // j advances only for kept cameras, because Remove shifts the following one
                    // into slot j.
                    while (j < m_DeviceList.Count)
                    {
                        iCamera = m_DeviceList[j];
                        tmptype = CameraType2DeviceType((CameraType)iCamera.getType());
                        if ((tmptype & nDeviceType) == 0)
                        {
                            m_DeviceList.Remove(iCamera);
                        }
                        else
                        {
                            j++;
                        }
                    }

                    deviceArray = new DeviceInfo[m_DeviceList.Count];
                    int i;
                    foreach (Melnonex.LConv.CLC_Camera camera in m_DeviceList)
                    {
                        i = m_DeviceList.IndexOf(camera);

                        deviceArray[i] = new DeviceInfo();
                        deviceArray[i].Name = camera.getName();    	                 	                 
                        deviceArray[i].Key = camera.getKey();      		         
                        deviceArray[i].Vendor = camera.getVendor(); 	 	         
                        deviceArray[i].Model = camera.getModel();   	         
                        deviceArray[i].Version = camera.getVersion(); 	         
                        deviceArray[i].SerialNumber = camera.getSerialNumber();	 
                        deviceArray[i].DeviceType = camera.getType();	 
                        deviceArray[i].DeviceTypeEx = CameraType2DeviceType((CameraType)camera.getType()); 
                        deviceArray[i].ManufactureInfo = camera.getManufactureInfo();
                        deviceArray[i].Index = i;
                        m_DeviceInfoList.Add(deviceArray[i]);
                    }
                }
            }
            catch (System.Exception e)
            {
                Catcher.Show(e); 
            }
            return deviceArray;
        }

        /// <summary>
        /// Searches only the cached DeviceInfo list from the last enumeration, using ordinal string
        /// equality. The loop does not stop at a match, so with duplicate keys the last one wins.
        /// No match returns null.
        /// </summary>
        public virtual IDeviceInfo getDeviceInfoByKey(string strKey)
        {
            IDeviceInfo device = null;

            for (int i = 0; i < m_DeviceInfoList.Count; i++)
            {
                if (strKey == m_DeviceInfoList[i].Key)
                {
                    device = m_DeviceInfoList[i];
                }
            }

            return device;
        }

        #region IEnumerator Members

        /// <summary>
        /// This method has no try block, so in strict mode the ArgumentOutOfRangeException reaches
        /// the caller directly rather than through Catcher.Show. In lenient mode an out-of-range
        /// idx returns null. Each call wraps the handle in a new Device.
        /// </summary>
        public IDevice GetDeviceByIndex(int idx)
        {
            Device device = null;

            if (idx >= 0 && idx < m_DeviceList.Count)
                device = new Device(m_DeviceList[idx]);
            else if (Catcher.bThrowExcption)
            {
                throw new System.ArgumentOutOfRangeException(idx.ToString());
            }

            return device;
        }

        /// <summary>
        /// Compares each live handle's getKey() using culture-sensitive string.CompareTo and
        /// returns a Device for the first match, or null. Exceptions are not routed through
        /// Catcher.Show here.
        /// </summary>
        public IDevice GetDeviceByKey(string key)
        {
            Device device = null;

            foreach (Melnonex.LConv.CLC_Camera item in m_DeviceList)
            {
                if (item.getKey().CompareTo(key) == 0)
                {
                    device = new Device(item);

                    break;
                }
            }

            return device;
        }

        /// <summary>
        /// Views each handle as a GigE camera to read its IP address. Returns a Device for the
        /// first exact CompareTo match, or null when none matches.
        /// </summary>
        public IDevice GetDeviceByGigeIP(string ip)
        {
            Device device = null;

            try
            {
                CLC_GigECamera camera;
                foreach (Melnonex.LConv.CLC_Camera item in m_DeviceList)
                {
                    camera = new CLC_GigECamera(item);
                    // The using block disposes the GigE view on every path out of it, including
                    // the break.
                    using (camera)
                    {
                        if (camera.getIpAddress().CompareTo(ip) == 0)
                        {
                            device = new Device(item);

                            break;
                        }
                        camera.Dispose();
                    }
                    if (device != null)
                    {
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {

                Catcher.Show(e); 
            }

            return device;
        }
        /// <summary>
        /// Reads the MAC, IP, subnet mask and gateway from the GigE interface view of the handle at
        /// idx. The outputs stay empty strings and the result stays false unless idx is in range
        /// and every read succeeds.
        /// </summary>
        public bool GigeInterfaceInfo(int idx, out string macAddress, out string ipAddress, out string subnetMask, out string defaultGateway)
        {
            macAddress = string.Empty;
            ipAddress = string.Empty;
            subnetMask = string.Empty;
            defaultGateway = string.Empty;
            bool ret = false;

            try
            {
                if (idx >= 0 && idx < m_DeviceList.Count)
                {
                    CLC_GigEInterface interface0 = new CLC_GigEInterface(m_DeviceList[idx]);

                    macAddress = interface0.getMacAddress();
                    ipAddress = interface0.getIpAddress();
                    subnetMask = interface0.getSubnetMask();
                    defaultGateway = interface0.getGateway();
                    interface0.Dispose();
                    ret = true;
                }
                else if (Catcher.bThrowExcption)
                {
                    throw new System.ArgumentOutOfRangeException(idx.ToString());
                }
            }
            catch (System.Exception e)
            {
                Catcher.Show(e); 
            }
            return ret;

        }

        /// <summary>
        /// Always returns an object. When idx is out of range in lenient mode, the string fields
        /// stay empty and Index is left unset.
        /// </summary>
        public IGigeInterfaceInfo GigeInterfaceInfo(int idx)
        {
            GigeInterfaceInfo ginfo = new GigeInterfaceInfo();
            ginfo.Description = string.Empty;
            ginfo.IPAddress = string.Empty;
            ginfo.SubnetMask = string.Empty;
            ginfo.GateWay = string.Empty;
            ginfo.MacAddress = string.Empty;

            try
            {
                if (idx >= 0 && idx < m_DeviceList.Count)
                {
                    CLC_GigEInterface interface0 = new CLC_GigEInterface(m_DeviceList[idx]);
                    ginfo.Description = interface0.getDescription();
                    ginfo.IPAddress = interface0.getIpAddress();
                    ginfo.SubnetMask = interface0.getSubnetMask();
                    ginfo.GateWay = interface0.getGateway();
                    ginfo.MacAddress = interface0.getMacAddress();
                    ginfo.Index = idx;
                    interface0.Dispose();
                }
                else if (Catcher.bThrowExcption)
                {

                    throw new System.ArgumentOutOfRangeException(idx.ToString());
                }

            }
            catch (System.Exception e)
            {

                Catcher.Show(e); 
            }

            return ginfo;
        }
        /// <summary>
        /// Has the same shape as the out-parameter GigeInterfaceInfo, but reads the settings
        /// through the CLC_GigECamera view of the handle instead of the interface view.
        /// </summary>
        public bool GigeCameraNetInfo(int idx, out string macAddress, out string ipAddress, out string subnetMask, out string defaultGateway)
        {
            macAddress = string.Empty;
            ipAddress = string.Empty;
            subnetMask = string.Empty;
            defaultGateway = string.Empty;
            bool ret = false;

            try
            {
                if (idx >= 0 && idx < m_DeviceList.Count)
                {
                    CLC_GigECamera camera = new CLC_GigECamera(m_DeviceList[idx]);

                    macAddress = camera.getMacAddress();
                    ipAddress = camera.getIpAddress();
                    subnetMask = camera.getSubnetMask();
                    defaultGateway = camera.getGateway();
                    camera.Dispose();
                    ret = true;
                }
                else if (Catcher.bThrowExcption)
                {

                    throw new System.ArgumentOutOfRangeException(idx.ToString());
                }
            }
            catch (System.Exception e)
            {
                Catcher.Show(e); 
            }
            return ret;
        }

        /// <summary>
        /// Fills the same network fields as GigeCameraNetInfo plus the protocol version and IP
        /// configuration. All strings start empty so an out-of-range idx in lenient mode returns
        /// blanks.
        /// </summary>
        public IGigeDeviceInfo GigeCameraInfo(int idx)
        {
            GigeDeviceInfo ginfo = new GigeDeviceInfo();
            ginfo.IpAddress = string.Empty;
            ginfo.MacAddress = string.Empty;
            ginfo.SubnetMask = string.Empty;
            ginfo.GateWay = string.Empty;
            ginfo.MacAddress = string.Empty;
            ginfo.ProtocolVersion = string.Empty;
            ginfo.IpConfiguration = string.Empty;

            try
            {
                if (idx >= 0 && idx < m_DeviceList.Count)
                {
                    CLC_GigECamera camera = new CLC_GigECamera(m_DeviceList[idx]);
                    ginfo.MacAddress = camera.getMacAddress();
                    ginfo.IpAddress = camera.getIpAddress();
                    ginfo.SubnetMask = camera.getSubnetMask();
                    ginfo.GateWay = camera.getGateway();
                    ginfo.ProtocolVersion = camera.getProtocolVersion();
                    ginfo.IpConfiguration = camera.getIpConfiguration();
                    ginfo.Index = idx;
                    camera.Dispose();
                }
                else if (Catcher.bThrowExcption)
                {
                    throw new System.ArgumentOutOfRangeException(idx.ToString());
                }

            }
            catch (System.Exception e)
            {

                Catcher.Show(e); 
            }

            return ginfo;
        }
        /// <summary>
        /// Passes the three strings unchanged to forceIpAddress and returns its result. False means
        /// either an out-of-range idx in lenient mode or a failed call.
        /// </summary>
        public bool GigeForceIP(int idx, string ipAddress, string subnetMask, string defaultGateway)
        {
            bool result = false;

            try
            {
                if (idx >= 0 && idx < m_DeviceList.Count)
                {
                    CLC_GigECamera camera = new CLC_GigECamera(m_DeviceList[idx]);

                    result = camera.forceIpAddress(ipAddress, subnetMask, defaultGateway);
                    camera.Dispose();

                }
                else if (Catcher.bThrowExcption)
                {
                    throw new System.ArgumentOutOfRangeException(idx.ToString());
                }
            }
            catch (System.Exception e)
            {
                Catcher.Show(e); 
            }
            return result;
        }

        /// <summary>
        /// Reads the USB interface view of the handle at idx: description, IDs, revision and speed.
        /// Out of range in lenient mode returns the empty-string defaults.
        /// </summary>
        public IUsbInterfaceInfo UsbInterfaceInfo(int idx)
        {
            UsbInterfaceInfo uinfo = new UsbInterfaceInfo();
            uinfo.Description = string.Empty;
            uinfo.VendorID = string.Empty;
            uinfo.DeviceID = string.Empty;
            uinfo.SubsystemID = string.Empty;
            uinfo.Revision = string.Empty;
            uinfo.Speed = string.Empty;

            try
            {
                if (idx >= 0 && idx < m_DeviceList.Count)
                {
                    CLC_UsbInterface interface0 = new CLC_UsbInterface(m_DeviceList[idx]);
                    uinfo.Description = interface0.getDescription();
                    uinfo.VendorID = interface0.getVendorID();
                    uinfo.DeviceID = interface0.getDeviceID();
                    uinfo.SubsystemID = interface0.getSubsystemID();
                    uinfo.Revision = interface0.getRevision();
                    uinfo.Speed = interface0.getSpeed();
                    uinfo.Index = idx;
                    interface0.Dispose();
                }
                else if (Catcher.bThrowExcption)
                {
                    throw new System.ArgumentOutOfRangeException(idx.ToString());
                }

            }
            catch (System.Exception e)
            {

                Catcher.Show(e); 
            }

            return uinfo;
        }
        /// <summary>
        /// Reads version, GUID, family, serial, speed and power strings through the CLC_UsbCamera
        /// view of the handle at idx. Out of range in lenient mode returns the pre-filled defaults.
        /// </summary>
        public IUsbDeviceInfo UsbCameraInfo(int idx)
        {
            UsbDeviceInfo uinfo = new UsbDeviceInfo();
            uinfo.ConfigurationValid = string.Empty;
            uinfo.GenCPVersion = string.Empty;
            uinfo.U3VVersion = string.Empty;
            uinfo.DeviceGUID = string.Empty;
            uinfo.FamilyName = string.Empty;
            uinfo.U3VSerialNumber = string.Empty;
            uinfo.isLowSpeedSupported = false;
            uinfo.isFullSpeedSupported = false;
            uinfo.isHighSpeedSupported = false;
            uinfo.isSuperSpeedSupported = false;
            uinfo.Speed = string.Empty;
            uinfo.MaxPower = string.Empty;
            uinfo.isDriverInstalled = false;
            try
            {
                if (idx >= 0 && idx < m_DeviceList.Count)
                {
                    CLC_UsbCamera camera = new CLC_UsbCamera(m_DeviceList[idx]);
                    uinfo.ConfigurationValid = camera.getConfigurationValid();
                    uinfo.GenCPVersion = camera.getGenCPVersion();
                    uinfo.U3VVersion = camera.getU3VVersion();
                    uinfo.DeviceGUID = camera.getDeviceGUID();
                    uinfo.FamilyName = camera.getFamilyName();
                    uinfo.U3VSerialNumber = camera.getU3VSerialNumber();
                    uinfo.isLowSpeedSupported = false;
                    uinfo.isFullSpeedSupported = false;
                    uinfo.isHighSpeedSupported = false;
                    uinfo.isSuperSpeedSupported = false;


                    uinfo.Speed = camera.getSpeed();
                    uinfo.MaxPower = camera.getMaxPower();
                    uinfo.isDriverInstalled = false;
                    uinfo.Index = idx;
                    camera.Dispose();
                }
                else if (Catcher.bThrowExcption)
                {
                    throw new System.ArgumentOutOfRangeException(idx.ToString());
                }

            }
            catch (System.Exception e)
            {

                Catcher.Show(e); 
            }

            return uinfo;
        }

        /// <summary>
        /// Compares the argument with each handle's getName() using culture-sensitive CompareTo.
        /// Returns a Device for the first match, or null.
        /// </summary>
        public IDevice GetDeviceByUserID(string strDeviceUserID)
        {
            Device device = null;

            foreach (Melnonex.LConv.CLC_Camera item in m_DeviceList)
            {
                if (item.getName().CompareTo(strDeviceUserID) == 0)
                {
                    device = new Device(item);

                    break;
                }
            }

            return device;
        }
        /// <summary>
        /// Casts the raw permission code from the GigE view to ECameraAccessPermission. The result
        /// stays accessPermissionUndefined when idx is out of range in lenient mode.
        /// </summary>
        public ECameraAccessPermission GetGigEAccessPermission(int idx)
        {
            ECameraAccessPermission result = ECameraAccessPermission.accessPermissionUndefined;
            try
            {
                if (idx >= 0 && idx < m_DeviceList.Count)
                {

                    CLC_GigECamera camera = new CLC_GigECamera(m_DeviceList[idx]);
                    result = (ECameraAccessPermission)camera.getAccessPermission();
                    camera.Dispose();

                }
                else if (Catcher.bThrowExcption)
                {
                    throw new System.ArgumentOutOfRangeException(idx.ToString());
                }
            }
            catch (System.Exception e)
            {
                Catcher.Show(e);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Gives each camera type its own bit so the enumerate overloads can filter with a bitwise
        /// AND. Undefined and any unlisted type map to 0, and 0 never passes a filter.
        /// </summary>
        private UInt32 CameraType2DeviceType(CameraType type)
        {
            UInt32 deviceType = 0u;

            if (CameraType.CAMERA_TYPE_USB == type)
            {
                deviceType = 1u;
            }
            else if (CameraType.CAMERA_TYPE_GIGE == type)
            {
                deviceType = 2u;
            }
            else if (CameraType.CAMERA_TYPE_CAMERALINK == type)
            {
                deviceType = 4u;
            }
            else if (CameraType.CAMERA_TYPE_GENTL == type)
            {
                deviceType = 8u;
            }
            else if (CameraType.CAMERA_TYPE_UNDEFINED == type)
            {
                deviceType = 0u;
            }

            return deviceType;
        }
    }
}
