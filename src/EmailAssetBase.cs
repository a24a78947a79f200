/*
 * Shared base for email assets. It reads a loaded CkEmail into a description and a read flag, and
 * copies that email onto a MAPI message. Subclasses call ReadEmailDetails before
 * ConvertEmailToMAPIMessage, because the MAPI read flag comes from _isRead, which stays false
 * until ReadEmailDetails sets it. Disposal clears _details, and the static dump file path is one
 * value shared by every instance.
 */
using System;
using System.Collections.Generic;
using Chilkat;
using std;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security;

namespace CalviNix
{
    internal abstract class EmailAssetBase: IEmailAsset
    {
        protected string _details;
        /// <summary>
        /// Set only by ReadEmailDetails and written to MAPI as MSGFLAG_READ or 0.
        /// </summary>
        protected bool _isRead;
        /// <summary>
        /// Static, so a path set through SetDumpFilePath applies to all email assets at once.
        /// </summary>
        protected static string _dumpFilePath;

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract unsafe bool ConvertToMAPIMessage(IMessage * message, IMAPISession * sessionP);
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract unsafe bool ConvertToMBOX(NativeByteStream * mboxStream);
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract unsafe bool ConvertToEML(NativeByteStream * emlStream);

        private void ReleaseResources()
        {
            this._details = null;
        }

        /// <summary>
        /// Fills Details with the decoded subject, and IsRead when the Status header holds an R.
        /// Nothing is filled when no email is loaded.
        /// </summary>
        protected unsafe void ReadEmailDetails(CkEmail * emailP)
        {
            if (emailP == null)
                return;
            this._details = emailP->subject();
            string status = emailP->getHeaderField("Status");
            // Any R counts as read. A Status value of "RO" gives index 0, so the email is read.
            // "O" gives -1, and a missing header gives null, so both leave the email unread.
            this._isRead = status != null && status.IndexOf('R') >= 0;
        }

        /// <summary>
        /// Sets the email's class, subject, sender, To display, date, plain text body and read flag
        /// on the MAPI message and saves it. False when no email is loaded or MAPI refuses a call.
        /// </summary>
        protected unsafe bool ConvertEmailToMAPIMessage(CkEmail * emailP, IMessage * messageP)
        {
            if (emailP == null)
                return false;

            //To display: the names, or the address where a mailbox has no name
            List<string> toNames = new List<string>();
            // A mailbox named Sales and an unnamed one give "Sales; " followed by the second
            // address. With no recipients the display becomes an empty string.
            for (int i = 0; i < emailP->numTo(); i++)
            {
                string toName = emailP->getToName(i);
                toNames.Add(string.IsNullOrEmpty(toName) ? emailP->getToAddr(i) : toName);
            }

            // The && chain stops at the first SetProp that does not return S_OK. The remaining
            // properties are then left unset and SaveChanges is never called, so nothing is saved.
            return messageP->SetProp(MAPIGlobals.PR_MESSAGE_CLASS, "IPM.Note") == MAPIGlobals.S_OK
                && messageP->SetProp(MAPIGlobals.PR_SUBJECT, emailP->subject()) == MAPIGlobals.S_OK
                && messageP->SetProp(MAPIGlobals.PR_SENDER_NAME, emailP->fromName()) == MAPIGlobals.S_OK
                && messageP->SetProp(MAPIGlobals.PR_SENDER_EMAIL_ADDRESS, emailP->fromAddress()) == MAPIGlobals.S_OK
                && messageP->SetProp(MAPIGlobals.PR_DISPLAY_TO, string.Join("; ", toNames)) == MAPIGlobals.S_OK
                && messageP->SetProp(MAPIGlobals.PR_CLIENT_SUBMIT_TIME, emailP->emailDate()) == MAPIGlobals.S_OK
                && messageP->SetProp(MAPIGlobals.PR_BODY, emailP->body()) == MAPIGlobals.S_OK
                && messageP->SetProp(MAPIGlobals.PR_MESSAGE_FLAGS, this._isRead ? MAPIGlobals.MSGFLAG_READ : 0) == MAPIGlobals.S_OK
                && messageP->SaveChanges() == MAPIGlobals.S_OK;
        }

        virtual public string Details
        {
            get
            {
                return this._details;
            }
        }

        virtual public bool IsRead
        {
            // Marshalled as a single byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._isRead;
            }
        }

        public static void SetDumpFilePath(string filePath)
        {
            EmailAssetBase._dumpFilePath = filePath;
        }

        public EmailAssetBase()
            : base()
        {
        }
        
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this._details = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
    }
}
