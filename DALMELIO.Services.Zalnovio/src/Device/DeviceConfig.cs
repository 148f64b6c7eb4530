/*
 * Base for configuration classes. It provides a one-time initialization guard and a helper that
 * builds named info objects from XML attributes. Initialize runs the OnInitialize hook and then
 * sets IsInialized, so later calls return at once.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Services.Zalnovio.Device
{

    public class DeviceConfig
    {
        /// <summary>
        /// Separators for splitting list text: comma, CR, LF, CRLF, space and semicolon.
        /// </summary>
        protected static readonly string[] _Spilts = new string[] { ",", "\r", "\n", "\r\n", " ", ";" };

        /// <summary>
        /// Returns null without calling creator when the Name attribute is missing or empty. A
        /// missing Description becomes an empty string.
        /// </summary>
        protected static T Load<T>(XElement element, Func<T> creator)
            where T : BaseInfo
        {
            string name = element.GetAttributeValue("Name", string.Empty);
            string description = element.GetAttributeValue("Description", string.Empty);
            if (!string.IsNullOrEmpty(name))
            {
                T info = creator();

                info.Name = name;
                info.Description = description;

                return info;
            }

            return null;
        }
        /// <summary>
        /// 是否已经初始化
        /// </summary>
        public bool IsInialized { get; private set; }
        public void Initialize()
        {
            if (this.IsInialized)
            {
                return;
            }

            OnInitialize();
            // The flag is set after the hook, so if OnInitialize throws, it stays false and the
            // next call runs the hook again.
            this.IsInialized = true;
        }
        protected virtual void OnInitialize() { }
    }
}
