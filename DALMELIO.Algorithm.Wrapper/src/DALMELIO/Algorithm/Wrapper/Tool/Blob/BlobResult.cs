/*
 * Holds the blob tool's per-blob results and writes each one as a direct child of the result
 * element. Deserialize clears the list, then reads every child element back as a BlobSingleResult
 * in order.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public class BlobResult : VPToolResultBase
    {
        public List<BlobSingleResult> Items { get; set; } = new List<BlobSingleResult>();

        protected override void DoSerialize(XElement xml)
        {
            foreach (var item in Items)
            {
                xml.Add(item.Serialize());
            }
        }

        protected override void DoDeserialize(XElement element)
        {
            this.Items.Clear();
            foreach (var item in element.Elements())
            {
                BlobSingleResult blobItem = new BlobSingleResult();
                blobItem.Deserialize(item);
                this.Items.Add(blobItem);
            }
        }
    }
}
