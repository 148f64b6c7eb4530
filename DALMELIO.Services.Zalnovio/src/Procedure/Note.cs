/*
 * Holds a note's text, expanded flag and display cell, and converts them to and from an XML
 * element. Text and IsExpanded are written as attributes, and the display cell is written as a
 * child element. Clone depends on that round trip, so any field that Serialize leaves out is lost
 * in copies.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    internal class Note : INote
    {
        public Note()
        {
            _displayCell = new DisplayCellBase();
        }
        /// <summary>
        /// Chains to the parameterless constructor so that _displayCell exists before its Top,
        /// Left, Width and Height values are set.
        /// </summary>
        public Note(double top, double left, double width, double height) : this()
        {
            _displayCell.Top.Value = top;
            _displayCell.Left.Value = left;
            _displayCell.Width.Value = width;
            _displayCell.Height.Value = height;
        }

        private const string SegNote = "Note";
        private const string SegText = "Text";
        private const string SegIsExpanded = "IsExpanded";

        private string _text;
        public string Text { get => _text; set => _text = value; }

        private bool _isExpanded = true;
        public bool IsExpanded { get => _isExpanded; set => _isExpanded = value; }

        private IDisplayCell _displayCell;
        public IDisplayCell DisplayCell { get => _displayCell; set => _displayCell = value; }

        /// <summary>
        /// Gives a copy that is independent of this note by serializing it and loading the XML into
        /// a new Note, rather than copying fields.
        /// </summary>
        public INote Clone()
        {
            Note note = new Note();
            note.Deserialize(Serialize());
            return note;
        }
        public void Deserialize(XElement ele)
        {
            _text = XmlHelper.GetAttributeValue<string>(ele, SegText, null);
            // A missing IsExpanded attribute reads as false, while the field starts as true, so a
            // loaded note and a new note can differ.
            _isExpanded = XmlHelper.GetAttributeValue<bool>(ele, SegIsExpanded, false);
            // A fresh display cell replaces the current one before reading, so nothing from the
            // earlier cell survives a load.
            _displayCell = new DisplayCellBase();
            _displayCell.Deserialize(ele.Element("Display"));
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegNote);
            ele.SetAttributeValue(SegText, _text);
            ele.SetAttributeValue(SegIsExpanded, _isExpanded);
            ele.Add(DisplayCell.Serialize());
            return ele;
        }
    }
}
