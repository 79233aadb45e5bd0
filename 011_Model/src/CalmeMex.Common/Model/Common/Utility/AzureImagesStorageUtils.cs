/*
 * Stores, copies and deletes image blobs in a container named "tiles", giving each new blob a GUID
 * name. Uploads come either as a raw stream or as a multipart request. For a request, the provider
 * class below checks each part's content type, creates a blob name, records it in FileData and
 * returns a stream that writes to that blob. Public URLs are built by putting imagesCdnUrl in
 * front of a blob name, and turned back into names by removing that prefix. Every method parses
 * the connection string itself.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

namespace CalmeMex.Model.Common.Utility
{
    public static class AzureImagesStorageUtils
    {
        /// <summary>
        /// Replaced with a newly parsed account on every DeleteCDNImage call; the other methods use
        /// a local account instead.
        /// </summary>
        private static CloudStorageAccount _storageAccount;

        /// <summary>
        /// Removes imagesCdnUrl from the URL to get the blob name, so "&lt;prefix&gt;abc" becomes
        /// "abc". A null filename does nothing.
        /// </summary>
        public static void DeleteCDNImage(string filename, string connectionString, string imagesCdnUrl)
        {
            _storageAccount = CloudStorageAccount.Parse(connectionString);
            lock (_storageAccount)
            {
                CloudBlobContainer blobContainer = _storageAccount.CreateCloudBlobClient().GetContainerReference("tiles");
                if (filename != null)
                {
                    filename = filename.Replace(imagesCdnUrl, "");
                    CloudBlockBlob blob = blobContainer.GetBlockBlobReference(filename);
                    blob.DeleteIfExistsAsync();
                }                
            }
        }

        /// <summary>
        /// The copy goes into the same container under a new GUID name. Awaiting StartCopyAsync
        /// waits only until the server-side copy has started. The result is a CDN URL, imagesCdnUrl
        /// plus the GUID.
        /// </summary>
        public static async Task<string> CopyImageInAzureStorage(string filename, string imagesCdnUrl, string connectionString)
        {
            var storageAccount = CloudStorageAccount.Parse(connectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();

            var container = blobClient.GetContainerReference("tiles"); 
            var sourceBlob = container.GetBlockBlobReference(filename.Replace(imagesCdnUrl, ""));

            var copyFilename = System.Guid.NewGuid().ToString();
            var target = container.GetBlockBlobReference(copyFilename);

            // copy source blob to destination blob
            await target.StartCopyAsync(sourceBlob);

            return imagesCdnUrl + copyFilename;
        }

        /// <summary>
        /// Returns the bare blob name, not a URL. The stream's content type is not checked on this
        /// path.
        /// </summary>
        public static async Task<string> SendImageToAzureStorage(Stream stream, string imagesConnectionString)
        {
            var storageAccount = CloudStorageAccount.Parse(imagesConnectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();

            var container = blobClient.GetContainerReference("tiles");

            // Create a Storage Multipart Provider pointing to our blob container
            var provider = new AzureStorageMultipartFormDataStreamProvider(container);
            string filename = System.Guid.NewGuid().ToString();

            // Upload the stream to blob storage
            await provider.UploadFromStream(stream, filename);

            return filename;
        }

        /// <summary>
        /// Reads the multipart body on a long-running task and blocks until it finishes, then
        /// returns the stream of the first part only. First throws if the body has no parts.
        /// </summary>
        public static Stream GetStreamFromUploadedFile(HttpRequestMessage request)
        {
            if (!request.Content.IsMimeMultipartContent("form-data"))
                throw new System.NotSupportedException("Request Content is not of type form-data.");

            System.Collections.Generic.IEnumerable<HttpContent> parts = null;
            Task.Factory.StartNew(() =>
                parts = request.Content.ReadAsMultipartAsync().Result.Contents, CancellationToken.None,
            TaskCreationOptions.LongRunning, TaskScheduler.Default).Wait();

            Stream stream = null;
            Task.Factory.StartNew(() =>
                stream = parts.First().ReadAsStreamAsync().Result, CancellationToken.None,
            TaskCreationOptions.LongRunning, TaskScheduler.Default).Wait();

            return stream;
        }

        /// <summary>
        /// ReadAsMultipartAsync calls provider.GetStream for each file part, so every file is
        /// uploaded to its own blob.
        /// </summary>
        public static async Task<string> SendImageToAzureStorage(HttpRequestMessage request, string imagesConnectionString)
        {
            if (!request.Content.IsMimeMultipartContent("form-data"))
                throw new System.NotSupportedException("Request Content is not of type form-data.");

            var storageAccount = CloudStorageAccount.Parse(imagesConnectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();
            
            var container = blobClient.GetContainerReference("tiles");

            // Create a Storage Multipart Provider pointing to our blob container
            var provider = new AzureStorageMultipartFormDataStreamProvider(container);

            // Read the request and upload the file(s) to blob storage
            await request.Content.ReadAsMultipartAsync(provider);

            // LocalFileName holds the blob name recorded in GetStream, not a disk path. The result
            // is null when no file part was read.
            return provider.FileData.FirstOrDefault()?.LocalFileName;
        }
    }

    /// <summary>
    /// GetStream is overridden, so the "azure" root path given to the base class is never used for
    /// writing.
    /// </summary>
    public class AzureStorageMultipartFormDataStreamProvider : MultipartFormDataStreamProvider
    {
        private readonly CloudBlobContainer _blobContainer;
        private readonly string[] _supportedMimeTypes = { "image/png", "image/jpeg" };

        public AzureStorageMultipartFormDataStreamProvider(CloudBlobContainer blobContainer) : base("azure")
        {
            _blobContainer = blobContainer;
        }

        public override Stream GetStream(HttpContent parent, System.Net.Http.Headers.HttpContentHeaders headers)
        {
            if (parent == null)
            {
                throw new System.ArgumentNullException("parent");
            }

            if (headers == null)
            {
                throw new System.ArgumentNullException("headers");
            }

            // ToString keeps parameters, so "image/png; x=y" is rejected. A part with no content
            // type gives null and is rejected too.
            if (!_supportedMimeTypes.Contains(headers.ContentType?.ToString()?.ToLower()))
            {
                throw new System.NotSupportedException("Only jpeg and png images are supported, the extension of the file uploaded was " + headers.ContentType?.ToString().ToLower());
            }

            // Generate a new filename for every new blob
            string fileName = System.Guid.NewGuid().ToString();

            var blob = _blobContainer.GetBlockBlobReference(fileName);
            // Only the media type, without parameters, is stored as the blob's content type.
            blob.Properties.ContentType = headers.ContentType.MediaType;
            // Records the blob name so callers can read it from FileData once the multipart read
            // completes.
            this.FileData.Add(new MultipartFileData(headers, blob.Name));

            return blob.OpenWriteAsync().Result;
        }

        /// <summary>
        /// Writes to the blob with this name, replacing its content if it already exists.
        /// </summary>
        public async Task UploadFromStream(Stream stream, string filename)
        {
            var blob = _blobContainer.GetBlockBlobReference(filename);
            await blob.UploadFromStreamAsync(stream);
        }
    }
}
