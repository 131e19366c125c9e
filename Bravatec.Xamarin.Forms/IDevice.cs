/*
 * Platform services for shared code: screen size, image saving, badge count, opening a document
 * with a download callback, gallery path, video linking and an API-level check.
 */
using System;
using Xamarin.Forms;

namespace Bravatec.Xamarin.Forms
{
    public interface IDevice
    {
        double GetHeight();

        double GetWidth();

        void SaveImageSourceToDevice(ImageSource source);

        int? GetNotificationBadgeCount();

        void IntentDocument(int resourceId, string documentUrl, Action<DownloadEventArgs> callback, string extention = null);

        string GetLocalGalleryPath();

        void LinkVideoToPhotos(string path);

        bool OldAPILevel();
    }
}
