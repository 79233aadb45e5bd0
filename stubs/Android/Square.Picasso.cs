// Stand-in for the Xamarin binding of Square's Picasso image loader (Square.Picasso): the call chain 016 makes,
// Picasso.With(context).Load(url).NoFade().Into(imageView, onSuccess). No image is fetched or drawn here, so, as Picasso
// does when a load fails, onSuccess is never called.
using System;
using Android.Content;
using Android.Widget;

namespace Square.Picasso
{
    public class Picasso
    {
        public static Picasso With(Context context)
        {
            return new Picasso();
        }

        public RequestCreator Load(string path)
        {
            return new RequestCreator();
        }
    }

    public class RequestCreator
    {
        public RequestCreator NoFade()
        {
            return this;
        }

        public void Into(ImageView target, Action onSuccess)
        {
        }
    }
}
