/*
 * Wraps one attribute of an EntityWrapper so that plug-in code reads a typed value, taken from the
 * request's Target or else from the pre-image. A bound instance reads live on every access. An
 * instance built from a value holds it fixed, which is the form used for PreImage results and
 * implicit conversions. Equality compares resolved values.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xrm.Sdk;

namespace Lorvetro.timeSys.Plugins.Helper
{
    /// <summary>
    /// An attribute of an entity wrapper: its value in the request's Target, else in the pre-image.
    /// </summary>
    public class ModelAttribute<T>
    {
        /// <summary>
        /// Used only when Entity is null; a bound instance ignores it.
        /// </summary>
        private readonly T value;

        public ModelAttribute(T value)
        {
            this.value = value;
        }

        public ModelAttribute(EntityWrapper entity, string attributeName)
        {
            Entity = entity;
            AttributeName = attributeName;
        }

        public EntityWrapper Entity { get; set; }

        public string AttributeName { get; set; }

        /// <summary>The attribute is in this request's Target.</summary>
        public bool HasValue
        {
            get { return Entity != null && Entity.Contains(AttributeName); }
        }

        /// <summary>The attribute has no value: in the Target where it holds it, else in the pre-image.</summary>
        public bool IsNull
        {
            // HasValue picks the source: an attribute present in the Target is read there even
            // when it holds null. A field cleared in this request therefore counts as null and
            // does not fall back to the pre-image.
            get { return Entity == null ? value == null : Raw(HasValue ? Entity : Entity.PreImage) == null; }
        }

        public T Value
        {
            get { return Entity == null ? value : Convert(Raw(HasValue ? Entity : Entity.PreImage)); }
        }

        /// <summary>The value before this request.</summary>
        public ModelAttribute<T> PreImage
        {
            // The result is detached and holds a fixed value. When the pre-image is missing or
            // lacks the attribute, that value is default(T).
            get { return new ModelAttribute<T>(Entity == null ? default(T) : Convert(Raw(Entity.PreImage))); }
        }

        protected virtual T Convert(object raw)
        {
            // The plain cast throws InvalidCastException when T is not the stored type, for
            // example when T is int but an OptionSetValue is stored.
            return raw == null ? default(T) : (T)raw;
        }

        private object Raw(Entity entity)
        {
            return entity == null ? null : entity.GetAttributeValue<object>(AttributeName);
        }

        public static implicit operator ModelAttribute<T>(T value)
        {
            return new ModelAttribute<T>(value);
        }

        public static implicit operator T(ModelAttribute<T> attribute)
        {
            return attribute == null ? default(T) : attribute.Value;
        }

        public static bool operator ==(ModelAttribute<T> left, ModelAttribute<T> right)
        {
            // The casts to object avoid calling this operator again. A null wrapper equals one
            // whose value is default(T).
            return EqualityComparer<T>.Default.Equals(((object)left == null) ? default(T) : left.Value, ((object)right == null) ? default(T) : right.Value);
        }

        public static bool operator !=(ModelAttribute<T> left, ModelAttribute<T> right)
        {
            return !(left == right);
        }

        public static bool operator ==(ModelAttribute<T> left, T right)
        {
            return left == new ModelAttribute<T>(right);
        }

        public static bool operator !=(ModelAttribute<T> left, T right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is ModelAttribute<T> other && this == other;
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(Value);
        }

        public override string ToString()
        {
            return Value == null ? string.Empty : Value.ToString();
        }
    }

    /// <summary>
    /// An option set attribute of an entity wrapper, read as the enum T.
    /// </summary>
    public class ModelAttributeOptionSet<T> : ModelAttribute<T> where T : struct, Enum
    {
        public ModelAttributeOptionSet(T value) : base(value)
        {
        }

        public ModelAttributeOptionSet(EntityWrapper entity, string attributeName) : base(entity, attributeName)
        {
        }

        protected override T Convert(object raw)
        {
            // The stored integer becomes T: 2 gives the member whose value is 2. An integer with
            // no member still converts, to an unnamed value. A missing value gives default(T).
            return raw == null ? default(T) : (T)Enum.ToObject(typeof(T), ((OptionSetValue)raw).Value);
        }

        public static implicit operator ModelAttributeOptionSet<T>(T value)
        {
            return new ModelAttributeOptionSet<T>(value);
        }
    }
}
