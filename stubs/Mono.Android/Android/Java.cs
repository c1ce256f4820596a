// Stand-in for Mono.Android: Java.Lang objects, exceptions and reflection, and Org.Json, plain.
using System;
using System.Reflection;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Class Class => new Class(GetType());

        /// <summary>
        /// Empty here, so no Java peer is released, unlike Java.Lang.Object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class Class : Object
    {
        readonly Type _type;

        internal Class(Type type)
        {
            _type = type;
        }

        public Reflect.Field GetDeclaredField(string name)
        {
            var field = _type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            return field != null ? new Reflect.Field(field) : throw new NoSuchFieldException(name);
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message = null) : base(message)
        {
        }

        public virtual string LocalizedMessage => Message;
    }

    public class Exception : Throwable
    {
        public Exception(string message = null) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message = null) : base(message)
        {
        }
    }

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message = null) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Object
    {
        readonly FieldInfo _field;

        internal Field(FieldInfo field)
        {
            _field = field;
        }

        public bool Accessible { get; set; }

        /// <summary>
        /// Works on private fields whatever Accessible says, where Java throws
        /// IllegalAccessException unless it is set.
        /// </summary>
        public void SetBoolean(Object target, bool value) => _field.SetValue(target, value);
    }
}

namespace Org.Json
{
    public class JSONObject : Java.Lang.Object
    {
    }
}
