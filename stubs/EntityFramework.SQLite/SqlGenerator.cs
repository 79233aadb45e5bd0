// Stand-in for an EF6 SQLite provider's SQL generation (none that runs here is served): SQLite SQL for the query, insert, update
// and delete command trees of the project's contexts. Every relational node becomes a sub-select whose columns are named by the
// node's element type, members of nested rows joined with dots ("Extent1.Id"); SQLite has no APPLY, so an APPLY becomes one
// correlated scalar sub-select per column of its right side, over the rows json_each numbers when it may give more than one.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using static EntityFramework.SQLite.SQLiteProviderServices;

namespace EntityFramework.SQLite
{
    internal class SqlGenerator
    {
        private readonly SQLiteCommand _command;
        private readonly Dictionary<string, string> _aliases = new Dictionary<string, string>();
        private int _nextAlias;
        private bool _dml;

        public SqlGenerator(SQLiteCommand command)
        {
            _command = command;
        }

        public string Generate(DbCommandTree tree)
        {
            switch (tree)
            {
                case DbQueryCommandTree query:
                    return Rel(query.Query);
                case DbInsertCommandTree insert:
                    return Insert(insert);
                case DbUpdateCommandTree update:
                    return Update(update);
                case DbDeleteCommandTree delete:
                    _dml = true;
                    _aliases[delete.Target.VariableName] = "";
                    return $"DELETE FROM {Target(delete.Target)} WHERE {Sc(delete.Predicate)}";
            }

            throw new NotSupportedException("SQLite stand-in: command tree " + tree.CommandTreeKind);
        }

        internal static SQLiteParameter Parameter(SQLiteCommand command, string name, TypeUsage type, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = (DbType)Enum.Parse(typeof(DbType), ((PrimitiveType)type.EdmType).PrimitiveTypeKind.ToString());
            parameter.Value = value ?? DBNull.Value;
            return parameter;
        }

        private string Insert(DbInsertCommandTree tree)
        {
            _dml = true;
            _aliases[tree.Target.VariableName] = "";
            string table = Target(tree.Target);
            string sql = tree.SetClauses.Count == 0 ? $"INSERT INTO {table} DEFAULT VALUES"
                : $"INSERT INTO {table} ({string.Join(", ", tree.SetClauses.Cast<DbSetClause>().Select(c => Sc(c.Property)))}) "
                  + $"VALUES ({string.Join(", ", tree.SetClauses.Cast<DbSetClause>().Select(c => Sc(c.Value)))})";
            return tree.Returning == null ? sql : $"{sql};\nSELECT {Select(tree.Returning, null)} FROM {table} WHERE rowid = last_insert_rowid()";
        }

        private string Update(DbUpdateCommandTree tree)
        {
            _dml = true;
            _aliases[tree.Target.VariableName] = "";
            string table = Target(tree.Target);
            var sets = tree.SetClauses.Cast<DbSetClause>().Select(c => $"{Sc(c.Property)} = {Sc(c.Value)}").ToList();
            if (sets.Count == 0)
            {
                string first = Q(Columns(Element(tree.Target.Expression), null)[0]);
                sets.Add($"{first} = {first}");
            }

            string sql = $"UPDATE {table} SET {string.Join(", ", sets)} WHERE {Sc(tree.Predicate)}";
            return tree.Returning == null ? sql : $"{sql};\nSELECT {Select(tree.Returning, null)} FROM {table} WHERE {Sc(tree.Predicate)}";
        }

        private static string Target(DbExpressionBinding target)
        {
            return Q(Table(((DbScanExpression)target.Expression).Target));
        }

        // columns of an element type: the primitive members of rows and entities, nested ones named by their path
        private static List<string> Columns(TypeUsage type, string prefix)
        {
            return type.EdmType is StructuralType structural
                ? structural.Members.OfType<EdmProperty>().SelectMany(p => Columns(p.TypeUsage, Join(prefix, p.Name))).ToList()
                : new List<string> { prefix ?? "value" };
        }

        private static string Join(string prefix, string name)
        {
            return prefix == null ? name : name == null ? prefix : prefix + "." + name;
        }

        private static TypeUsage Element(DbExpression collection)
        {
            return ((CollectionType)collection.ResultType.EdmType).TypeUsage;
        }

        private string Col(string alias, string column)
        {
            return (alias == "" ? "" : alias + ".") + Q(column);
        }

        // a relational expression as a SELECT
        private string Rel(DbExpression e)
        {
            switch (e)
            {
                case DbScanExpression scan:
                    return $"SELECT * FROM {Q(Table(scan.Target))}";
                case DbFilterExpression filter:
                    return $"SELECT * FROM {From(filter.Input)} WHERE {Sc(filter.Predicate)}";
                case DbProjectExpression project when project.Input.Expression is DbSortExpression sort:
                    string sorted = From(sort.Input);
                    _aliases[project.Input.VariableName] = _aliases[sort.Input.VariableName];
                    return $"SELECT {Select(project.Projection, null)} FROM {sorted}{OrderBy(sort.SortOrder)}";
                case DbProjectExpression project:
                    string from = From(project.Input);
                    return $"SELECT {Select(project.Projection, null)} FROM {from}";
                case DbSortExpression sort:
                    return $"SELECT * FROM {From(sort.Input)}{OrderBy(sort.SortOrder)}";
                case DbLimitExpression limit when limit.Argument is DbSortExpression sort:
                    return $"SELECT * FROM {From(sort.Input)}{OrderBy(sort.SortOrder)} LIMIT {Sc(limit.Limit)}";
                case DbLimitExpression limit:
                    return $"SELECT * FROM ({Rel(limit.Argument)}) LIMIT {Sc(limit.Limit)}";
                case DbSkipExpression skip:
                    return $"SELECT * FROM {From(skip.Input)}{OrderBy(skip.SortOrder)} LIMIT -1 OFFSET {Sc(skip.Count)}";
                case DbDistinctExpression distinct:
                    return $"SELECT DISTINCT * FROM ({Rel(distinct.Argument)})";
                case DbBinaryExpression set when e.ExpressionKind == DbExpressionKind.UnionAll || e.ExpressionKind == DbExpressionKind.Intersect
                                                 || e.ExpressionKind == DbExpressionKind.Except:
                    string op = e.ExpressionKind == DbExpressionKind.UnionAll ? "UNION ALL" : e.ExpressionKind.ToString().ToUpperInvariant();
                    return $"SELECT * FROM ({Rel(set.Left)}) {op} SELECT * FROM ({Rel(set.Right)})";
                case DbJoinExpression join:
                    string left = From(join.Left), right = From(join.Right);
                    string kind = join.ExpressionKind == DbExpressionKind.InnerJoin ? "INNER JOIN"
                        : join.ExpressionKind == DbExpressionKind.LeftOuterJoin ? "LEFT OUTER JOIN" : "FULL OUTER JOIN";
                    return $"SELECT {Spread(join.Left)}, {Spread(join.Right)} FROM {left} {kind} {right} ON {Sc(join.JoinCondition)}";
                case DbCrossJoinExpression cross:
                    string froms = string.Join(" CROSS JOIN ", cross.Inputs.Select(From).ToList());
                    return $"SELECT {string.Join(", ", cross.Inputs.Select(Spread))} FROM {froms}";
                case DbApplyExpression apply:
                    return Apply(apply);
                case DbGroupByExpression group:
                    string grouped = $"({Rel(group.Input.Expression)}) AS t{_nextAlias}";
                    _aliases[group.Input.VariableName] = _aliases[group.Input.GroupVariableName] = "t" + _nextAlias++;
                    var names = ((RowType)Element(group).EdmType).Properties;
                    var keys = group.Keys.Select(Sc).ToList();
                    var columns = keys.Concat(group.Aggregates.Select(Aggregate)).Select((c, i) => $"{c} AS {Q(names[i].Name)}");
                    return $"SELECT {string.Join(", ", columns)} FROM {grouped}{(keys.Count == 0 ? "" : " GROUP BY " + string.Join(", ", keys))}";
                case DbNewInstanceExpression rows:
                    return rows.Arguments.Count == 0
                        ? $"SELECT {string.Join(", ", Columns(Element(rows), null).Select(c => "NULL AS " + Q(c)))} WHERE 0"
                        : string.Join(" UNION ALL ", rows.Arguments.Select(a => "SELECT " + Select(a, null)));
            }

            throw new NotSupportedException("SQLite stand-in: relational expression " + e.ExpressionKind);
        }

        private string From(DbExpressionBinding binding)
        {
            string source = binding.Expression is DbScanExpression scan ? Q(Table(scan.Target)) : "(" + Rel(binding.Expression) + ")";
            string alias = "t" + _nextAlias++;
            _aliases[binding.VariableName] = alias;
            return source + " AS " + alias;
        }

        // the columns of a join input, named under its variable
        private string Spread(DbExpressionBinding binding)
        {
            var type = Element(binding.Expression);
            return string.Join(", ", Columns(type, null).Zip(Columns(type, binding.VariableName),
                (inner, outer) => $"{Col(_aliases[binding.VariableName], inner)} AS {Q(outer)}"));
        }

        private string Apply(DbApplyExpression apply)
        {
            string left = From(apply.Input);
            var type = Element(apply.Apply.Expression);
            bool single = SingleRow(apply.Apply.Expression);
            string n = "n" + _nextAlias++;
            // more than one row: json_each, whose argument may name the left side, numbers the right side's rows for each left row
            string rows = single ? "" : $" {(apply.ExpressionKind == DbExpressionKind.CrossApply ? "" : "LEFT ")}JOIN "
                                        + $"json_each((SELECT json_group_array(0) FROM ({Rel(apply.Apply.Expression)}))) AS {n}";
            var right = Columns(type, null).Zip(Columns(type, apply.Apply.VariableName), (inner, outer) => single
                ? $"(SELECT {Q(inner)} FROM ({Rel(apply.Apply.Expression)})) AS {Q(outer)}"
                : $"(SELECT {Q(inner)} FROM (SELECT *, row_number() OVER () AS \"#\" FROM ({Rel(apply.Apply.Expression)})) WHERE \"#\" = {n}.key + 1) AS {Q(outer)}");
            string where = single && apply.ExpressionKind == DbExpressionKind.CrossApply ? $" WHERE EXISTS ({Rel(apply.Apply.Expression)})" : "";
            return $"SELECT {Spread(apply.Input)}, {string.Join(", ", right)} FROM {left}{rows}{where}";
        }

        private static bool SingleRow(DbExpression e)
        {
            switch (e)
            {
                case DbLimitExpression limit:
                    return limit.Limit is DbConstantExpression c && Convert.ToInt64(c.Value) <= 1;
                case DbProjectExpression project:
                    return SingleRow(project.Input.Expression);
                case DbFilterExpression filter:
                    return SingleRow(filter.Input.Expression);
                case DbGroupByExpression group:
                    return group.Keys.Count == 0;
                case DbNewInstanceExpression rows:
                    return rows.Arguments.Count <= 1;
            }

            return false;
        }

        private string OrderBy(IList<DbSortClause> keys)
        {
            return " ORDER BY " + string.Join(", ", keys.Select(k => Sc(k.Expression) + (k.Ascending ? "" : " DESC")));
        }

        private string Aggregate(DbAggregate aggregate)
        {
            var function = (DbFunctionAggregate)aggregate;
            string name = function.Function.Name == "BigCount" ? "COUNT" : function.Function.Name.ToUpperInvariant();
            return $"{name}({(function.Distinct ? "DISTINCT " : "")}{Sc(function.Arguments[0])})";
        }

        private string Select(DbExpression e, string name)
        {
            return string.Join(", ", Expand(e, name).Select(c => $"{c.Key} AS {Q(c.Value)}"));
        }

        // the columns (SQL, name) of a value: one for a primitive, one per member of a row or entity
        private List<KeyValuePair<string, string>> Expand(DbExpression e, string name)
        {
            if (!(e.ResultType.EdmType is StructuralType structural))
            {
                return new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(Sc(e), name ?? "value") };
            }

            switch (e)
            {
                case DbNewInstanceExpression row:
                    return structural.Members.OfType<EdmProperty>().Zip(row.Arguments, (p, a) => Expand(a, Join(name, p.Name))).SelectMany(c => c).ToList();
                case DbNullExpression _:
                    return Columns(e.ResultType, name).Select(c => new KeyValuePair<string, string>("NULL", c)).ToList();
                default:
                    string path = Path(e, out string alias);
                    return Columns(e.ResultType, null).Zip(Columns(e.ResultType, name),
                        (inner, outer) => new KeyValuePair<string, string>(Col(alias, Join(path, inner)), outer)).ToList();
            }
        }

        // the member path of a property chain over a variable
        private string Path(DbExpression e, out string alias)
        {
            switch (e)
            {
                case DbVariableReferenceExpression variable:
                    alias = _aliases[variable.VariableName];
                    return null;
                case DbPropertyExpression property:
                    return Join(Path(property.Instance, out alias), property.Property.Name);
            }

            throw new NotSupportedException("SQLite stand-in: member of " + e.ExpressionKind);
        }

        // a scalar expression
        private string Sc(DbExpression e)
        {
            switch (e)
            {
                case DbConstantExpression constant:
                    return Literal(constant);
                case DbNullExpression _:
                    return "NULL";
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbPropertyExpression property when property.Instance is DbNewInstanceExpression row:
                    return Sc(row.Arguments[((StructuralType)row.ResultType.EdmType).Members.IndexOf(property.Property)]);
                case DbPropertyExpression _:
                case DbVariableReferenceExpression _:
                    string path = Path(e, out string alias);
                    return Col(alias, path ?? "value");
                case DbComparisonExpression compare:
                    return $"({Sc(compare.Left)} {Operator(e.ExpressionKind)} {Sc(compare.Right)})";
                case DbAndExpression and:
                    return $"({Sc(and.Left)} AND {Sc(and.Right)})";
                case DbOrExpression or:
                    return $"({Sc(or.Left)} OR {Sc(or.Right)})";
                case DbNotExpression not:
                    return $"(NOT {Sc(not.Argument)})";
                case DbIsNullExpression isNull:
                    return "(" + string.Join(" AND ", Expand(isNull.Argument, null).Select(c => c.Key + " IS NULL")) + ")";
                case DbLikeExpression like:
                    string escape = like.Escape is DbNullExpression ? "" : " ESCAPE " + Sc(like.Escape);
                    return $"({Sc(like.Argument)} LIKE {Sc(like.Pattern)}{escape})";
                case DbArithmeticExpression arithmetic:
                    return e.ExpressionKind == DbExpressionKind.UnaryMinus ? $"(-{Sc(arithmetic.Arguments[0])})"
                        : $"({Sc(arithmetic.Arguments[0])} {Operator(e.ExpressionKind)} {Sc(arithmetic.Arguments[1])})";
                case DbCaseExpression @case:
                    return "(CASE" + string.Concat(@case.When.Select((w, i) => $" WHEN {Sc(w)} THEN {Sc(@case.Then[i])}"))
                                   + $" ELSE {Sc(@case.Else)} END)";
                case DbCastExpression cast:
                    return Cast(cast);
                case DbInExpression @in:
                    return $"({Sc(@in.Item)} IN ({string.Join(", ", @in.List.Select(Sc))}))";
                case DbIsEmptyExpression empty:
                    return $"(NOT EXISTS ({Rel(empty.Argument)}))";
                case DbElementExpression element:
                    return $"({Rel(element.Argument)})";
                case DbFunctionExpression function:
                    return Function(function);
            }

            throw new NotSupportedException("SQLite stand-in: expression " + e.ExpressionKind);
        }

        private static string Operator(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.Equals: return "=";
                case DbExpressionKind.NotEquals: return "<>";
                case DbExpressionKind.LessThan: return "<";
                case DbExpressionKind.LessThanOrEquals: return "<=";
                case DbExpressionKind.GreaterThan: return ">";
                case DbExpressionKind.GreaterThanOrEquals: return ">=";
                case DbExpressionKind.Plus: return "+";
                case DbExpressionKind.Minus: return "-";
                case DbExpressionKind.Multiply: return "*";
                case DbExpressionKind.Divide: return "/";
                case DbExpressionKind.Modulo: return "%";
            }

            throw new NotSupportedException("SQLite stand-in: operator " + kind);
        }

        private string Literal(DbConstantExpression constant)
        {
            object value = constant.Value;
            if (!_dml)
            {
                switch (value)
                {
                    case bool b:
                        return b ? "1" : "0";
                    case string s:
                        return "'" + s.Replace("'", "''") + "'";
                    case int _:
                    case long _:
                    case short _:
                    case byte _:
                    case double _:
                    case decimal _:
                        return Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }

            string name = "c" + _command.Parameters.Count;
            _command.Parameters.Add(Parameter(_command, name, constant.ResultType, value));
            return "@" + name;
        }

        private string Cast(DbCastExpression cast)
        {
            switch (((PrimitiveType)cast.ResultType.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean:
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.Int16:
                case PrimitiveTypeKind.Int32:
                case PrimitiveTypeKind.Int64:
                    return $"CAST({Sc(cast.Argument)} AS INTEGER)";
                case PrimitiveTypeKind.Double:
                case PrimitiveTypeKind.Single:
                    return $"CAST({Sc(cast.Argument)} AS REAL)";
                case PrimitiveTypeKind.String:
                    return $"CAST({Sc(cast.Argument)} AS TEXT)";
            }

            return Sc(cast.Argument);
        }

        // EF's canonical functions
        private string Function(DbFunctionExpression function)
        {
            var a = function.Arguments.Select(Sc).ToList();
            switch (function.Function.Name)
            {
                case "Contains": return $"(instr(lower({a[0]}), lower({a[1]})) > 0)";
                case "StartsWith": return $"(substr({a[0]}, 1, length({a[1]})) = {a[1]})";
                case "EndsWith": return $"(substr({a[0]}, -length({a[1]})) = {a[1]})";
                case "IndexOf": return $"instr({a[1]}, {a[0]})";
                case "Trim": return $"trim({a[0]})";
                case "LTrim": return $"ltrim({a[0]})";
                case "RTrim": return $"rtrim({a[0]})";
                case "ToLower": return $"lower({a[0]})";
                case "ToUpper": return $"upper({a[0]})";
                case "Length": return $"length({a[0]})";
                case "Substring": return $"substr({a[0]}, {a[1]}, {a[2]})";
                case "Left": return $"substr({a[0]}, 1, {a[1]})";
                case "Replace": return $"replace({a[0]}, {a[1]}, {a[2]})";
                case "Concat": return $"({a[0]} || {a[1]})";
                case "Abs": return $"abs({a[0]})";
                case "Round": return $"round({string.Join(", ", a)})";
            }

            throw new NotSupportedException("SQLite stand-in: function " + function.Function.FullName);
        }
    }
}
