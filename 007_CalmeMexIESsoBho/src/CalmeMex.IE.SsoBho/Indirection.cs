/*
 * Wraps one reference in a shared box, so every holder of the box sees each Set or Clear.
 */
namespace CalmeMex.IE.SsoBho {
    public class Indirection<T> where T : class {
        public T Item { get; set; }

        /// <summary>
        /// Leaves Item null until Set is called.
        /// </summary>
        public Indirection() {}
        public Indirection(T item) {
            Item = item;
        }

        public void Clear() {
            Item = null;
        }

        public void Set(T item) {
            Item = item;
        }
    }
}
