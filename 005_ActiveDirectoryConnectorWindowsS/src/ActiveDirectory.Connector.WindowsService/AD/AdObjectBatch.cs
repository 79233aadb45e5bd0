/*
 * Collects AD object DTOs into one batch list that callers fill directly through the settable
 * property, and empties and drops that list on disposal.
 */
using CalmeMex.ActiveDirectory.Dto;
using System;
using System.Collections.Generic;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.AD
{
    public class AdObjectBatch : IDisposable
    {
        #region IDisposable Support

        /// <summary>
        /// Makes Dispose run its cleanup once; later calls return at once.
        /// </summary>
        private bool disposedValue = false;

        #endregion //IDisposable Support

        public List<AdObjectDto> BatchedObjects { get; set; }

        public int Count
        {
            // Throws after Dispose, since BatchedObjects is then null.
            get { return BatchedObjects.Count; }
        }

        #region Constructors

        public AdObjectBatch()
        {
            BatchedObjects = new List<AdObjectDto>();
        }

        #endregion Constructors

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Clears the list before releasing it, so any other reference to the same list
                    // also sees it empty.
                    BatchedObjects?.Clear();
                }

                BatchedObjects = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion IDisposable Support
    }
}
