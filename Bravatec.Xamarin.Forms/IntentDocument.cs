/*
 * Describes a document to download and open. StorageName joins the Guid, a dot and Extention, so a
 * null Extention leaves a trailing dot.
 */
using System;

namespace Bravatec.Xamarin.Forms
{
    public class IntentDocument
    {
        public Guid Reference { get; set; }

        public string MimeType { get; set; }

        public string Extention { get; set; }

        public string DocumentUrl { get; set; }

        public int ResourceId { get; set; }

        public Action<DownloadEventArgs> Callback { get; set; }

        public string StorageName => Reference + "." + Extention;
    }
}
