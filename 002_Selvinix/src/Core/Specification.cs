/*
 * Base for predicate objects: subclasses supply a boolean expression tree, which callers can use
 * either compiled or as an expression.
 */
using System;
using System.Linq.Expressions;

namespace Selvinix.Core
{
    internal abstract class Specification<T>
    {
        #region Core methods
        internal abstract Expression<Func<T, bool>> ToExpression();

        internal Func<T, bool> ToFunc()
        {
            // Compiles a new delegate on every call, and IsSatisfiedBy does the same for each
            // entity.
            return ToExpression().Compile();
        }

        /// <summary>
        /// Converting a null specification throws NullReferenceException here.
        /// </summary>
        public static implicit operator Func<T, bool> (Specification<T> spec)
        {
            return spec.ToFunc();
        }

        public static implicit operator Expression<Func<T, bool>> (Specification<T> spec)
        {
            return spec.ToExpression();
        }

        internal bool IsSatisfiedBy(T entity)
        {
            return ToExpression().Compile().Invoke(entity);
        }

        #endregion Core methods
    }
}
