/*
 * Calendar asset holding a native OLM appointment pointer and an OLM file proxy pointer, whose
 * MAPI and ICS conversions both return false. Disposal with disposing set destroys and deletes the
 * native appointment, clears the pointer and the description, and then runs the base cleanup.
 */
using Chilkat;
using std;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security;

namespace CalviNix
{
    internal class OLMCalendarAsset: CalendarAssetBase
    {
        protected unsafe OLMAppointment * _appointmentP;
        protected unsafe OLMFileProxy * _olmFileProxyP;
        
        /// <summary>
        /// Owns the native appointment: it first tears down the appointment's content, then frees
        /// the object itself.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            OLMAppointment * appointment = this._appointmentP;
            if (appointment != null)
            {
                NativeModule.DestroyAppointment(appointment);
                NativeModule.delete(appointment);
            }
            // Nulling the pointer makes a second dispose skip the native calls rather than free
            // the same appointment twice.
            this._appointmentP = null;
            this._details = null;
        }

        /// <summary>
        /// Nothing fills this asset's native data yet.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool ConvertToMAPIMessage(IMessage * message, IMAPISession * session)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool ConvertToICS(NativeByteStream * icsStream)
        {
            return false;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The appointment is freed only on this disposing path. With false it stays
                    // allocated.
                    this.ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

    }
}
