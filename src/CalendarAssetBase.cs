/*
 * Gives calendar event assets a shared base. Subclasses implement conversion to a MAPI message and
 * to an ICS byte stream, and keep a text description in _details, which Details returns. Dispose()
 * runs Dispose(true), which clears _details, and then asks the garbage collector to skip
 * finalization for the object.
 */
using System;
using Chilkat;
using std;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security;

namespace CalviNix
{
    internal abstract class CalendarAssetBase: ICalendarEventAsset
    {
        protected string _details;

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract unsafe bool ConvertToMAPIMessage(IMessage * message, IMAPISession * session);
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract unsafe bool ConvertToICS(NativeByteStream * icsStream);

        private void ReleaseResources()
        {
            this._details = null;
        }

        virtual public string Details
        {
            get
            {
                return this._details;
            }
        }

        public CalendarAssetBase()
            : base()
        {
        }
        
        /// <summary>
        /// Subclasses override this to free their own data and then call base.Dispose(true). A call
        /// with false clears nothing here, so _details stays set on that path.
        /// </summary>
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
            // Runs only after Dispose(true) returns, so finalization is skipped only when the
            // explicit cleanup has finished without throwing.
            GC.SuppressFinalize(this);
        }
        
    }
}
