namespace CalmeMex.Model.Common.OGMeta
{
    /// <summary>
    /// This class contains a data structure representing the <meta> tags we are use to generate the Open Graph meta data 
    /// define at //https://developers.facebook.com/docs/sharing/best-practices.  These will be used by Facebook to display 
    /// articles shared via the CalmeMex share button in a consistent manner across browsers and mobile clients.
    /// </summary>
    public class OgMeta
    {
        /// <summary>
        /// Default construcotr
        /// </summary>
        public OgMeta()
        {
            Video = new OgVideo();
        }

        /// <summary>
        /// Facebook App Id, required for analytics.
        /// </summary>  
        public string AppId { get; set; }
        /// <summary>
        /// If your object is part of a larger web site, the name which should be displayed for the overall site. e.g., "IMDb". Optional
        /// </summary>
        public string SiteName { get; set; }

        /// <summary>
        /// The locale these tags are marked up in. Of the format language_TERRITORY. Default is en_US. Optional
        /// </summary>
        public string Locale { get; set; }

        /// <summary>
        /// The type of your object, e.g., "video.movie". Depending on the type you specify, other properties may also be required. Required
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The title of your object as it should appear within the graph, e.g., "The Rock". Required
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// A one to two sentence description of your object. Required
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The canonical URL of your object that will be used as its permanent ID in the graph, e.g., "http://www.imdb.com/title/tt0117500/". Required
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// An image URL which should represent your object within the graph. Usually we use an absolute URL to a cdn hosted image (rather than rely on the fb cache for an oemedd image). Required
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// An audio URL which should play when someone shares your object. Optional
        /// </summary>
        public string Audio { get; set; }

        /// <summary>
        /// A video URL which should play when someone shares your object. Optional
        /// </summary>
        public OgVideo Video { get; set; }
    }

    /// <summary>
    /// This class represents the Open Graph <meta> schema properties for any video's embedded within the page/post.
    /// </summary>
    public class OgVideo
    {
        /// <summary>
        /// Url to the video player
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Video mime type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Player width
        /// </summary>
        public string Width { get; set; }

        /// <summary>
        /// Player height
        /// </summary>
        public string Height { get; set; }

        /// <summary>
        /// Video/page tags
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Secure (HTTPS) url to the video player
        /// </summary>
        public string SecureUrl { get; set; }
    }
}
