/*
 * Holds the two integer keys that the anchor records below all share, an Id and an IdAnchor, plus
 * a modified flag. Derived record types extend its completeness check and its field copy by
 * calling them first.
 */
using System;
using System.Runtime.InteropServices;

namespace MShapeGUI
{
    public class DataAnchorBase
    {
        private int m_Id;

        private int m_IdAnchor;

        private bool m_bModified;

        public DataAnchorBase(DataAnchorBase dataFrom)
        {
            this.Clone(dataFrom);
        }

        public DataAnchorBase()
        {
            this.m_Id = 0;
            this.m_IdAnchor = 0;
            this.SetbModified(false);
        }

        /// <summary>
        /// A record counts as complete once its Id is nonzero; IdAnchor and the modified flag play
        /// no part. The result is marshalled as a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsComplete()
        {
            return this.m_Id != 0;
        }

        /// <summary>
        /// Copies all three fields, including the modified flag, and a null source leaves this
        /// record as it was.
        /// </summary>
        public virtual void Clone(DataAnchorBase dataFrom)
        {
            if (dataFrom == null)
                return;
            this.m_Id = dataFrom.m_Id;
            this.m_IdAnchor = dataFrom.m_IdAnchor;
            this.SetbModified(dataFrom.GetbModified());
        }

        public int GetId()
        {
            return this.m_Id;
        }

        public int GetIdAnchor()
        {
            return this.m_IdAnchor;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetbModified()
        {
            return this.m_bModified;
        }

        public void SetId(int Id)
        {
            this.m_Id = Id;
        }

        public void SetIdAnchor(int IdAnchor)
        {
            this.m_IdAnchor = IdAnchor;
        }

        public void SetbModified([MarshalAs(UnmanagedType.U1)] bool bModified)
        {
            this.m_bModified = bModified;
        }

        public void Release()
        {
            GC.SuppressFinalize(this);
        }
    }
}
