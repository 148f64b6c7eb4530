/*
 * Resolves a typed feature name to an SDK node of the camera and wraps it in the matching
 * parameter object. A predefined name (IsCustom false) is matched by reflection to a private
 * property of this class. That property calls GetParameterNode, which reflects a private module
 * method such as AcquisitionControl. The module method creates its SDK control module once and
 * reflects the node-returning method on it. Custom names, and predefined ones with no matching
 * property, go to a lazily built ParameterGateway instead. Failures are reported through
 * Catcher.Show and come back as null nodes, and Dispose releases every module and gateway created
 * so far.
 */
using System;
namespace ThridLibray {
	/// <summary>
	/// 参数集合
	/// 实现IDisposable接口是让用户在离开作用域时
	/// 主动去释放资源
	/// </summary>
	internal class ParameterCollection : IParameterCollection,IDisposable {
		/// <summary>
		/// BOOL参数
		/// </summary>
		/// <param name="name">特征名</param>
		/// <returns></returns>
		public virtual IBooleanParameter this[IBooleanName name] {
			// Precondition: name must be a BooleanName, since the as-cast result is dereferenced
			// for IsCustom. The node is also cast with as, so a failed or mismatched lookup hands
			// a null node to BooleanParameter together with name.Name. The other five indexers
			// follow this same pattern with their own name and node types.
			get { return new BooleanParameter(GetPropertyValue<IBooleanName>(this, name.Name, (name as BooleanName).IsCustom) as Melnonex.LConv.CLC_BoolNode, name.Name); }
		}
		/// <summary>
		/// 命令参数
		/// </summary>
		/// <param name="name">特征名</param>
		/// <returns></returns>
		public virtual ICommandParameter this[ICommandName name] {
			// CommandName must be the runtime type of name; T = ICommandName makes the gateway
			// fall back to a command node.
			get { return new CommandParameter(GetPropertyValue<ICommandName>(this, name.Name, (name as CommandName).IsCustom) as Melnonex.LConv.CLC_CmdNode, name.Name); }
		}
		/// <summary>
		/// 枚举参数
		/// </summary>
		/// <param name="name">特征名</param>
		/// <returns></returns>
		public virtual IEnumParameter this[IEnumName name] {
			// T = IEnumName makes the gateway fall back to its enumerator node for names without a
			// predefined property.
			get { return new EnumParameter(GetPropertyValue<IEnumName>(this, name.Name, (name as EnumName).IsCustom) as Melnonex.LConv.CLC_EnumNode, name.Name); }
		}
		/// <summary>
		/// 浮点参数
		/// </summary>
		/// <param name="name">特征名</param>
		/// <returns></returns>
		public virtual IFloatParameter this[IFloatName name] {
			// Float names map to the SDK double node; T = IFloatName selects DoubleGateway on the
			// fallback path.
			get { return new FloatParameter(GetPropertyValue<IFloatName>(this, name.Name, (name as FloatName).IsCustom) as Melnonex.LConv.CLC_DoubleNode, name.Name); }
		}
		/// <summary>
		/// 整数参数
		/// </summary>
		/// <param name="name">特征名</param>
		/// <returns></returns>
		public virtual IIntegraParameter this[IIntegerName name] {
			// Integer names resolve to CLC_IntNode; T = IIntegerName selects IntegerGateway on the
			// fallback path.
			get { return new IntegraParameter(GetPropertyValue<IIntegerName>(this, name.Name, (name as IntegerName).IsCustom) as Melnonex.LConv.CLC_IntNode, name.Name); }
		}
		/// <summary>
		/// 字符串参数
		/// </summary>
		/// <param name="name">特征名</param>
		/// <returns></returns>
		public virtual IStringParameter this[IStringName name] {
			// String names resolve to CLC_StringNode; T = IStringName selects StringGateway on the
			// fallback path.
			get { return new StringParameter(GetPropertyValue<IStringName>(this, name.Name, (name as StringName).IsCustom) as Melnonex.LConv.CLC_StringNode, name.Name); }
		}

        /// <summary>
        /// Every indexer passes this as obj, so only the private properties of this class in the
        /// region below can match. BindingFlags NonPublic | Instance excludes public members, and
        /// the name comparison is case-sensitive. T plays no part in the property lookup; it is
        /// only forwarded to pick the node kind in the gateway.
        /// </summary>
        private object GetPropertyValue<T>(object obj, string name, bool custom)
	    {
            try
            {
                // Custom names skip reflection entirely, so a user-built name equal to a
                // predefined one, e.g. new BooleanName("ImageReverseX"), still goes to the
                // gateway.
                if (!custom)
                {
                    //反射找属性值
                    System.Reflection.PropertyInfo ps = obj.GetType().GetProperty(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    // A predefined name with no matching property falls through to the gateway
                    // rather than failing. A property that exists but returns null does not fall
                    // through; that null is returned as it is.
                    if (ps != null)
                    {
                        return ps.GetValue(obj, null);
                    }
                }
                //反射不到就到网关动态创建Node
                return Gateway<T>(name);

            }
            catch (System.Exception ex)
            {
                // Exceptions from reflection or from the gateway are reported here and not
                // rethrown, so the indexer receives null.
                Catcher.Show(ex);
            }
		    return null;
	    }
        /// <summary>
        /// 获取属性调用的方法(通过反射找方法动态创建属性值）
        /// 获取属性值只支持带有0或1个参数的方法
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="methodname">方法名</param>
        /// <param name="argv">参数集合</param>
        /// <returns></returns>
        private object GetParameterNode(object obj, string methodname, params object[] argv)
        {
            // Stays null both when no method matches and when the call throws, so callers cannot
            // tell these cases apart.
            object node = null;
            try
            {
                //根据对象类型及方法名字动态获取方法
                int length = argv.GetLength(0);
                System.Type[] types = new System.Type[length];
                for (int i = 0; i < length; i++)
                {
                    types[i] = argv[i].GetType();
                }
                // Used at two levels. A region property calls this with obj = this, methodname
                // "ImageFormatControl" and argv {"height"}, which finds the private
                // ImageFormatControl(string). That method calls back with the SDK module, "height"
                // and no arguments, invokes the module's parameterless height method and returns
                // its node.
                System.Reflection.MethodInfo method = obj.GetType().GetMethod(methodname, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, types, null);
                // A missing method is not treated as an error: null is returned without calling
                // Catcher.Show.
                if (method != null)
                {
                    // Invoke wraps any exception thrown by the called method in a
                    // TargetInvocationException, which the catch below reports.
                    node = method.Invoke(obj, argv);
                }
            }
            catch (System.Exception ex)
            {
                Catcher.Show(ex);
            }
            return node;
        }
        
        /// <summary>
        /// 网关，用来创建未预定义的属性
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
	    private object Gateway<T>( string name )
	    {
		    // The wrapper, and with it the SDK gateway, is built on the first fallback lookup and
		    // reused for every later one until Dispose.
		    if( m_Gateway == null )
		    {
                m_Gateway = new ParameterGateway(m_camera);
		    }
		    return m_Gateway.MagicNode<T>( name );
	    }

        /// <summary>
        /// 采集控制模块
        /// </summary>
        /// <param name="methodname">方法名</param>
        /// <returns></returns>
        private object AcquisitionControl(string methodname)
        {
            // Each module method creates its SDK module at most once per collection and keeps it
            // in its field for reuse, which makes Dispose responsible for it. The module methods
            // below follow the same pattern.
            if (m_acquisition == null)
            {
                m_acquisition = new Melnonex.LConv.CLC_AcquisitionControl(m_camera);
            }
            return GetParameterNode(m_acquisition, methodname);
        }
        /// <summary>
        /// 模拟控制模块
        /// </summary>
        /// <param name="methodname">方法名</param>
        /// <returns></returns>
        private object AnalogControl(string methodname)
        {
            if (m_analog == null)
            {
                m_analog = new Melnonex.LConv.CLC_AnalogControl(m_camera);
            }
            return GetParameterNode(m_analog, methodname);
        }
        /// <summary>
        /// 设备控制模块
        /// </summary>
        /// <param name="methodname">方法名</param>
        /// <returns></returns>
        private object DeviceControl(string methodname)
        {
            if (m_deviceCtl == null)
            {
                m_deviceCtl = new Melnonex.LConv.CLC_DeviceControl(m_camera);
            }
            return GetParameterNode(m_deviceCtl, methodname);
        }
        /// <summary>
        /// 图像格式控制模块
        /// </summary>
        /// <param name="methodname">方法名</param>
        /// <returns></returns>
        private object ImageFormatControl(string methodname)
        {
            // Only this module returns null when no camera was given, before anything is created.
            if (m_camera == null)
            {
                return null;
            }
            if (m_imageFormat == null)
            {
                m_imageFormat = new Melnonex.LConv.CLC_ImageFormatControl(m_camera);
            }
            return GetParameterNode(m_imageFormat, methodname);
        }
        /// <summary>
        /// ISP控制模块
        /// </summary>
        /// <param name="methodname">方法名</param>
        /// <returns></returns>
        private object ISPControl(string methodname)
        {
            if (m_isp == null)
            {
                m_isp = new Melnonex.LConv.CLC_ISPControl(m_camera);
            }
            return GetParameterNode(m_isp, methodname);
        }
        /// <summary>
        /// 传输层控制模块
        /// </summary>
        /// <param name="methodname">方法名</param>
        /// <returns></returns>
        private object TransportLayerControl(string methodname)
        {
            if (m_transport == null)
            {
                m_transport = new Melnonex.LConv.CLC_TransportLayerControl(m_camera);
            }
            return GetParameterNode(m_transport, methodname);
        }
        /// <summary>
        /// 数字IO控制模块
        /// </summary>
        /// <param name="methodname">方法名</param>
        /// <returns></returns>
        private object DigitalIOControl(string methodname)
        {
            if (m_digitalIOCtl == null)
            {
                m_digitalIOCtl = new Melnonex.LConv.CLC_DigitalIOControl(m_camera);
            }
            return GetParameterNode(m_digitalIOCtl, methodname);
        }

        #region 以下为通过反射找到方法动态创建该模块参数，模块对象用成员变量保存
        /// <summary>
        /// Each property name must equal a predefined name string, because GetPropertyValue finds
        /// the property by that exact text. The first string picks the module method, and the
        /// second is the SDK method name on that module.
        /// </summary>
        object AcquisitionStart { get { return GetParameterNode(this, "AcquisitionControl", "acquisitionStart"); } }
        object AcquisitionStop { get { return GetParameterNode(this, "AcquisitionControl", "acquisitionStop"); } }
        object AcquisitionFrameCount { get { return GetParameterNode(this, "AcquisitionControl", "acquisitionFrameCount"); } }
        object AcquisitionFrameRate { get { return GetParameterNode(this, "AcquisitionControl", "acquisitionFrameRate"); } }
        object AcquisitionFrameRateEnable { get { return GetParameterNode(this, "AcquisitionControl", "acquisitionFrameRateEnable"); } }
        object AcquisitionMode { get { return GetParameterNode(this, "AcquisitionControl", "acquisitionMode"); } }
        object ExposureAuto { get { return GetParameterNode(this, "AcquisitionControl", "exposureAuto"); } }
        object ExposureMode { get { return GetParameterNode(this, "AcquisitionControl", "exposureMode"); } }
        object ExposureTime { get { return GetParameterNode(this, "AcquisitionControl", "exposureTime"); } }
        object TriggerActivation { get { return GetParameterNode(this, "AcquisitionControl", "triggerActivation"); } }
        object TriggerDelay { get { return GetParameterNode(this, "AcquisitionControl", "triggerDelay"); } }
        object TriggerMode { get { return GetParameterNode(this, "AcquisitionControl", "triggerMode"); } }
        object TriggerSelector { get { return GetParameterNode(this, "AcquisitionControl", "triggerSelector"); } }
        object TriggerSource { get { return GetParameterNode(this, "AcquisitionControl", "triggerSource"); } }
        object TriggerSoftware { get { return GetParameterNode(this, "AcquisitionControl", "triggerSoftware"); } }
        object ResultingFrameRateAbs { get { return GetParameterNode(this, "AcquisitionControl", "resultingFrameRateAbs"); } }
        object AcquisitionLineRate { get { return GetParameterNode(this, "AcquisitionControl", "acquisitionLineRate"); } }
        object AcquisitionLineRateEnable { get { return GetParameterNode(this, "AcquisitionControl", "acquisitionLineRateEnable"); } }

        /// <summary>
        /// Analog properties differ from their SDK method names only in the case of the first
        /// letter.
        /// </summary>
        object BlackLevelSelector { get { return GetParameterNode(this, "AnalogControl", "blackLevelSelector"); } }
        object BlackLevelAuto { get { return GetParameterNode(this, "AnalogControl", "blackLevelAuto"); } }
        object BlackLevel { get { return GetParameterNode(this, "AnalogControl", "blackLevel"); } }
        object GainAuto { get { return GetParameterNode(this, "AnalogControl", "gainAuto"); } }
        object GainRaw { get { return GetParameterNode(this, "AnalogControl", "gainRaw"); } }
        object Gamma { get { return GetParameterNode(this, "AnalogControl", "gamma"); } }
        object BalanceRatioSelector { get { return GetParameterNode(this, "AnalogControl", "balanceRatioSelector"); } }
        object BalanceWhiteAuto { get { return GetParameterNode(this, "AnalogControl", "balanceWhiteAuto"); } }
        object BalanceRatio { get { return GetParameterNode(this, "AnalogControl", "balanceRatio"); } }

        object DeviceUserID { get { return GetParameterNode(this, "DeviceControl", "deviceUserID"); } }
        object DeviceSerialNumber { get { return GetParameterNode(this, "DeviceControl", "deviceSerialNumber"); } }

        /// <summary>
        /// The SDK names here drop the Image prefix, e.g. the name "ImageHeight" reaches this
        /// property, then ImageFormatControl("height"), then the module's height method.
        /// </summary>
        object ImageHeight { get { return GetParameterNode(this, "ImageFormatControl", "height"); } }
        object ImageWidth { get { return GetParameterNode(this, "ImageFormatControl", "width"); } }
        object ImageOffsetX { get { return GetParameterNode(this, "ImageFormatControl", "offsetX"); } }
        object ImageOffsetY { get { return GetParameterNode(this, "ImageFormatControl", "offsetY"); } }
        object ImagePixelFormat { get { return GetParameterNode(this, "ImageFormatControl", "pixelFormat"); } }
        object ImageReverseX { get { return GetParameterNode(this, "ImageFormatControl", "reverseX"); } }
        object ImageReverseY { get { return GetParameterNode(this, "ImageFormatControl", "reverseY"); } }

        object Brightness { get { return GetParameterNode(this, "ISPControl", "brightness"); } }
        object Sharpness { get { return GetParameterNode(this, "ISPControl", "sharpness"); } }
        object SharpnessAuto { get { return GetParameterNode(this, "ISPControl", "sharpnessAuto"); } }
        object SharpnessEnable { get { return GetParameterNode(this, "ISPControl", "sharpnessEnable"); } }
        object Contrast { get { return GetParameterNode(this, "ISPControl", "contrast"); } }
        object ContrastMode { get { return GetParameterNode(this, "ISPControl", "contrastMode"); } }
        object ContrastThreshold { get { return GetParameterNode(this, "ISPControl", "contrastThreshold"); } }
        object DenoisingMode { get { return GetParameterNode(this, "ISPControl", "denoisingMode"); } }
        object Denoising { get { return GetParameterNode(this, "ISPControl", "denoising"); } }
        object Hue { get { return GetParameterNode(this, "ISPControl", "hue"); } }
        object Saturation { get { return GetParameterNode(this, "ISPControl", "saturation"); } }
        object Digitalshift { get { return GetParameterNode(this, "ISPControl", "digitalshift"); } }

        /// <summary>
        /// Transport-layer properties map to SDK methods of the same name with a lowercase first
        /// letter.
        /// </summary>
        object GevSCPD { get { return GetParameterNode(this, "TransportLayerControl", "gevSCPD"); } }
        object GevCurrentIPConfigurationDHCP { get { return GetParameterNode(this, "TransportLayerControl", "gevCurrentIPConfigurationDHCP"); } }
        object GevCurrentIPConfigurationPersistentIP { get { return GetParameterNode(this, "TransportLayerControl", "gevCurrentIPConfigurationPersistentIP"); } }
        object GevPersistentIPAddress { get { return GetParameterNode(this, "TransportLayerControl", "gevPersistentIPAddress"); } }
        object GevPersistentSubnetMask { get { return GetParameterNode(this, "TransportLayerControl", "gevPersistentSubnetMask"); } }
        object GevPersistentDefaultGateway { get { return GetParameterNode(this, "TransportLayerControl", "gevPersistentDefaultGateway"); } }
        object GevGVCPHeartbeatDisable { get { return GetParameterNode(this, "TransportLayerControl", "gevGVCPHeartbeatDisable"); } }
        /// <summary>
        /// The lowercase initial matches the predefined name string "gevSCPSPacketSize" exactly, as
        /// the property lookup is case-sensitive.
        /// </summary>
        object gevSCPSPacketSize { get { return GetParameterNode(this, "TransportLayerControl", "gevSCPSPacketSize"); } }

        /// <summary>
        /// IO properties carry an IO prefix that the SDK method names lack, e.g. IOLineSelector
        /// calls lineSelector.
        /// </summary>
        object IOLineSelector { get { return GetParameterNode(this, "DigitalIOControl", "lineSelector"); } }
        object IOUserOutputSelector { get { return GetParameterNode(this, "DigitalIOControl", "userOutputSelector"); } }
        object IOUserOutputValue { get { return GetParameterNode(this, "DigitalIOControl", "userOutputValue"); } }
        object IOLineStatus { get { return GetParameterNode(this, "DigitalIOControl", "lineStatus"); } }
        object IOLineStatusAll { get { return GetParameterNode(this, "DigitalIOControl", "lineStatusAll"); } }
        object IOLineMode { get { return GetParameterNode(this, "DigitalIOControl", "lineMode"); } }
        object IOLineSource { get { return GetParameterNode(this, "DigitalIOControl", "lineSource"); } }
        object IOLineInverter { get { return GetParameterNode(this, "DigitalIOControl", "lineInverter"); } }
        object IOLineDebouncerTimeAbs { get { return GetParameterNode(this, "DigitalIOControl", "lineDebouncerTimeAbs"); } }
        /// <summary>
        /// These two have no IO prefix, matching their name strings LineDetectionLevel and
        /// LineDebouncingPeriod.
        /// </summary>
        object LineDetectionLevel { get { return GetParameterNode(this, "DigitalIOControl", "lineDetectionLevel"); } }
        object LineDebouncingPeriod { get { return GetParameterNode(this, "DigitalIOControl", "lineDebouncingPeriod"); } }

        #endregion

        /// <summary>
        /// 摄像机对象(来源：数据流中的设备集合)
        /// </summary>
        private Melnonex.LConv.CLC_Camera m_camera;
        /// <summary>
        /// 参数网关
        /// </summary>
        private ParameterGateway m_Gateway;
        /// <summary>
        /// 采集控制模块
        /// </summary>
        private Melnonex.LConv.CLC_AcquisitionControl m_acquisition;
        /// <summary>
        /// 模拟控制模块
        /// </summary>
        private Melnonex.LConv.CLC_AnalogControl m_analog;
        /// <summary>
        /// 设备控制模块
        /// </summary>
        private Melnonex.LConv.CLC_DeviceControl m_deviceCtl;
        /// <summary>
        /// 图像格式控制模块
        /// </summary>
        private Melnonex.LConv.CLC_ImageFormatControl m_imageFormat;
        /// <summary>
        /// ISP控制模块
        /// </summary>
        private Melnonex.LConv.CLC_ISPControl m_isp;
        /// <summary>
        /// 传输层控制模块
        /// </summary>
        private Melnonex.LConv.CLC_TransportLayerControl m_transport;
        /// <summary>
        /// 数字IO控制模块
        /// </summary>
        private Melnonex.LConv.CLC_DigitalIOControl m_digitalIOCtl;
        /// <summary>
        /// 构建参数集合(传入需要操作的设备对象)
        /// </summary>
        /// <param name="camera">SDK中基本的设备对象</param>
        public ParameterCollection(Melnonex.LConv.CLC_Camera camera)
        {
            // Only the camera is stored; modules and the gateway are created on first demand.
            // Dispose does not release the camera.
            m_camera = camera;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
            // Each module is disposed only if it was created, then set to null so that a second
            // Dispose does nothing. Because the camera stays, a later parameter access would
            // create a fresh module.
            if (m_acquisition != null)
            {
                m_acquisition.Dispose();
                m_acquisition = null;
            }
            if (m_analog != null)
            {
                m_analog.Dispose();
                m_analog = null;
            }
            if (m_imageFormat != null)
            {
                m_imageFormat.Dispose();
                m_imageFormat = null;
            }
            if (m_isp != null)
            {
                m_isp.Dispose();
                m_isp = null;
            }
            if (m_deviceCtl != null)
            {
                m_deviceCtl.Dispose();
                m_deviceCtl = null;
            }
            if (m_transport != null)
            {
                m_transport.Dispose();
                m_transport = null;
            }
            if (m_digitalIOCtl != null)
            {
                m_digitalIOCtl.Dispose();
                m_digitalIOCtl = null;
            }
            // The gateway wrapper is released last, and its own Dispose releases the SDK gateway
            // it holds.
            if (m_Gateway != null)
            {
                m_Gateway.Dispose();
                m_Gateway = null;
            }

        }
    }
}
