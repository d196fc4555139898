/*
 * Base for enumeration-like classes whose members are static instances that carry an int value and
 * a display name. GetAll collects a subclass's public static fields by reflection, and FromValue
 * and FromDisplayName search that set through Parse. Equality comes from ValueObject and compares
 * both the value and the display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Selvinix.Core
{
    internal abstract class ValueEnum : ValueObject
    {
        #region Constructor

        protected ValueEnum(int value, string displayName)
        {
            Value = value;
            DisplayName = displayName;
        }

        #endregion // Constructor

        #region Properties

        internal int Value { get; }

        internal string DisplayName { get; }

        #endregion // Properties

        #region Public methods

        public override string ToString() => DisplayName;

        #endregion

        #region Internal methods

        internal static IEnumerable<T> GetAll<T>() where T : ValueEnum
        {
            var fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static);
            // Each public static field is cast to T, so a field of any other type makes Cast throw
            // InvalidCastException when the sequence is enumerated.
            return fields.Select(f => f.GetValue(null)).Cast<T>();
        }

        internal static int AbsoluteDifference(ValueEnum firstValue, ValueEnum secondValue)
        {
            // Order does not matter: values 3 and 1 give 2 either way round.
            return Math.Abs(firstValue.Value - secondValue.Value);
        }

        internal static T FromValue<T>(int value) where T : ValueEnum
        {
            return Parse<T, int>(value, "value", item => item.Value == value);
        }

        internal static T FromDisplayName<T>(string displayName) where T : ValueEnum
        {
            return Parse<T, string>(displayName, "display name", item => item.DisplayName == displayName);
        }

        #endregion  // Internal methods

        #region Private methods

        private static T Parse<T, TValue>(TValue value, string description, Func<T, bool> predicate) where T : ValueEnum
        {
            T match;
            try
            {
                // First returns a matching field. When nothing matches, its
                // InvalidOperationException becomes an ApplicationException naming the value, the
                // description and the type.
                match = GetAll<T>().First(predicate);
            }
            catch (InvalidOperationException)
            {
                throw new ApplicationException($"'{value}' is not a valid {description} in {typeof(T)}");
            }

            return match;
        }

        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return Value;
            yield return DisplayName;
        }

        #endregion
    }
}
