/*
 * Builds LINQ expression predicates that can be chained, starting from True and adding conditions
 * with And.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace ComBusinessLayer.ServiceHelper
{
    /// <summary>
    /// 动态拼接查询条件
    /// </summary>
    public static class PredicateBuilder
    {
        /// <summary>
        /// 恒为真的起始条件
        /// </summary>
        public static Expression<Func<T, bool>> True<T>()
        {
            return f => true;
        }

        /// <summary>
        /// 两个条件取与
        /// </summary>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expr1, Expression<Func<T, bool>> expr2)
        {
            // expr2 is invoked with expr1's own parameters so both conditions test the same item,
            // and AndAlso skips expr2 when expr1 is false.
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expr1.Body, invokedExpr), expr1.Parameters);
        }
    }
}
