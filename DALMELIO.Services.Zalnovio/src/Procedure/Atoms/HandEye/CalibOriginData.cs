/*
 * Holds the raw inputs gathered during a hand-eye calibration run and converts them to and from
 * one XML element. These inputs are the received commands, image and robot coordinates as (x, y)
 * tuples, tool points keyed by number, and a ToolX/ToolY pair. Serialize writes a CalibOriginData
 * element with four child lists plus ToolX and ToolY attributes on the root, and Deserialize reads
 * that same layout back by name. Deserialize replaces each collection with a new instance rather
 * than clearing the old one, so a list a caller fetched earlier stops reflecting this object. A
 * missing section reads back as an empty collection, never as null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    /// <summary>
    /// 标定过程原始数据集合类
    /// </summary>
    public class CalibOriginData : ICalibOriginData
    {
        /// <summary>
        /// 标定过程原始数据集合 - XML片段标签
        /// </summary>
        public const string SegCalibOriginData = "CalibOriginData";
        /// <summary>
        /// 命令列表 - XML片段标签
        /// </summary>
        private const string SegCommands = "Commands";
        /// <summary>
        /// 命令 - XML片段标签
        /// </summary>
        private const string SegCommand = "Command";
        /// <summary>
        /// ToolX- XML片段标签
        /// </summary>
        private const string SegToolX = "ToolX";
        /// <summary>
        /// ToolY- XML片段标签
        /// </summary>
        private const string SegToolY = "ToolY";
        /// <summary>
        /// 图像坐标列表 - XML片段标签
        /// </summary>
        private const string SegImagePoints = "ImagePoints";
        /// <summary>
        /// 图像坐标 - XML片段标签
        /// </summary>
        private const string SegImagePoint = "ImagePoint";
        /// <summary>
        /// 机器人坐标列表 - XML片段标签
        /// </summary>
        private const string SegRobotPoints = "RobotPoints";
        /// <summary>
        /// 机器人坐标 - XML片段标签
        /// </summary>
        private const string SegRobotPoint = "RobotPoint";
        /// <summary>
        /// 工具坐标列表 - XML片段标签
        /// </summary>
        private const string SegToolPoints = "ToolPoints";
        /// <summary>
        /// 工具坐标 - XML片段标签
        /// </summary>
        private const string SegToolPoint = "ToolPoint";
        /// <summary>
        /// 图像坐标点 - X像素 - XML片段标签
        /// </summary>
        private const string SegImageX = "ImageX";
        /// <summary>
        /// 图像坐标点 - Y像素 - XML片段标签
        /// </summary>
        private const string SegImageY = "ImageY";
        /// <summary>
        /// 机器人坐标点 - X - XML片段标签
        /// </summary>
        private const string SegRobotX = "RobotX";
        /// <summary>
        /// 机器人坐标点 - Y - XML片段标签
        /// </summary>
        private const string SegRobotY = "RobotY";
        /// <summary>
        /// 工具坐标点 - Key - XML片段标签
        /// </summary>
        private const string SegKey = "Key";
        /// <summary>
        /// 工具坐标点 - X - XML片段标签
        /// </summary>
        private const string SegX = "X";
        /// <summary>
        /// 工具坐标点 - Y - XML片段标签
        /// </summary>
        private const string SegY = "Y";
        /// <summary>
        /// 工具坐标点 - R - XML片段标签
        /// </summary>
        private const string SegR = "R";


        /// <summary>
        /// 标定ToolX，从上位机未读取到，默认为0.0;
        /// </summary>
        public double ToolX { get; set; }

        /// <summary>
        /// 标定ToolY，从上位机未读取到，默认为0.0;
        /// </summary>
        public double ToolY { get; set; }

        /// <summary>
        /// 标定命令集合；
        /// </summary>
        public List<ICalibCommand> Commands { get; set; } = new List<ICalibCommand>();

        /// <summary>
        /// 图像坐标集合；
        /// </summary>
        public List<(double, double)> ImagePoints { get; set; } = new List<(double,double)>();

        /// <summary>
        /// 机器人标高坐标集合；
        /// </summary>
        public List<(double, double)> RobotPoints { get; set; } = new List<(double, double)>();

        /// <summary>
        /// 工具漂移坐标集合，用于标定Cam2CameraStand；
        /// </summary>
        public Dictionary<int, PointData> ToolPoints { get; set; } = new Dictionary<int, PointData>();

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public XElement Serialize()
        {
            // The root carries ToolX and ToolY as attributes, set only at the end. Their position
            // relative to the child lists does not matter, because Deserialize looks them up by
            // name.
            var originData = new XElement(SegCalibOriginData);

            // 序列化Commands
            var commands = new XElement(SegCommands);
            // The container is attached to the root before it is filled; XElement.Add keeps a
            // reference to a parentless element, so later additions still appear in the output.
            originData.Add(commands);
            foreach (var command in this.Commands)
            {
                // Each command becomes the text content of a Command element, taken from the
                // object's string form. Deserialize rebuilds it by passing that text to the
                // CalibCommand constructor, so the two must round-trip.
                commands.Add(new XElement(SegCommand, command));
            }

            // 序列化ImagePoints
            var imagePoints = new XElement(SegImagePoints);
            originData.Add(imagePoints);
            foreach (var point in this.ImagePoints)
            {
                var pointElem = new XElement(SegImagePoint);
                // Coordinates go into attributes, so a point (12.5, 7) becomes an ImagePoint
                // element with ImageX="12.5" and ImageY="7".
                pointElem.SetAttributeValue(SegImageX, point.Item1);
                pointElem.SetAttributeValue(SegImageY, point.Item2);
                imagePoints.Add(pointElem);
            }

            // 序列化RobotPoints
            var robotPoints = new XElement(SegRobotPoints);
            originData.Add(robotPoints);
            foreach (var point in this.RobotPoints)
            {
                var pointElem = new XElement(SegRobotPoint);
                pointElem.SetAttributeValue(SegRobotX, point.Item1);
                pointElem.SetAttributeValue(SegRobotY, point.Item2);
                robotPoints.Add(pointElem);
            }

            // 序列化Tool
            var toolPoints = new XElement(SegToolPoints);
            originData.Add(toolPoints);
            // Dictionary enumeration order decides the order of ToolPoint elements. The key is
            // stored as its own attribute, so reading back does not depend on that order.
            foreach (var tool in this.ToolPoints)
            {
                var toolElem = new XElement(SegToolPoint);
                toolElem.SetAttributeValue(SegKey, tool.Key);
                toolElem.SetAttributeValue(SegX, tool.Value.X);
                toolElem.SetAttributeValue(SegY, tool.Value.Y);
                toolElem.SetAttributeValue(SegR, tool.Value.R);
                toolPoints.Add(toolElem);
            }

            // 序列化ToolX、ToolY
            originData.SetAttributeValue(SegToolX, this.ToolX);
            originData.SetAttributeValue(SegToolY, this.ToolY);

            return originData;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="xml"></param>
        public void Deserialize(XElement xml)
        {
            // 反序列化Commands
            this.Commands = new List<ICalibCommand>();
            // With no Commands element the list stays empty rather than null.
            var commands = xml.Element(SegCommands);
            if (commands != null)
            {
                foreach (var command in commands.Elements(SegCommand))
                {
                    // The element's text is handed to CalibCommand unchanged, so an empty element
                    // gives a command built from an empty string.
                    this.Commands.Add(new CalibCommand(command.Value));
                }
            }

            // 反序列化ImagePoints
            this.ImagePoints = new List<(double, double)>();
            var imagePoints = xml.Element(SegImagePoints)?.Elements(SegImagePoint) ?? Enumerable.Empty<XElement>();
            foreach (var point in imagePoints)
            {
                // A point missing either attribute still yields a tuple, with 0 passed as the
                // fallback coordinate, so a missing value does not drop the point.
                this.ImagePoints.Add((point.GetAttributeValue<double>(SegImageX, 0), point.GetAttributeValue<double>(SegImageY, 0)));
            }

            // 反序列化RobotPoints
            this.RobotPoints = new List<(double, double)>();
            var robotPoints = xml.Element(SegRobotPoints)?.Elements(SegRobotPoint) ?? Enumerable.Empty<XElement>();
            foreach (var point in robotPoints)
            {
                this.RobotPoints.Add((point.GetAttributeValue<double>(SegRobotX, 0), point.GetAttributeValue<double>(SegRobotY, 0)));
            }

            // 反序列化ToolPoints
            this.ToolPoints = new Dictionary<int, PointData>();
            // Like the other sections, a missing ToolPoints element gives an empty collection.
            var toolPoints = xml.Element(SegToolPoints)?.Elements(SegToolPoint) ?? Enumerable.Empty<XElement>();
            foreach (var tool in toolPoints)
            {
                // Key has 0 as its fallback. Two ToolPoint elements with the same key, including
                // two that both lack Key, make Dictionary.Add throw, leaving ToolPoints partly
                // filled.
                var key = tool.GetAttributeValue(SegKey, 0);
                var point = new PointData
                {
                    X = tool.GetAttributeValue(SegX, 0.0),
                    Y = tool.GetAttributeValue(SegY, 0.0),
                    R = tool.GetAttributeValue(SegR, 0.0)
                };
                this.ToolPoints.Add(key, point);
            }

            // 反序列化ToolX、ToolY
            this.ToolX = xml.GetAttributeValue(SegToolX, 0.0);
            this.ToolY = xml.GetAttributeValue(SegToolY, 00.0);

        }
    }
}
