/*
 * Holds a connector count with optional feature flags. Implicit conversion from a long fills only
 * the count and leaves Features null.
 */
using System;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    public class ActiveDirectoryConnectorsCount {
        public int Count { get; set; }
        public SupportedFeatures? Features { get; set; }

        public ActiveDirectoryConnectorsCount() {
        }

        public ActiveDirectoryConnectorsCount(int count, SupportedFeatures? features = default) {
            Count = count;
            Features = features;
        }

        public static implicit operator ActiveDirectoryConnectorsCount(Int64 count) {
            // The cast truncates, so in an unchecked context 4294967297 becomes 1.
            return new ActiveDirectoryConnectorsCount((int)count);
        }
    }
}
