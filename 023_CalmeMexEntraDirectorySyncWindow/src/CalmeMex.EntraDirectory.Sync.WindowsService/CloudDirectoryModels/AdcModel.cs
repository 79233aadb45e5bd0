/*
 * Collects directory object DTOs into one batch, reports how many it holds, and drops the list
 * when the batch is disposed.
 */
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.Model.Common.Dto;
using System;
using System.Collections.Generic;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.CloudDirectoryModels
{
    public class AdObjectBatch : IDisposable
    {
        public List<AdObjectDto> BatchedObjects { get; set; }

        #region Dispose Pattern

        private bool disposedValue;

        public int Count
        {
            get
            {
                return this.BatchedObjects.Count;
            }
        }

        /// <summary>
        /// Starts with an empty list, so Count is zero before anything is added.
        /// </summary>
        public AdObjectBatch()
        {
            this.BatchedObjects = new List<AdObjectDto>();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeat calls do nothing; the list is cleared only on explicit
            // disposal, but its reference is dropped either way.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.BatchedObjects?.Clear();
                }

                this.BatchedObjects = null;
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
        #endregion
    }
}
