/*
 * A reference-tree node with a check box. Every node built with the same list reference adds
 * itself to that shared list when checked and removes itself when unchecked, so the list always
 * reflects the current checks.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
    public class CheckableReferenceTreeData : ReferenceTreeData
    {
        /// <summary>
        /// Shared with the other nodes of one tree; each node adds or removes itself here.
        /// </summary>
        private IList<CheckableReferenceTreeData> CheckedItems;
        public CheckableReferenceTreeData(string id, string name, ReferenceTreeData parent, ReferenceTreeNode node, IconEnum icon, Type type, object value, ref IList<CheckableReferenceTreeData> checkedItems) :
                base(id, name,parent,node,icon, type, value)
        {
            CheckedItems = checkedItems;
        }

        private bool checkboxVisible = true;

        public bool CheckboxVisible
        {
            get { return checkboxVisible; }
            set
            {
                checkboxVisible = value;
                // Notifies on every set, even when the value does not change.
                RaisePropertyChanged("CheckboxVisible");
            }
        }


        private bool isChecked;

        public bool IsChecked 
        { 
            get { return isChecked; }
            // Every assignment updates the shared list. Setting true twice adds this node twice,
            // and setting false removes one entry.
            set 
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
                if (isChecked)
                {
                    CheckedItems.Add(this);
                }
                else
                {
                    CheckedItems.Remove(this);
                }
            }
        }
    }
}
