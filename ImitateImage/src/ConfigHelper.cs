/*
 * Saves the settings view model to Config.xml and restores it. Save builds a Config root with one
 * child element per setting, then writes the image list under Commands in one of two shapes chosen
 * by CurrentType: flat Item elements for File, or Folder elements each holding Item children for
 * Folder. Load returns early when the file is absent, reads the same elements back, and rebuilds
 * CustomParameters and Items as new collections. Attribute reads go through GetAttributeValue and
 * TypeHelper, and CreateCommandItem and SetCommandItem are the matching write and read halves for
 * a single image entry.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace ImitateImage
{
    public class ConfigHelper
    {
        /// <summary>
        /// Element and attribute names shared by Save and Load; renaming one here means Load no
        /// longer finds what an earlier Save wrote under the old name.
        /// </summary>
        private const string SegConfig = "Config";
        private const string SegImitationFolder = "ImitationFolder";

        private const string SegCommandFilter = "CommandFilter";
        private const string SegCommands = "Commands";

        private const string SegItem = "Item";
        private const string SegConfigValid = "ConfigValid";

        private const string SegImitationType = "ImitationType";

        private const string SegIP = "IP";
        private const string SegPort = "Port";

        private const string SegFolder = "Folder";
        /// <summary>
        /// A relative path, so the file is read and written in the process's current working
        /// directory.
        /// </summary>
        private const string SegConfigName = @"Config.xml";
        private const string SegGroupInterval = "GroupInterval";
        private const string SegItemInterval = "ItemInterval";


        private const string SegImitateImageType = "ImitateImageType";

        /// <summary>
        /// Overwrites Config.xml with the whole of settingVM; Load looks each element up by name,
        /// so the order here is not significant.
        /// </summary>
        public static void Save(SettingViewModel settingVM)
        {
            //create a XML databse.
            var doc = new XElement(SegConfig);

            // imitate image type
            var segImitateImageType = new XElement(SegImitateImageType);
            // bool attributes are written as "true"/"false", which TypeHelper converts back on
            // load.
            segImitateImageType.SetAttributeValue("Single", settingVM.SingleImageCheck);
            segImitateImageType.SetAttributeValue("Group", settingVM.GroupImageCheck);
            doc.Add(segImitateImageType);

            //imitation folder
            var segImitationFolder = new XElement(SegImitationFolder, settingVM.ImitateImageDirectoryPath);
            doc.Add(segImitationFolder);

            //command filter
            var segCommandFilter = new XElement(SegCommandFilter);
            segCommandFilter.SetAttributeValue("Name", settingVM.Filter);
            foreach (var item in settingVM.CustomParameters)
            {
                var itemVM = new XElement(SegItem);
                // Null is replaced with empty so the attribute is always present, because
                // SetAttributeValue with a null value leaves the attribute out.
                itemVM.SetAttributeValue("Header", item.Header == null ? string.Empty : item.Header);
                itemVM.SetAttributeValue("Parameter", item.Parameter == null ? string.Empty : item.Parameter);
                segCommandFilter.Add(itemVM);
            }
            doc.Add(segCommandFilter);

            //config valid
            var segConfigValid = new XElement(SegConfigValid, settingVM.ConfigValid);
            doc.Add(segConfigValid);

            //image imitation type
            var segImitationType = new XElement(SegImitationType, settingVM.CurrentType);
            // The enum is stored as its name, which Load turns back with Enum.Parse.
            doc.Add(segImitationType);

            //ip
            var segIP = new XElement(SegIP, settingVM.IP);
            doc.Add(segIP);

            //port
            var segPort = new XElement(SegPort, settingVM.Port);
            doc.Add(segPort);

            //group interval
            var segGroupInterval = new XElement(SegGroupInterval, settingVM.GroupInterval);
            doc.Add(segGroupInterval);

            //item interval
            var segItemInterval = new XElement(SegItemInterval, settingVM.ItemInterval);
            doc.Add(segItemInterval);

            //commands
            var segCommands = new XElement(SegCommands);
            doc.Add(segCommands);


            if(segImitationType != null)
            {
                // Items are written only for File and Folder; any other CurrentType leaves
                // Commands empty.
                switch (settingVM.CurrentType)
                {
                    case ImitateType.File:
                        // File mode: each top-level item becomes one Item element directly under
                        // Commands.
                        foreach (var filterVM in settingVM.Items)
                        {
                            segCommands.Add(CreateCommandItem(filterVM));
                        }
                        break;
                    case ImitateType.Folder:
                        // Folder mode: each top-level item is a folder whose own path attributes
                        // go on a Folder element, with its children as nested Item elements;
                        // deeper nesting is not written.
                        foreach (var itemVM in settingVM.Items)
                        {
                            var segFolder = new XElement(SegFolder);
                            segFolder.SetAttributeValue("FileName", itemVM.FileName);
                            segFolder.SetAttributeValue("FilePath", itemVM.FilePath);
                            segFolder.SetAttributeValue("DirectoryPath", itemVM.DirectoryPath);
                            foreach (var childVM in itemVM.Children)
                            {
                                segFolder.Add(CreateCommandItem(childVM));
                            }
                            segCommands.Add(segFolder);
                        }
                        break;
                }
            }

            //save the xml document.
            doc.Save(SegConfigName);
        }

        /// <summary>
        /// Fills settingVM from Config.xml; with no file it returns without touching settingVM, so
        /// the view model keeps its defaults.
        /// </summary>
        public static void Load(SettingViewModel settingVM)
        {
            if (!File.Exists(SegConfigName))
            {
                return;
            }

            //load XML document.
            var doc = XElement.Load(SegConfigName);
            // Apart from ImitateImageType and the attribute reads, settings are read with
            // Element(...).Value and parsed with bool.Parse, Enum.Parse or int.Parse, so each
            // element must exist and hold text in the form Save writes, such as true or 8080; Save
            // writes all of them.
            if (doc != null)
            {
                // ImitateImageType is optional: when absent, the two check values keep what
                // settingVM already had.
                var segImitateImageType = doc.Element(SegImitateImageType);
                if (segImitateImageType != null)
                {
                    settingVM.SingleImageCheck = GetAttributeValue<bool>(segImitateImageType, "Single");
                    settingVM.GroupImageCheck = GetAttributeValue<bool>(segImitateImageType, "Group");
                }

                //imitation folder
                settingVM.ImitateImageDirectoryPath = doc.Element(SegImitationFolder).Value;

                //command filter
                var segCommandsFilter = doc.Element(SegCommandFilter);
                settingVM.Filter = GetAttributeValue<string>(segCommandsFilter, "Name");
                if(segCommandsFilter != null)
                {
                    // A new collection replaces the old one, so entries present before Load are
                    // discarded.
                    settingVM.CustomParameters = new ObservableCollection<CommandViewModel>();
                    foreach (var segCommand in segCommandsFilter.Elements(SegItem))
                    {
                        var commandVM = new CommandViewModel();
                        commandVM.Header = GetAttributeValue<string>(segCommand, "Header");
                        commandVM.Parameter = GetAttributeValue<string>(segCommand, "Parameter");
                        settingVM.CustomParameters.Add(commandVM);
                    }
                }

                //config Valid
                settingVM.ConfigValid = bool.Parse(doc.Element(SegConfigValid).Value);

                //image indentation type
                settingVM.CurrentType = (ImitateType)Enum.Parse(typeof(ImitateType), doc.Element(SegImitationType).Value);

                //IP
                settingVM.IP = doc.Element(SegIP).Value;

                //Port
                settingVM.Port = int.Parse(doc.Element(SegPort).Value);

                //Group Interval
                settingVM.GroupInterval = int.Parse(doc.Element(SegGroupInterval).Value);

                //Item Interval
                settingVM.ItemInterval = int.Parse(doc.Element(SegItemInterval).Value);

                //images

                settingVM.Items = new ObservableCollection<FilterImageViewModel>();
                // Items has just been replaced with an empty collection, so earlier entries are
                // dropped even if none follow.
                var segCommands = doc.Element(SegCommands);
                // The shape read must match CurrentType: File reads Item children of Commands,
                // Folder reads Folder children, so Commands written for the other type yields an
                // empty list.
                switch (settingVM.CurrentType)
                {
                    case ImitateType.File:
                        foreach (var segCommand in segCommands.Elements(SegItem))
                        {
                            var itemVM = new FilterImageViewModel();
                            SetCommandItem(segCommand, itemVM);
                            settingVM.Items.Add(itemVM);
                        }
                        break;
                    case ImitateType.Folder:
                        foreach (var segCommand in segCommands.Elements(SegFolder))
                        {
                            var itemVM = new FilterImageViewModel
                            {
                                Children = new ObservableCollection<FilterImageViewModel>(),
                            };
                            // Folder entries are marked as non-files; their children keep the
                            // default IsFile of true.
                            itemVM.IsFile = false;
                            itemVM.FileName = GetAttributeValue<string>(segCommand, "FileName");
                            itemVM.FilePath = GetAttributeValue<string>(segCommand, "FilePath");
                            itemVM.DirectoryPath = GetAttributeValue<string>(segCommand, "DirectoryPath");
                            foreach (var segChildCommand in segCommand.Elements(SegItem))
                            {
                                var childItemVM = new FilterImageViewModel();
                                SetCommandItem(segChildCommand, childItemVM);
                                itemVM.Children.Add(childItemVM);
                            }
                            settingVM.Items.Add(itemVM);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns defaultValue when the attribute is missing or empty; otherwise the text goes to
        /// TypeHelper.CastFromString, which returns default(T), not defaultValue, on a failed
        /// conversion. Example: GetAttributeValue&lt;int&gt;(e, "Sequence", 5) gives 5 for a
        /// missing attribute but 0 for Sequence="abc".
        /// </summary>
        public static T GetAttributeValue<T>(XElement element, string property, T defaultValue = default(T))
        {
            XAttribute attr = element.Attribute(property);
            string value = attr?.Value;
            if (!string.IsNullOrEmpty(value))
            {
                return TypeHelper.CastFromString<T>(value);
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// True only when the attribute exists and its text is non-empty; SetCommandItem uses this
        /// to tell an unset sequence from a real one.
        /// </summary>
        public static bool CheckElementHasValue(XElement element, string attribute)
        {
            bool result = false;
            XAttribute attr = element.Attribute(attribute);
            if (attr != null)
            {
                result = !string.IsNullOrEmpty(attr.Value);
            }

            return result;
        }

        /// <summary>
        /// Writes one image entry as an Item element; null sequences become empty strings so the
        /// attribute is still written and reads back as null.
        /// </summary>
        private static XElement CreateCommandItem(FilterImageViewModel filterImageVM)
        {
            var itemElement = new XElement(SegItem);
            itemElement.SetAttributeValue("DirectoryPath", filterImageVM.DirectoryPath);
            itemElement.SetAttributeValue("FilePath", filterImageVM.FilePath);
            itemElement.SetAttributeValue("FileName", filterImageVM.FileName);
            itemElement.SetAttributeValue("Sequence", !filterImageVM.Sequence.HasValue ? "" : filterImageVM.Sequence.Value.ToString());
            itemElement.SetAttributeValue("ChileSequence", !filterImageVM.ChildSequence.HasValue ? "" : filterImageVM.ChildSequence.Value.ToString());
            itemElement.SetAttributeValue("Parameter", filterImageVM.Parameter);
            return itemElement;
        }

        /// <summary>
        /// Reverse of CreateCommandItem: copies the attributes back into filterImageVM.
        /// </summary>
        private static void SetCommandItem(XElement element, FilterImageViewModel filterImageVM)
        {
            filterImageVM.DirectoryPath = GetAttributeValue<string>(element, "DirectoryPath");
            filterImageVM.FilePath = GetAttributeValue<string>(element, "FilePath");
            filterImageVM.FileName = GetAttributeValue<string>(element, "FileName");
            // Checked first because GetAttributeValue<int> would turn an empty attribute into 0;
            // for example Sequence="" gives null and Sequence="3" gives 3.
            if (CheckElementHasValue(element, "Sequence"))
            {
                filterImageVM.Sequence = GetAttributeValue<int>(element, "Sequence");
            }
            else
            {
                filterImageVM.Sequence = null;
            }

            if (CheckElementHasValue(element, "ChileSequence"))
            {
                filterImageVM.ChildSequence = GetAttributeValue<int>(element, "ChileSequence");
            }
            else
            {
                filterImageVM.ChildSequence = null;
            }
            filterImageVM.Parameter = GetAttributeValue<string>(element, "Parameter");
        }
    }
}
