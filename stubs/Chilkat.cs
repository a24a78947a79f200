// Stand-in for Chilkat's CkEmail (the C++ email class of the Chilkat library), which is not served
// here. It holds only the members that the library calls and hands the MIME work on to MimeKit.
using System;
using System.IO;
using System.Linq;
using CalviNix;
using MimeKit;

namespace Chilkat
{
    internal struct CkEmail
    {
        //GCHandle of the MimeMessage
        internal IntPtr _handle;

        //Load a message from its MIME bytes; null when they hold no message
        unsafe public static CkEmail* LoadMime(byte[] mimeBytes)
        {
            try
            {
                return NativeModule.New<CkEmail>(MimeMessage.Load(new MemoryStream(mimeBytes)));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        //Release the message; the struct's memory stays for delete
        unsafe public static void Destroy(CkEmail* emailP)
        {
            ((MimeMessage)NativeModule.Free(ref emailP->_handle)).Dispose();
        }

        private MimeMessage Message
        {
            get { return (MimeMessage)NativeModule.Get(_handle); }
        }

        //Decoded subject
        public string subject()
        {
            return Message.Subject;
        }

        //Name and address of the first From mailbox
        public string fromName()
        {
            return Message.From.Mailboxes.FirstOrDefault()?.Name;
        }

        public string fromAddress()
        {
            return Message.From.Mailboxes.FirstOrDefault()?.Address;
        }

        //To mailboxes
        public int numTo()
        {
            return Message.To.Mailboxes.Count();
        }

        public string getToName(int index)
        {
            return Message.To.Mailboxes.ElementAt(index).Name;
        }

        public string getToAddr(int index)
        {
            return Message.To.Mailboxes.ElementAt(index).Address;
        }

        //Date, in UTC
        public DateTime emailDate()
        {
            return Message.Date.UtcDateTime;
        }

        //Plain text body; null when there is none
        public string body()
        {
            return Message.TextBody;
        }

        //Value of a header; null when it is missing
        public string getHeaderField(string fieldName)
        {
            return Message.Headers[fieldName];
        }
    }
}
