/*
 * Base for value-equality types: subclasses yield their equality components, and Equals,
 * GetHashCode and the == and != operators are all built on that sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Selvinix.Core
{
    internal abstract class ValueObject
    {
        #region Methods

        protected abstract IEnumerable<object> GetEqualityComponents();

        #endregion // Methods

        #region Overriden methods

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // The exact runtime type must match, so instances of different subclasses are never
            // equal, even with identical components.
            if (GetType() != obj.GetType())
                return false;

            var other = (ValueObject)obj;

            // Components are compared pairwise in order using their own Equals, so subclasses must
            // yield them in a stable order.
            return GetEqualityComponents().SequenceEqual(other.GetEqualityComponents());
        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            foreach (object component in GetEqualityComponents())
            {
                hash.Add(component);
            }

            return hash.ToHashCode();
        }

        public static bool operator ==(ValueObject a, ValueObject b)
        {
            if (a is null && b is null)
                return true;

            if (a is null || b is null)
                return false;

            return a.Equals(b);
        }

        public static bool operator !=(ValueObject a, ValueObject b)
        {
            return !(a == b);
        }

        #endregion // Overriden methods
    }
}
