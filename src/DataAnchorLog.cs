/*
 * Extends the base anchor record into a log entry with two description strings, a user name, a
 * date and user, point and image Ids. Completeness needs a nonzero Id and all three strings; the
 * date and the three extra Ids are not checked. Clone merges from a source: value fields are
 * always copied, strings only when the source string is non-null.
 */
using System;
using System.Runtime.InteropServices;

namespace MShapeGUI
{
    public class DataAnchorLog : DataAnchorBase
    {
        private string m_ActionsLog_Description;

        private string m_CodeActionsLog_Description;

        private DateTime m_Date;

        private int m_IdUser;

        private int m_IdPoint;

        private int m_IdImage;

        private string m_UserName;

        public DataAnchorLog()
        {
            // constructed stays false only if an exception escapes the try block, and then Release
            // runs before the exception propagates.
            bool constructed = false;
            try
            {
                // The date is not set here and keeps default(DateTime) until SetDate or Clone
                // assigns it.
                this.m_ActionsLog_Description = null;
                this.m_CodeActionsLog_Description = null;
                this.m_UserName = null;
                this.m_IdUser = 0;
                this.m_IdPoint = 0;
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
        /// The base parameterless constructor zeroes the base keys and flag before the Clone
        /// overload for this type copies from the source.
        /// </summary>
        public DataAnchorLog(DataAnchorLog dataFrom)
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

        public string GetActionsLog_Description()
        {
            return this.m_ActionsLog_Description;
        }

        public string GetCodeActionsLog_Description()
        {
            return this.m_CodeActionsLog_Description;
        }

        public string GetUserName()
        {
            return this.m_UserName;
        }

        public DateTime GetDate()
        {
            return this.m_Date;
        }

        public int GetIdUser()
        {
            return this.m_IdUser;
        }

        public int GetIdPoint()
        {
            return this.m_IdPoint;
        }

        public int GetIdImage()
        {
            return this.m_IdImage;
        }

        public void SetActionsLog_Description(string ActionsLog_Description)
        {
            this.m_ActionsLog_Description = ActionsLog_Description;
        }

        public void SetCodeActionsLog_Description(string CodeActionsLog_Description)
        {
            this.m_CodeActionsLog_Description = CodeActionsLog_Description;
        }

        public void SetUserName(string UserName)
        {
            this.m_UserName = UserName;
        }

        public void SetIdUser(int IdUser)
        {
            this.m_IdUser = IdUser;
        }

        public void SetIdPoint(int IdPoint)
        {
            this.m_IdPoint = IdPoint;
        }

        public void SetIdImage(int IdImage)
        {
            this.m_IdImage = IdImage;
        }

        /// <summary>
        /// The date is copied into the field, so the caller's variable is not tracked afterwards.
        /// </summary>
        public void SetDate(ref DateTime sDate)
        {
            this.m_Date = sDate;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsComplete()
        {
            if (!base.IsComplete())
                return false;
            // After the base Id check, the strings are tested in order and the first null one
            // returns false.
            if (this.m_ActionsLog_Description == null)
                return false;
            if (this.m_CodeActionsLog_Description == null)
                return false;
            return this.m_UserName != null;
        }

        /// <summary>
        /// This is an overload, not an override, of the base Clone, so a call made with a
        /// DataAnchorBase argument reaches only the base copy of Id, IdAnchor and the modified
        /// flag.
        /// </summary>
        public virtual void Clone(DataAnchorLog dataFrom)
        {
            base.Clone(dataFrom);
            if (dataFrom == null)
                return;
            // A null source string is skipped: cloning a source whose user name is null into a
            // record that has one keeps that name while the Ids and date are overwritten.
            if (dataFrom.m_ActionsLog_Description != null)
                this.m_ActionsLog_Description = dataFrom.m_ActionsLog_Description;
            if (dataFrom.m_CodeActionsLog_Description != null)
                this.m_CodeActionsLog_Description = dataFrom.m_CodeActionsLog_Description;
            this.m_Date = dataFrom.m_Date;
            if (dataFrom.m_UserName != null)
                this.m_UserName = dataFrom.m_UserName;
            this.m_IdUser = dataFrom.m_IdUser;
            this.m_IdPoint = dataFrom.m_IdPoint;
            this.m_IdImage = dataFrom.m_IdImage;
        }

        public void ReleaseLog()
        {
            GC.SuppressFinalize(this);
        }
    }
}
