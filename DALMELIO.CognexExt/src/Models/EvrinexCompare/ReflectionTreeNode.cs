/*
 * Models one node of an expandable tree used for comparison views. Each node holds display Text, a
 * link to its parent and a list of ReflectionRecord children. Expansion can be pushed up through
 * ancestors or down through children, raising IsExpanded change notifications for bound views.
 * CalculateHash fingerprints the node and its whole subtree regardless of child order, and
 * CompareTo orders nodes by Text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using Cognex.VisionPro;
using Cognex.VisionPro.PMAlign;
using DALMELIO.Models.Base;

namespace DALMELIO.CognexExt.Models.EvrinexCompare
{
    public class ReflectionTreeNode : IComparable, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
     
        /// <summary>
        /// Notifications are raised by hand here, because the auto-properties below do not raise
        /// them when set.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ReflectionTreeNode Parent { get; set; }

        public string Text { get; set; } = string.Empty;
        public List<ReflectionRecord> Nodes { get; set; }
        public bool IsExpanded { get; set; }
        public bool CanViewScript { get; set; } = false;
        public string Header { get; set; } = string.Empty;

        public ReflectionTreeNode(ReflectionTreeNode parent)
        {
            this.Parent = parent;
            Nodes = new List<ReflectionRecord>();
        }

        /// <summary>
        /// Sets the flag without raising PropertyChanged, unlike the two Expand_Fold methods, so a
        /// bound view is not told.
        /// </summary>
        public void Expand()
        {
            this.IsExpanded = true;
        }

        /// <summary>
        /// Applies Status to this node, then walks up the Parent chain and stops at the first
        /// ancestor that is already expanded. Example: with Status true on a node whose parent is
        /// collapsed and whose grandparent is expanded, only the node and its parent change.
        /// </summary>
        public void Expand_Fold_Up(bool Status)
        {
            IsExpanded = Status;
            NotifyPropertyChanged("IsExpanded");
            if (Parent != null && !Parent.IsExpanded)
            {
                Parent.Expand_Fold_Up(Status);
            }

        }

        /// <summary>
        /// Applies Status to this node and recursively to every child in Nodes, notifying at each
        /// level.
        /// </summary>
        public void Expand_Fold_Down(bool Status)
        {
            IsExpanded = Status;
            NotifyPropertyChanged("IsExpanded");
            foreach (var item in Nodes)
            {
                item.Expand_Fold_Down(Status);
            }
        }

        /// <summary>
        /// Hashes with SHA-256 over the UTF-8 bytes of Text followed by each child's hash, so any
        /// change deeper in the subtree changes this value. The result is 64 lowercase hex
        /// characters.
        /// </summary>
        public string CalculateHash()
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                // 将属性名、类型和值拼接成字符串
                StringBuilder sb = new StringBuilder();
                sb.Append(Text);

                // 按照某个顺序（例如按属性名排序）确保相同的对象生成相同的哈希值
                var sortedChildren = new List<ReflectionRecord>(this.Nodes);
                sortedChildren.Sort((x, y) => string.Compare(x.Text, y.Text, StringComparison.Ordinal));

                // 递归计算子节点的哈希
                foreach (var child in sortedChildren)
                {
                    sb.Append(child.CalculateHash());
                }

                // 对拼接的字符串计算哈希值
                byte[] hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
                return BitConverter.ToString(hashBytes).Replace("-", "").ToLower(); // 返回字符串形式的哈希值
            }
        }
        /// <summary>
        /// Gives the same lowercase hex SHA-256 form as CalculateHash, but for one string only,
        /// built byte by byte with "x2".
        /// </summary>
        protected string ComputeHash(string text)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                // 计算 SHA256 哈希值
                byte[] hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(text));

                // 转换为十六进制字符串
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hashBytes)
                {
                    sb.Append(b.ToString("x2"));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Uses an ordinal comparison of Text, so case matters. Any argument that is not a
        /// ReflectionTreeNode, null included, compares as equal (0).
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ReflectionTreeNode p)
                return string.Compare(Text, p.Text, StringComparison.Ordinal);
            return 0;
        }
    }
}
