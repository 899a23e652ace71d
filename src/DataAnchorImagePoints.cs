/*
 * Extends the base anchor record with a point, the Id of an image and a deprecated flag.
 * Completeness needs a nonzero Id and a point other than the origin; the image Id and the flag are
 * not checked. Clone copies all three added fields whenever the source is non-null.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace MShapeGUI
{
    public class DataAnchorImagePoints : DataAnchorBase
    {
        private Point m_Point;

        private int m_IdImage;

        private bool m_bDeprecated;

        /// <summary>
        /// The point keeps its default of (0, 0), so a new record is incomplete until both an Id
        /// and a point are set.
        /// </summary>
        public DataAnchorImagePoints()
        {
            bool constructed = false;
            try
            {
                this.m_bDeprecated = false;
                this.m_IdImage = 0;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    this.Release();
            }
        }

        /// <summary>
        /// The base parameterless constructor runs first, then the Clone overload for this type
        /// copies the source; Release runs if that copy throws.
        /// </summary>
        public DataAnchorImagePoints(DataAnchorImagePoints dataFrom)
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
            // Point.IsEmpty is true only when X and Y are both zero, so (0, 7) counts as set while
            // (0, 0) does not.
            return !this.m_Point.IsEmpty;
        }

        public virtual void Clone(DataAnchorImagePoints dataFrom)
        {
            base.Clone(dataFrom);
            if (dataFrom == null)
                return;
            this.m_Point = dataFrom.m_Point;
            this.m_IdImage = dataFrom.m_IdImage;
            this.m_bDeprecated = dataFrom.m_bDeprecated;
        }

        public int GetIdImage()
        {
            return this.m_IdImage;
        }

        /// <summary>
        /// Returns the record's own field by reference, so an assignment such as
        /// GetPoint().X = 10 lands in the record.
        /// </summary>
        public ref Point GetPoint()
        {
            return ref this.m_Point;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetbDeprecated()
        {
            return this.m_bDeprecated;
        }

        /// <summary>
        /// The passed point is copied into the field, so later changes to the caller's variable do
        /// not affect the record.
        /// </summary>
        public void SetPoint(ref Point sPoint)
        {
            this.m_Point = sPoint;
        }

        public void SetIdImage(int IdImage)
        {
            this.m_IdImage = IdImage;
        }

        public void SetbDeprecated([MarshalAs(UnmanagedType.U1)] bool bDeprecated)
        {
            this.m_bDeprecated = bDeprecated;
        }

        public void ReleaseImagePoints()
        {
            GC.SuppressFinalize(this);
        }
    }
}
