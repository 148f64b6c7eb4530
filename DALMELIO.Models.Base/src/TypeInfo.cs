/*
 * A node in a tree of types, holding a display name, a Type, selection and expansion flags, and a
 * list of children. The setters skip equal values but raise no notification, and ToString returns
 * the name.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base
{
    public class TypeInfo
    {
        public TypeInfo(string name, Type type)
        {
            _name = name;
            _type = type;
        }

        private bool _isSelected;
        private bool _isExpanded;
        private string _name = string.Empty;
        /// <summary>
        /// The string default lasts only until the constructor, which always assigns the passed
        /// type, including null.
        /// </summary>
        private Type _type = typeof(string);
        /// <summary>
        /// The setter replaces the whole list, so code still holding the old list no longer sees
        /// the node's children.
        /// </summary>
        private List<TypeInfo> _children = new List<TypeInfo>();

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;
                _name = value;
            }
        }
        public Type Type { get => _type; set => _type = value; }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
            }
        }
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                    return;
                _isExpanded = value;
            }
        }
        public List<TypeInfo> Children { get => _children; set => _children = value; }

        public override string ToString()
        {
            return _name;
        }
    }
}
