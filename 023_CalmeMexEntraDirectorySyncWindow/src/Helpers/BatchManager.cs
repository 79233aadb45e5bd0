using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CalmeMex.EntraDirectory.Sync.WindowsService.CloudDirectoryModels;
using CalmeMex.EntraDirectory.Sync.WindowsService.Properties;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Dto;
using CalmeMex.Windows.Native;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;

/// <summary>
/// Groups AD objects into batches of Settings.Default.ScanBatchSize and hands each full batch to
/// BatchQueue for upload. Only BatchQueue is a concurrent collection; _currentBatch and
/// BatchesBeingProcessed have no locking here.
/// </summary>
public class BatchManager : IDisposable
{
    private static readonly ILogger _logger = new EnhancedDesktopLogger();
    private AdObjectBatch _currentBatch;
    public bool ErrorReturnedFromBatch { get; set; } = false;

    // VOLATILE
    public ConcurrentQueue<AdObjectBatch> BatchQueue { get; private set; }
    // ^- Batches to be processed.

    public List<AdObjectBatch> BatchesBeingProcessed { get; set; }
    // ^- NON-volatile list to hold batches that are being processed.

    public bool BatchesAreComplete => !((BatchQueue != null && BatchQueue.Any()) ||
                                        (BatchesBeingProcessed != null && BatchesBeingProcessed.Any()));

    public BatchManager()
    {
        BatchQueue = new ConcurrentQueue<AdObjectBatch>();
        BatchesBeingProcessed = new List<AdObjectBatch>();

        _currentBatch = new AdObjectBatch();
    }

    public void AddToCurrentBatch(AdObjectDto adObjectDto)
    {
        // Duplicates are judged by AdObjectDto's own equality. To replace an entry that has the
        // same DistinguishedName, use MergeWithCurrentBatch instead.
        if (!_currentBatch.BatchedObjects.Contains(adObjectDto))
            _currentBatch.BatchedObjects.Add(adObjectDto);

        // The setting is read on every add, so a changed size takes effect on the next add.
        // Because the test is >=, a size of 0 or less flushes a batch of one each time.
        var scanBatchSize = Settings.Default.ScanBatchSize;

        // Is the batch full?
        if (_currentBatch.Count >= scanBatchSize)
        {
            FlushCurrentBatch();
        }
    }

    public void MergeWithCurrentBatch(AdObjectDto adObjectDto)
    {
        // Check if the item already exists in the current batch.
        // If so, remove it from the batch before adding the item.
        if (_currentBatch.BatchedObjects.Any()) {
            // DistinguishedName is matched case-insensitively, so names that differ only in case
            // count as the same object. Only the first match is removed.
            var existingAdObject =
                _currentBatch.BatchedObjects.FirstOrDefault(p => p.DistinguishedName.Equals(
                    adObjectDto.DistinguishedName, StringComparison.InvariantCultureIgnoreCase));

            if (existingAdObject != null)
                _currentBatch.BatchedObjects.Remove(existingAdObject); // Remove the existing item from the batch          
        }

        // Add the item (again), as the uac/etc will have changed..
        AddToCurrentBatch(adObjectDto);
    }

    public void FlushCurrentBatch()
    {
        // Empty batches are never enqueued, so flushing at the end of a scan with nothing pending
        // adds nothing.
        if (_currentBatch.Count == 0)
            return;

        _logger.Info(
            "Added batch to Entra object queue");
        // Add batch to upload queue..
        BatchQueue.Enqueue(_currentBatch);
        _logger.Info(string.Format("Batch of size {0} enqueued",
            _currentBatch.Count));

        // Start new batch..
        _currentBatch = new AdObjectBatch();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Dispose managed resources
            _currentBatch?.Dispose();
            // After disposal, Add and Flush throw because the fields are null. BatchesAreComplete
            // tolerates the nulls and reads true.
            _currentBatch = null;

            // Clear collections
            BatchQueue = null;
            BatchesBeingProcessed?.Clear();
            BatchesBeingProcessed = null;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
