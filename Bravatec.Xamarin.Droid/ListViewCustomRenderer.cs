/*
 * Replaces the renderer for every Xamarin.Forms ListView, not only a subclass. The native list
 * gets a transparent selector and cache colour hint, so no highlight colour is drawn behind rows.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using Color = Android.Graphics.Color;
using String = System.String;

[assembly: ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(Bravatec.Xamarin.Droid.ListViewCustomRenderer))]

namespace Bravatec.Xamarin.Droid
{
    public class ListViewCustomRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(
            ElementChangedEventArgs<global::Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // A transparent selector removes the built-in pressed/selected highlight on rows.
                Control.SetSelector(global::Android.Resource.Color.Transparent);
                // A transparent cache colour hint avoids a solid background being painted behind
                // rows while scrolling.
                Control.CacheColorHint = global::Xamarin.Forms.Color.Transparent.ToAndroid();
            }
        }
    }
}
