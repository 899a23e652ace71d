/*
 * Extends the base anchor record with an image, its size, name, extension and a raw size count.
 * Completeness needs a nonzero Id, a name, an extension and a non-empty size; neither the image
 * nor the raw size is checked. Clone merges from a source rather than replacing outright, and
 * copies the image through Image.Clone.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace MShapeGUI
{
    public class DataAnchorImage : DataAnchorBase
    {
        private Image m_Image;

        private Size m_Size;

        private string m_Name;

        private string m_Extension;

        public int m_RawSize;

        public DataAnchorImage()
        {
            bool constructed = false;
            try
            {
                this.m_Image = null;
                this.m_Name = null;
                this.m_Extension = null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    this.Release();
            }
        }

        /// <summary>
        /// The base parameterless constructor zeroes the keys first, then the Clone overload for
        /// this type copies the source; Release runs if that copy throws.
        /// </summary>
        public DataAnchorImage(DataAnchorImage dataFrom)
        {
            bool constructed = false;
            try
            {
                this.Clone(dataFrom);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    this.Release();
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsComplete()
        {
            if (!base.IsComplete())
                return false;
            if (this.m_Extension == null)
                return false;
            if (this.m_Name == null)
                return false;
            // Size.IsEmpty is true only when Width and Height are both zero, so a size of 0 by 20
            // still passes.
            return !this.m_Size.IsEmpty;
        }

        public virtual void Clone(DataAnchorImage dataFrom)
        {
            base.Clone(dataFrom);
            if (dataFrom == null)
                return;
            // A null name or extension in the source is skipped, so the target keeps its own value
            // for that field.
            if (dataFrom.m_Name != null)
                this.m_Name = dataFrom.m_Name;
            if (dataFrom.m_Extension != null)
                this.m_Extension = dataFrom.m_Extension;
            this.m_Size = dataFrom.m_Size;
            this.m_RawSize = dataFrom.m_RawSize;
            // A null source image leaves the target's image in place; otherwise the target gets
            // its own copy from Image.Clone instead of sharing the source's Image object.
            if (dataFrom.m_Image == null)
                return;
            this.m_Image = (Image)dataFrom.m_Image.Clone();
        }

        public Image GetImage()
        {
            return this.m_Image;
        }

        public string GetName()
        {
            return this.m_Name;
        }

        public string GetExtension()
        {
            return this.m_Extension;
        }

        /// <summary>
        /// Returns the record's own field by reference, so an assignment such as
        /// GetSize().Width = 10 lands in the record.
        /// </summary>
        public ref Size GetSize()
        {
            return ref this.m_Size;
        }

        public void SetImage(Image sImage)
        {
            this.m_Image = sImage;
        }

        public void SetName(string sName)
        {
            this.m_Name = sName;
        }

        public void SetExtension(string sExtension)
        {
            this.m_Extension = sExtension;
        }

        /// <summary>
        /// The passed size is copied into the field, so later changes to the caller's variable do
        /// not reach the record.
        /// </summary>
        public void SetSize(ref Size sSize)
        {
            this.m_Size = sSize;
        }

        public void ReleaseImage()
        {
            GC.SuppressFinalize(this);
        }
    }
}
