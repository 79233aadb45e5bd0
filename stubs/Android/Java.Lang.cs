// Stand-in for Xamarin.Android's Java.Lang.Object and Java.Lang.String (Mono.Android): a .NET value in place of the Java object,
// with the conversions 016 uses (int and string in and out, as a view's tag).
namespace Java.Lang
{
    public class Object
    {
        private readonly object _value;

        public Object()
        {
        }

        private Object(object value)
        {
            _value = value;
        }

        public static implicit operator Object(int value) => new Object(value);

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static explicit operator int(Object value) => (int)value._value;

        public static explicit operator string(Object value) => value?.ToString();

        public override string ToString() => _value?.ToString() ?? base.ToString();
    }

    public sealed class String : Object
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value;
        }

        public override string ToString() => _value;
    }
}
