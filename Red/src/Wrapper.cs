namespace Red {
    /// <summary>
    /// Holds a single value of any type, including primitive types, behind one field; the implicit
    /// conversions go in both directions.
    /// </summary>
    internal class Wrapper<T> { // so we can wrap primitive types in xml

        public T value;

        public static implicit operator T(Wrapper<T> wrapper) {
            return wrapper.value;
        }

        public static implicit operator Wrapper<T>(T t) {
            return new Wrapper<T>(t);
        }

        public Wrapper(T value) {
            this.value = value;
        }
    }
}
