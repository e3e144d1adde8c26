/*
 * Translates a LINQ predicate lambda into a SQL WHERE fragment with Dapper parameters. Where
 * records the lambda's parameters as row parameters and inlines invoked lambdas with
 * InvokeInliner. Predicate then walks the tree: logical nodes recurse, comparisons go to
 * Comparison, calls go to Method, and each operand goes through Value. Any subtree that does not
 * touch a row parameter is evaluated in process and added to the shared DynamicParameters under a
 * name from the caller's generator, so values never appear in the SQL text. Unsupported shapes
 * throw NotSupportedException.
 */
using Dapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SeviceLayer
{
    /// <summary>
    /// 把 Where 条件表达式转成带参数的 SQL。
    /// 支持：== != &lt; &lt;= &gt; &gt;=、&amp;&amp; || !、与 null 比较（IS NULL）、bool 列、可空 .Value/.HasValue、
    /// 枚举转换、string.Contains/StartsWith/EndsWith（LIKE）、集合.Contains(列)（IN）、string.IsNullOrEmpty，
    /// 以及 PredicateBuilder 合成的表达式（Invoke 另一个 lambda 时就地展开）。不含行参数的部分先求值再作为参数传入。
    /// </summary>
    internal class SqlExpression
    {
        private readonly DynamicParameters _param;
        private readonly Func<string> _nextName;
        /// <summary>
        /// Set by each Where call and read by DependsOnRow, so the private helpers work only inside
        /// a Where call on this instance.
        /// </summary>
        private HashSet<ParameterExpression> _rows;

        public SqlExpression(DynamicParameters param, Func<string> nextName)
        {
            _param = param;
            _nextName = nextName;
        }

        /// <summary>
        /// 条件
        /// </summary>
        public string Where(LambdaExpression lambda)
        {
            _rows = new HashSet<ParameterExpression>(lambda.Parameters);
            // Inlining runs first, so the parameters of an invoked lambda are replaced by the
            // outer arguments. Those arguments contain the row parameter, so DependsOnRow
            // recognises them.
            return Predicate(new InvokeInliner().Visit(lambda.Body));
        }

        /// <summary>
        /// 列名，如 i => i.isort、s => s.LastUpdateDateTime
        /// </summary>
        public static string Column(LambdaExpression lambda)
        {
            // Conversions are stripped before and after unwrapping .Value, so both (object)x.Col
            // and x.Col.Value give the quoted column name.
            var body = StripConvert(lambda.Body);
            if (body is MemberExpression m && m.Member.Name == "Value" && Nullable.GetUnderlyingType(m.Expression.Type) != null)
            {
                body = StripConvert(m.Expression);
            }
            if (body is MemberExpression member && member.Expression is ParameterExpression)
            {
                return DbMapping.Quote(member.Member.Name);
            }
            throw new NotSupportedException("不支持的列表达式：" + lambda);
        }

        private string Predicate(Expression e)
        {
            if (!DependsOnRow(e))
            {
                // A condition that does not depend on the row is decided now: true becomes 1=1,
                // and anything else, including null, becomes 1=0.
                return Evaluate(e) is bool b && b ? "1=1" : "1=0";
            }
            switch (e.NodeType)
            {
                case ExpressionType.AndAlso:
                // Non-short-circuit And and Or on bools are treated like && and ||. Each side is
                // wrapped in parentheses so that precedence survives.
                case ExpressionType.And:
                    var and = (BinaryExpression)e;
                    return "(" + Predicate(and.Left) + " AND " + Predicate(and.Right) + ")";
                case ExpressionType.OrElse:
                case ExpressionType.Or:
                    var or = (BinaryExpression)e;
                    return "(" + Predicate(or.Left) + " OR " + Predicate(or.Right) + ")";
                case ExpressionType.Not:
                    return "NOT " + Predicate(((UnaryExpression)e).Operand);
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    return Comparison((BinaryExpression)e);
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                case ExpressionType.Quote:
                    return Predicate(((UnaryExpression)e).Operand);
                case ExpressionType.Call:
                    return Method((MethodCallExpression)e);
                case ExpressionType.MemberAccess:
                    var member = (MemberExpression)e;
                    // x.Col.HasValue becomes (col IS NOT NULL), and the inner expression still
                    // goes through Value.
                    if (member.Member.Name == "HasValue" && Nullable.GetUnderlyingType(member.Expression.Type) != null)
                    {
                        return "(" + Value(member.Expression) + " IS NOT NULL)";
                    }
                    // bool 列
                    return "(" + Value(e) + " = 1)";
            }
            throw new NotSupportedException("不支持的条件表达式：" + e);
        }

        private string Comparison(BinaryExpression b)
        {
            if (b.NodeType == ExpressionType.Equal || b.NodeType == ExpressionType.NotEqual)
            {
                var isNull = b.NodeType == ExpressionType.Equal ? " IS NULL)" : " IS NOT NULL)";
                // A comparison with a null value must use IS NULL, because col = NULL is never
                // true in SQL. Both sides are checked, so null == x.Col also works, and Evaluate
                // runs only on sides that do not depend on the row.
                if (!DependsOnRow(b.Right) && Evaluate(b.Right) == null)
                {
                    return "(" + Value(b.Left) + isNull;
                }
                if (!DependsOnRow(b.Left) && Evaluate(b.Left) == null)
                {
                    return "(" + Value(b.Right) + isNull;
                }
            }
            string op;
            switch (b.NodeType)
            {
                case ExpressionType.Equal: op = " = "; break;
                case ExpressionType.NotEqual: op = " <> "; break;
                case ExpressionType.LessThan: op = " < "; break;
                case ExpressionType.LessThanOrEqual: op = " <= "; break;
                case ExpressionType.GreaterThan: op = " > "; break;
                default: op = " >= "; break;
            }
            // Both sides go through Value, so x.A < x.B compares two columns, while x.A == v adds
            // v as a parameter.
            return "(" + Value(b.Left) + op + Value(b.Right) + ")";
        }

        private string Method(MethodCallExpression call)
        {
            var method = call.Method;
            // 列.Contains/StartsWith/EndsWith(值)
            if (method.DeclaringType == typeof(string) && call.Object != null && call.Arguments.Count == 1
                && (method.Name == "Contains" || method.Name == "StartsWith" || method.Name == "EndsWith")
                && !DependsOnRow(call.Arguments[0]))
            {
                // Backslashes are escaped first, so the backslashes added for % and _ are not
                // doubled; the ESCAPE clause then makes them literal. For example, Contains("5%")
                // gives the pattern %5\%%.
                var text = Convert.ToString(Evaluate(call.Arguments[0]))
                    .Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
                var pattern = method.Name == "Contains" ? "%" + text + "%" : method.Name == "StartsWith" ? text + "%" : "%" + text;
                return "(" + Value(call.Object) + " LIKE " + AddParam(pattern) + " ESCAPE '\\')";
            }
            if (method.DeclaringType == typeof(string) && method.Name == "IsNullOrEmpty" && call.Arguments.Count == 1)
            {
                // Reached only when the argument depends on the row, because Predicate evaluates
                // row-free calls itself. The column text appears twice in the SQL.
                var col = Value(call.Arguments[0]);
                return "(" + col + " IS NULL OR " + col + " = '')";
            }
            // 集合.Contains(列)：Enumerable.Contains(list, 列) 或 list.Contains(列)
            Expression collection = null, item = null;
            // The static form covers Enumerable.Contains(list, x.Col), and the instance form
            // covers calls such as List<T>.Contains(x.Col).
            if (method.Name == "Contains" && method.IsStatic && call.Arguments.Count == 2)
            {
                collection = call.Arguments[0];
                item = call.Arguments[1];
            }
            else if (method.Name == "Contains" && !method.IsStatic && call.Arguments.Count == 1 && call.Object != null)
            {
                collection = call.Object;
                item = call.Arguments[0];
            }
            if (collection != null && !DependsOnRow(collection))
            {
                // The collection is evaluated once and each element becomes its own parameter, so
                // {1, 2} gives (col IN (two parameters)). A null or empty collection gives 1=0,
                // because IN () is not valid SQL.
                var values = (Evaluate(collection) as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                if (values.Count == 0)
                {
                    return "1=0";
                }
                return "(" + Value(item) + " IN (" + string.Join(",", values.Select(AddParam)) + "))";
            }
            throw new NotSupportedException("不支持的方法：" + call);
        }

        /// <summary>
        /// 比较的一侧：列名、或求值后的参数
        /// </summary>
        private string Value(Expression e)
        {
            if (!DependsOnRow(e))
            {
                var value = Evaluate(e);
                // A null that reaches this point, for example in x.A < null, is written as the SQL
                // literal NULL instead of a parameter.
                return value == null ? "NULL" : AddParam(value);
            }
            switch (e.NodeType)
            {
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    return Value(((UnaryExpression)e).Operand);
                case ExpressionType.MemberAccess:
                    var member = (MemberExpression)e;
                    // Only a member taken directly from the row parameter counts as a column; a
                    // deeper chain such as x.A.B throws below.
                    if (member.Expression is ParameterExpression)
                    {
                        return DbMapping.Quote(member.Member.Name);
                    }
                    if (member.Member.Name == "Value" && Nullable.GetUnderlyingType(member.Expression.Type) != null)
                    {
                        return Value(member.Expression);
                    }
                    if (member.Member.Name == "Length" && member.Expression.Type == typeof(string))
                    {
                        // s.Length maps to the SQL length() function, and the string inside can
                        // itself be a column.
                        return "length(" + Value(member.Expression) + ")";
                    }
                    break;
            }
            throw new NotSupportedException("不支持的表达式：" + e);
        }

        private string AddParam(object value)
        {
            if (value != null && value.GetType().IsEnum)
            {
                // Enums are passed as their underlying integer type, so the column is compared
                // with the stored number.
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }
            var name = _nextName();
            _param.Add(name, value);
            return "@" + name;
        }

        private bool DependsOnRow(Expression e)
        {
            // Each check uses a new visitor that walks the whole subtree; the result depends on
            // the _rows set by Where.
            var finder = new RowFinder(_rows);
            finder.Visit(e);
            return finder.Found;
        }

        private static Expression StripConvert(Expression e)
        {
            while (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked)
            {
                e = ((UnaryExpression)e).Operand;
            }
            return e;
        }

        /// <summary>
        /// 求值不含行参数的表达式（常量、捕获的局部变量、静态成员、方法调用等）
        /// </summary>
        private static object Evaluate(Expression e)
        {
            switch (e)
            {
                case ConstantExpression c:
                    return c.Value;
                // Fast path: fields and properties reached from a constant, from a static member
                // or through a member chain are read by reflection. A captured local variable is a
                // field on a ConstantExpression.
                case MemberExpression m when m.Expression == null || m.Expression is ConstantExpression || m.Expression is MemberExpression:
                    var target = m.Expression == null ? null : Evaluate(m.Expression);
                    if (m.Member is FieldInfo f)
                        return f.GetValue(target);
                    if (m.Member is PropertyInfo p)
                        return p.GetValue(target);
                    break;
            }
            // Anything else is wrapped in a parameterless lambda and compiled, which handles
            // calls, arithmetic and new expressions at the cost of a compile each time.
            return Expression.Lambda(e).Compile().DynamicInvoke();
        }

        private class RowFinder : ExpressionVisitor
        {
            private readonly HashSet<ParameterExpression> _rows;
            public bool Found;

            public RowFinder(HashSet<ParameterExpression> rows)
            {
                _rows = rows;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (_rows.Contains(node))
                    Found = true;
                return node;
            }
        }

        /// <summary>
        /// 展开 Invoke(lambda, 参数)：把 lambda 体中的形参换成实参
        /// </summary>
        private class InvokeInliner : ExpressionVisitor
        {
            private readonly Dictionary<ParameterExpression, Expression> _map = new Dictionary<ParameterExpression, Expression>();

            protected override Expression VisitInvocation(InvocationExpression node)
            {
                var target = node.Expression;
                // Quote nodes around the invoked lambda are unwrapped so the lambda itself can be
                // inlined.
                while (target.NodeType == ExpressionType.Quote)
                    target = ((UnaryExpression)target).Operand;
                if (target is LambdaExpression lambda)
                {
                    for (int i = 0; i < lambda.Parameters.Count; i++)
                    {
                        // Arguments are visited first, so invocations nested inside them are
                        // inlined too. The body is visited right after its parameters are mapped,
                        // which means the mapping for that invocation is the one in force.
                        _map[lambda.Parameters[i]] = Visit(node.Arguments[i]);
                    }
                    return Visit(lambda.Body);
                }
                return base.VisitInvocation(node);
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Parameters without a mapping, such as the outer row parameter, are left
                // unchanged.
                return _map.TryGetValue(node, out var replacement) ? replacement : node;
            }
        }
    }
}
