/*
 * Extends the base anchor record with one text value, which must be non-null before the record
 * counts as complete.
 */
using System;
using System.Runtime.InteropServices;

namespace MShapeGUI
{
    public class DataAnchorDescription : DataAnchorBase
    {
        private string m_String;

        public DataAnchorDescription()
        {
            // If an exception escapes the try block, constructed stays false and Release runs in
            // finally before the exception propagates.
            bool constructed = false;
            try
            {
                this.m_String = null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    this.Release();
            }
        }

        /// <summary>
        /// The base parameterless constructor runs first and zeroes the keys and flag, then the
        /// Clone overload for this type copies from the source.
        /// </summary>
        public DataAnchorDescription(DataAnchorDescription dataFrom)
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
            return this.m_String != null;
        }

        /// <summary>
        /// A null source text is not copied, so cloning a source with Id 5 and no text into a
        /// record holding text gives Id 5 with the old text kept.
        /// </summary>
        public virtual void Clone(DataAnchorDescription dataFrom)
        {
            base.Clone(dataFrom);
            if (dataFrom == null || dataFrom.m_String == null)
                return;
            this.m_String = dataFrom.m_String;
        }

        public string GetString()
        {
            return this.m_String;
        }

        public void SetString(string sString)
        {
            this.m_String = sString;
        }

        public void ReleaseDescription()
        {
            GC.SuppressFinalize(this);
        }
    }
}
