// Stand-in for MySql.Data.Entity (EF6 provider for MySQL/MariaDB): turns EF6 command trees (query, insert,
// update, delete) into MySQL SQL. Written from EF6's DbCommandTree/DbExpression contract. Relational nodes are
// merged into one SELECT where SQL allows it, since MariaDB rejects outer references inside derived tables.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using MySql.Data.MySqlClient;

namespace MySql.Data.Entity
{
    internal sealed class SqlGen
    {
        abstract class Val { }

        sealed class Sc : Val
        {
            public readonly string S; public readonly TypeUsage T; public readonly bool Col;
            public Sc(string s, TypeUsage t, bool col = false) { S = s; T = t; Col = col; }
        }

        sealed class St : Val
        {
            public readonly List<KeyValuePair<string, Val>> M = new List<KeyValuePair<string, Val>>();
            public St Add(string n, Val v) { M.Add(new KeyValuePair<string, Val>(n, v)); return this; }
            public Val Get(string n) { return M.First(m => m.Key == n).Value; }
        }

        sealed class Sel
        {
            public string From, Group, Order, Limit, Offset; public bool IsJoin, Distinct; public Val Row;
            public List<string> Where = new List<string>();
            public bool Plain { get { return !Distinct && Group == null && Limit == null && Offset == null; } }
        }

        readonly bool literals;
        readonly Dictionary<string, Val> vars = new Dictionary<string, Val>();
        int aliases;
        public readonly List<MySqlParameter> Params = new List<MySqlParameter>();

        /// <param name="literals">Write constants as SQL literals (migration scripts) instead of parameters.</param>
        public SqlGen(bool literals) { this.literals = literals; }

        public static string Q(string name) { return "`" + name.Replace("`", "``") + "`"; }

        public string Generate(DbCommandTree tree, out Type[] types)
        {
            types = null;
            switch (tree)
            {
                case DbQueryCommandTree q:
                    var sql = Render(R(q.Query), out var cols);
                    types = cols.Select(c => Clr(c.Value.T)).ToArray();
                    return sql;
                case DbInsertCommandTree i: return Insert(i, out types);
                case DbUpdateCommandTree u: return Update(u, out types);
                case DbDeleteCommandTree d:
                    vars[d.Target.VariableName] = RowOf(d.Target, null);
                    return "DELETE FROM " + Table(d.Target) + " WHERE " + S(d.Predicate);
                // Unlike MySql.Data.Entity, which also turns function command trees into stored
                // procedure calls, this stub throws for those and for any other tree kind not
                // matched above.
                default: throw new NotSupportedException("The MySQL provider does not support " + tree.GetType().Name + ".");
            }
        }

        #region DML
        static string Table(DbExpressionBinding target)
        {
            var es = ((DbScanExpression)target.Expression).Target;
            return Q(es.Table ?? es.Name);
        }

        static Val RowOf(DbExpressionBinding target, string alias)
        {
            return RowOf(((DbScanExpression)target.Expression).Target.ElementType, alias);
        }

        static St RowOf(EntityTypeBase type, string alias)
        {
            var st = new St();
            foreach (var p in type.Members.OfType<EdmProperty>()) st.Add(p.Name, new Sc((alias == null ? "" : alias + ".") + Q(p.Name), p.TypeUsage, true));
            return st;
        }

        string Returning(DbExpression returning, string table, string where, out Type[] types)
        {
            var cols = new List<KeyValuePair<string, Sc>>();
            Leaves(E(returning), "C", cols, new HashSet<string>());
            types = cols.Select(c => Clr(c.Value.T)).ToArray();
            return ";\nSELECT " + string.Join(", ", cols.Select(c => c.Value.S)) + " FROM " + table + " WHERE ROW_COUNT() > 0 AND " + where;
        }

        string Insert(DbInsertCommandTree t, out Type[] types)
        {
            types = null;
            var table = Table(t.Target);
            var set = t.SetClauses.Cast<DbSetClause>().ToDictionary(c => ((DbPropertyExpression)c.Property).Property.Name, c => S(c.Value));
            var sql = "INSERT INTO " + table + " (" + string.Join(", ", set.Keys.Select(Q)) + ") VALUES (" + string.Join(", ", set.Values) + ")";
            if (t.Returning == null) return sql;
            vars[t.Target.VariableName] = RowOf(t.Target, null);
            var keys = ((DbScanExpression)t.Target.Expression).Target.ElementType.KeyMembers;
            var where = string.Join(" AND ", keys.Select(k => Q(k.Name) + " = " + (set.TryGetValue(k.Name, out var v) ? v : "LAST_INSERT_ID()")));
            return sql + Returning(t.Returning, table, where, out types);
        }

        string Update(DbUpdateCommandTree t, out Type[] types)
        {
            types = null;
            var table = Table(t.Target);
            vars[t.Target.VariableName] = RowOf(t.Target, null);
            var set = t.SetClauses.Cast<DbSetClause>().Select(c => Q(((DbPropertyExpression)c.Property).Property.Name) + " = " + S(c.Value)).ToList();
            if (set.Count == 0)
            {
                var k = Q(((DbScanExpression)t.Target.Expression).Target.ElementType.KeyMembers[0].Name);
                set.Add(k + " = " + k);
            }
            var where = S(t.Predicate);
            var sql = "UPDATE " + table + " SET " + string.Join(", ", set) + " WHERE " + where;
            return t.Returning == null ? sql : sql + Returning(t.Returning, table, where, out types);
        }
        #endregion

        #region SELECT assembly
        string Alias() { return "t" + (++aliases); }

        static void Leaves(Val v, string name, List<KeyValuePair<string, Sc>> acc, HashSet<string> used)
        {
            if (v is St st) { foreach (var m in st.M) Leaves(m.Value, m.Key, acc, used); return; }
            var n = name; for (int i = 1; !used.Add(n.ToLowerInvariant()); i++) n = name + i;
            acc.Add(new KeyValuePair<string, Sc>(n, (Sc)v));
        }

        static Val Remap(Val v, List<KeyValuePair<string, Sc>> cols, ref int i, string alias)
        {
            if (v is Sc sc) { var c = cols[i++]; return new Sc(alias + "." + Q(c.Key), sc.T, true); }
            var r = new St();
            foreach (var m in ((St)v).M) r.Add(m.Key, Remap(m.Value, cols, ref i, alias));
            return r;
        }

        static Val MapLeaves(Val v, Func<Sc, Val> f)
        {
            if (v is Sc sc) return f(sc);
            var r = new St();
            foreach (var m in ((St)v).M) r.Add(m.Key, MapLeaves(m.Value, f));
            return r;
        }

        static bool AllCol(Val v) { return v is Sc sc ? sc.Col : ((St)v).M.All(m => AllCol(m.Value)); }

        static string Render(Sel s, out List<KeyValuePair<string, Sc>> cols)
        {
            cols = new List<KeyValuePair<string, Sc>>();
            Leaves(s.Row, "C1", cols, new HashSet<string>());
            var sql = "SELECT " + (s.Distinct ? "DISTINCT " : "") + (cols.Count == 0 ? "1 AS `X`" : string.Join(", ", cols.Select(c => c.Value.S + " AS " + Q(c.Key))));
            if (s.From != null) sql += " FROM " + s.From; else if (s.Where.Count > 0) sql += " FROM DUAL";
            if (s.Where.Count > 0) sql += " WHERE " + string.Join(" AND ", s.Where);
            if (!string.IsNullOrEmpty(s.Group)) sql += " GROUP BY " + s.Group;
            if (s.Order != null) sql += " ORDER BY " + s.Order;
            if (s.Limit != null || s.Offset != null) sql += " LIMIT " + (s.Limit ?? "18446744073709551615") + (s.Offset != null ? " OFFSET " + s.Offset : "");
            return sql;
        }

        Sel Wrap(Sel s)
        {
            var a = Alias(); var sql = Render(s, out var cols); int i = 0;
            return new Sel { From = "(" + sql + ") AS " + a, Row = Remap(s.Row, cols, ref i, a) };
        }

        /// <summary>The relational input of a binding, wrapped into a derived table when it can't be merged.</summary>
        Sel Input(DbExpressionBinding b, Func<Sel, bool> mergeable)
        {
            var s = R(b.Expression);
            if (!mergeable(s)) s = Wrap(s);
            vars[b.VariableName] = s.Row;
            return s;
        }

        Sel Joined(Sel l, Sel r, string kind, string on, bool outer, string lv, string rv)
        {
            var where = outer ? r.Where : new List<string>();
            var s = new Sel
            {
                From = l.From + " " + kind + " " + (r.IsJoin ? "(" + r.From + ")" : r.From) + " ON " + string.Join(" AND ", new[] { on }.Concat(where)),
                IsJoin = true, Row = new St().Add(lv, l.Row).Add(rv, r.Row)
            };
            s.Where.AddRange(l.Where);
            if (!outer) s.Where.AddRange(r.Where);
            return s;
        }

        /// <summary>Each leaf of a one-row relational expression as a scalar subquery.</summary>
        Val Scalars(Sel s)
        {
            if (s.Limit == null) s.Limit = "1";
            return MapLeaves(s.Row, leaf =>
            {
                var row = s.Row; s.Row = leaf;
                var sql = Render(s, out _);
                s.Row = row;
                return new Sc("(" + sql + ")", leaf.T);
            });
        }

        Sel R(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                {
                    var es = ((DbScanExpression)e).Target; var a = Alias();
                    var from = es.DefiningQuery != null ? "(" + es.DefiningQuery + ")" : Q(es.Table ?? es.Name);
                    return new Sel { From = from + " AS " + a, Row = RowOf(es.ElementType, a) };
                }
                case DbExpressionKind.Filter:
                {
                    var f = (DbFilterExpression)e;
                    var s = Input(f.Input, x => x.Plain);
                    s.Where.Add(S(f.Predicate));
                    return s;
                }
                case DbExpressionKind.Project:
                {
                    var p = (DbProjectExpression)e;
                    var s = Input(p.Input, x => !x.Distinct);
                    s.Row = E(p.Projection);
                    return s;
                }
                case DbExpressionKind.Sort:
                {
                    var o = (DbSortExpression)e;
                    var s = Input(o.Input, x => !x.Distinct && x.Limit == null && x.Offset == null);
                    s.Order = Order(o.SortOrder);
                    return s;
                }
                case DbExpressionKind.Skip:
                {
                    var o = (DbSkipExpression)e;
                    var s = Input(o.Input, x => !x.Distinct && x.Limit == null && x.Offset == null);
                    s.Order = Order(o.SortOrder);
                    s.Offset = S(o.Count);
                    return s;
                }
                case DbExpressionKind.Limit:
                {
                    var l = (DbLimitExpression)e;
                    var s = R(l.Argument);
                    if (s.Limit != null) s = Wrap(s);
                    s.Limit = S(l.Limit);
                    return s;
                }
                case DbExpressionKind.Distinct:
                {
                    var s = R(((DbDistinctExpression)e).Argument);
                    if (s.Distinct || s.Limit != null || s.Offset != null) s = Wrap(s);
                    s.Distinct = true;
                    return s;
                }
                case DbExpressionKind.GroupBy:
                {
                    var g = (DbGroupByExpression)e;
                    var s = R(g.Input.Expression);
                    if (!s.Plain) s = Wrap(s);
                    vars[g.Input.VariableName] = vars[g.Input.GroupVariableName] = s.Row;
                    var keys = g.Keys.Select(S).ToList();
                    var vals = keys.Select((k, i) => (Val)new Sc(k, g.Keys[i].ResultType)).Concat(g.Aggregates.Select(Aggregate)).ToList();
                    var props = Props(((CollectionType)g.ResultType.EdmType).TypeUsage.EdmType).ToList();
                    var row = new St();
                    for (int i = 0; i < vals.Count; i++) row.Add(props[i].Name, vals[i]);
                    s.Group = string.Join(", ", keys); s.Row = row;
                    return s;
                }
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                {
                    var j = (DbJoinExpression)e; bool outer = e.ExpressionKind == DbExpressionKind.LeftOuterJoin;
                    var l = Input(j.Left, x => x.Plain);
                    var r = Input(j.Right, x => x.Plain && (!outer || AllCol(x.Row)));
                    return Joined(l, r, outer ? "LEFT OUTER JOIN" : "INNER JOIN", S(j.JoinCondition), outer, j.Left.VariableName, j.Right.VariableName);
                }
                case DbExpressionKind.CrossJoin:
                {
                    var c = (DbCrossJoinExpression)e;
                    var s = Input(c.Inputs[0], x => x.Plain);
                    var row = new St().Add(c.Inputs[0].VariableName, s.Row);
                    foreach (var b in c.Inputs.Skip(1))
                    {
                        var r = Input(b, x => x.Plain);
                        s = Joined(s, r, "INNER JOIN", "1 = 1", false, "", "");
                        row.Add(b.VariableName, r.Row);
                    }
                    s.Row = row;
                    return s;
                }
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                {
                    var ap = (DbApplyExpression)e; bool outer = e.ExpressionKind == DbExpressionKind.OuterApply;
                    var l = Input(ap.Input, x => x.Plain);
                    var r = R(ap.Apply.Expression);
                    if (r.Plain && (!outer || AllCol(r.Row)))
                        return Joined(l, r, outer ? "LEFT OUTER JOIN" : "INNER JOIN", "1 = 1", outer, ap.Input.VariableName, ap.Apply.VariableName);
                    if (r.Limit != "1" && r.Group != "") throw new NotSupportedException("The MySQL provider cannot translate this APPLY (MariaDB has no LATERAL).");
                    if (!outer) { var row = r.Row; r.Row = new St(); l.Where.Add("EXISTS (" + Render(r, out _) + ")"); r.Row = row; }
                    l.Row = new St().Add(ap.Input.VariableName, l.Row).Add(ap.Apply.VariableName, Scalars(r));
                    return l;
                }
                case DbExpressionKind.UnionAll:
                case DbExpressionKind.Intersect:
                case DbExpressionKind.Except:
                {
                    var b = (DbBinaryExpression)e;
                    var op = e.ExpressionKind == DbExpressionKind.UnionAll ? "UNION ALL" : e.ExpressionKind == DbExpressionKind.Intersect ? "INTERSECT" : "EXCEPT";
                    var left = R(b.Left); var right = R(b.Right);
                    var ls = Render(left, out var cols); var rs = Render(right, out _);
                    var a = Alias(); int i = 0;
                    return new Sel { From = "((" + ls + ") " + op + " (" + rs + ")) AS " + a, Row = Remap(left.Row, cols, ref i, a) };
                }
                case DbExpressionKind.NewInstance:
                {
                    var n = (DbNewInstanceExpression)e;
                    var elem = ((CollectionType)e.ResultType.EdmType).TypeUsage;
                    var rows = n.Arguments.Select(x => new Sel { Row = E(x) }).ToList();
                    if (rows.Count == 0) rows.Add(new Sel { Row = Nul(elem), Where = { "1 = 0" } });
                    List<KeyValuePair<string, Sc>> cols = null; var parts = new List<string>();
                    foreach (var x in rows) { parts.Add(Render(x, out var c)); if (cols == null) cols = c; }
                    var a = Alias(); int i = 0;
                    return new Sel { From = "(" + string.Join(" UNION ALL ", parts) + ") AS " + a, Row = Remap(rows[0].Row, cols, ref i, a) };
                }
                default:
                    throw new NotSupportedException("The MySQL provider cannot translate " + e.ExpressionKind + " as a relation.");
            }
        }

        string Order(IList<DbSortClause> keys)
        {
            return string.Join(", ", keys.Select(k => S(k.Expression) + (k.Ascending ? " ASC" : " DESC")));
        }

        Val Aggregate(DbAggregate a)
        {
            var f = a as DbFunctionAggregate;
            if (f == null) throw new NotSupportedException("The MySQL provider does not support group aggregates.");
            var name = f.Function.Name.ToUpperInvariant();
            if (name == "BIGCOUNT") name = "COUNT";
            if (name == "STDEV") name = "STDDEV_SAMP";
            return new Sc(name + "(" + (f.Distinct ? "DISTINCT " : "") + string.Join(", ", f.Arguments.Select(S)) + ")", f.ResultType);
        }
        #endregion

        #region Scalars
        string S(DbExpression e)
        {
            var v = E(e);
            if (v is Sc sc) return sc.S;
            throw new NotSupportedException("The MySQL provider expected a single value for " + e.ExpressionKind + ".");
        }

        static IEnumerable<EdmProperty> Props(EdmType t)
        {
            return t is RowType r ? r.Properties : t is EntityType en ? en.Properties : ((ComplexType)t).Properties;
        }

        static Val Nul(TypeUsage t)
        {
            if (t.EdmType is PrimitiveType || t.EdmType is EnumType) return new Sc("NULL", t);
            var st = new St();
            foreach (var p in Props(t.EdmType)) st.Add(p.Name, Nul(p.TypeUsage));
            return st;
        }

        static readonly Dictionary<DbExpressionKind, string> Ops = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, "=" }, { DbExpressionKind.NotEquals, "<>" }, { DbExpressionKind.LessThan, "<" },
            { DbExpressionKind.LessThanOrEquals, "<=" }, { DbExpressionKind.GreaterThan, ">" }, { DbExpressionKind.GreaterThanOrEquals, ">=" },
            { DbExpressionKind.And, "AND" }, { DbExpressionKind.Or, "OR" }, { DbExpressionKind.Plus, "+" }, { DbExpressionKind.Minus, "-" },
            { DbExpressionKind.Multiply, "*" }, { DbExpressionKind.Divide, "/" }, { DbExpressionKind.Modulo, "%" },
        };

        Val E(DbExpression e)
        {
            var t = e.ResultType;
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant: return new Sc(Const(((DbConstantExpression)e).Value), t);
                case DbExpressionKind.Null: return Nul(t);
                case DbExpressionKind.ParameterReference: return new Sc("@" + ((DbParameterReferenceExpression)e).ParameterName, t);
                case DbExpressionKind.VariableReference: return vars[((DbVariableReferenceExpression)e).VariableName];
                case DbExpressionKind.Property:
                {
                    var p = (DbPropertyExpression)e;
                    if (E(p.Instance) is St st) return st.Get(p.Property.Name);
                    break;
                }
                case DbExpressionKind.Divide:
                {
                    var a = ((DbArithmeticExpression)e).Arguments;
                    var integral = t.EdmType is PrimitiveType pt && pt.ClrEquivalentType != typeof(decimal) && pt.ClrEquivalentType != typeof(double) && pt.ClrEquivalentType != typeof(float);
                    return new Sc("(" + S(a[0]) + (integral ? " DIV " : " / ") + S(a[1]) + ")", t);
                }
                case DbExpressionKind.Not:
                {
                    var a = S(((DbNotExpression)e).Argument);
                    return new Sc(a.StartsWith("NOT EXISTS (") ? a.Substring(4) : "(NOT " + a + ")", t);
                }
                case DbExpressionKind.UnaryMinus: return new Sc("(-" + S(((DbArithmeticExpression)e).Arguments[0]) + ")", t);
                case DbExpressionKind.IsNull:
                {
                    var v = E(((DbIsNullExpression)e).Argument); var ls = new List<KeyValuePair<string, Sc>>();
                    Leaves(v, "X", ls, new HashSet<string>());
                    return new Sc("(" + string.Join(" AND ", ls.Select(l => l.Value.S + " IS NULL")) + ")", t);
                }
                case DbExpressionKind.Like:
                {
                    var l = (DbLikeExpression)e;
                    var esc = l.Escape as DbConstantExpression;
                    return new Sc("(" + S(l.Argument) + " LIKE " + S(l.Pattern) + (esc != null ? " ESCAPE " + Lit(esc.Value) : "") + ")", t);
                }
                case DbExpressionKind.Case:
                {
                    var c = (DbCaseExpression)e;
                    return new Sc("(CASE" + string.Concat(c.When.Select((w, i) => " WHEN " + S(w) + " THEN " + S(c.Then[i]))) + " ELSE " + S(c.Else) + " END)", t);
                }
                case DbExpressionKind.Cast: return new Sc("CAST(" + S(((DbCastExpression)e).Argument) + " AS " + CastType(t) + ")", t);
                case DbExpressionKind.In:
                {
                    var i = (DbInExpression)e;
                    return new Sc(i.List.Count == 0 ? "0" : "(" + S(i.Item) + " IN (" + string.Join(", ", i.List.Select(S)) + "))", t);
                }
                case DbExpressionKind.IsEmpty:
                {
                    var s = R(((DbIsEmptyExpression)e).Argument);
                    if (s.Plain) s.Row = new St(); // the columns of an EXISTS subquery don't matter
                    return new Sc("NOT EXISTS (" + Render(s, out _) + ")", t);
                }
                case DbExpressionKind.Element:
                {
                    var v = Scalars(R(((DbElementExpression)e).Argument));
                    // EF may unwrap a one-column row into its value ("single property unwrapped").
                    return v is St st && (t.EdmType is PrimitiveType || t.EdmType is EnumType) ? st.M.Single().Value : v;
                }
                case DbExpressionKind.NewInstance:
                {
                    if (t.EdmType is CollectionType) break;
                    var args = ((DbNewInstanceExpression)e).Arguments; var st = new St(); int i = 0;
                    foreach (var p in Props(t.EdmType)) st.Add(p.Name, E(args[i++]));
                    return st;
                }
                case DbExpressionKind.Function: return Function((DbFunctionExpression)e);
                default:
                    if (Ops.TryGetValue(e.ExpressionKind, out var op))
                    {
                        var args = e is DbBinaryExpression b ? new[] { b.Left, b.Right } : ((DbArithmeticExpression)e).Arguments;
                        return new Sc("(" + S(args[0]) + " " + op + " " + S(args[1]) + ")", t);
                    }
                    break;
            }
            throw new NotSupportedException("The MySQL provider cannot translate " + e.ExpressionKind + ".");
        }

        static string CastType(TypeUsage t)
        {
            if (!(t.EdmType is PrimitiveType pt)) return "SIGNED";
            switch (pt.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Byte: return "UNSIGNED";
                case PrimitiveTypeKind.Decimal:
                    var p = t.Facets.TryGetValue("Precision", false, out Facet fp) && fp.Value != null ? fp.Value : 38;
                    var s = t.Facets.TryGetValue("Scale", false, out Facet fs) && fs.Value != null ? fs.Value : 10;
                    return "DECIMAL(" + p + "," + s + ")";
                case PrimitiveTypeKind.Double: case PrimitiveTypeKind.Single: return "DOUBLE";
                case PrimitiveTypeKind.String: return "CHAR";
                case PrimitiveTypeKind.Guid: return "CHAR(36)";
                case PrimitiveTypeKind.DateTime: return "DATETIME(6)";
                case PrimitiveTypeKind.Time: return "TIME(6)";
                case PrimitiveTypeKind.Binary: return "BINARY";
                default: return "SIGNED";
            }
        }

        Val Function(DbFunctionExpression f)
        {
            var a = f.Arguments.Select(S).ToArray(); var name = f.Function.Name;
            Func<string, string> call = fn => fn + "(" + string.Join(", ", a) + ")";
            string r;
            if (f.Function.NamespaceName != "Edm") r = call(name);
            else switch (name)
            {
                case "ToLower": r = call("LOWER"); break;
                case "ToUpper": r = call("UPPER"); break;
                case "Trim": case "LTrim": case "RTrim": case "Left": case "Right": case "Replace": case "Reverse": case "Substring":
                case "Abs": case "Floor": case "Ceiling": case "Round": case "Truncate": case "Year": case "Month": case "Day":
                case "Hour": case "Minute": case "Second": case "DayOfYear":
                    r = call(name.ToUpperInvariant()); break;
                case "Length": r = call("CHAR_LENGTH"); break;
                case "Concat": r = call("CONCAT"); break;
                case "IndexOf": r = call("LOCATE"); break;
                case "Contains": r = "(LOCATE(" + a[1] + ", " + a[0] + ") > 0)"; break;
                case "StartsWith": r = "(LEFT(" + a[0] + ", CHAR_LENGTH(" + a[1] + ")) = " + a[1] + ")"; break;
                case "EndsWith": r = "(RIGHT(" + a[0] + ", CHAR_LENGTH(" + a[1] + ")) = " + a[1] + ")"; break;
                case "Power": r = call("POW"); break;
                case "Millisecond": r = "(MICROSECOND(" + a[0] + ") DIV 1000)"; break;
                case "CurrentDateTime": r = "NOW(6)"; break;
                case "CurrentUtcDateTime": r = "UTC_TIMESTAMP(6)"; break;
                case "TruncateTime": r = call("DATE"); break;
                case "NewGuid": r = "UUID()"; break;
                case "BitwiseAnd": r = "(" + a[0] + " & " + a[1] + ")"; break;
                case "BitwiseOr": r = "(" + a[0] + " | " + a[1] + ")"; break;
                case "BitwiseXor": r = "(" + a[0] + " ^ " + a[1] + ")"; break;
                case "BitwiseNot": r = "(~" + a[0] + ")"; break;
                default:
                    var unit = name.StartsWith("Add") ? name.Substring(3) : name.StartsWith("Diff") ? name.Substring(4) : null;
                    var units = new Dictionary<string, string> { { "Years", "YEAR" }, { "Months", "MONTH" }, { "Days", "DAY" }, { "Hours", "HOUR" }, { "Minutes", "MINUTE" }, { "Seconds", "SECOND" }, { "Microseconds", "MICROSECOND" } };
                    if (unit == "Milliseconds") { unit = "Microseconds"; a[a.Length - 1] = "(" + a[a.Length - 1] + " * 1000)"; }
                    if (unit == null || !units.TryGetValue(unit, out var u)) throw new NotSupportedException("The MySQL provider does not support the function Edm." + name + ".");
                    r = name.StartsWith("Add") ? "DATE_ADD(" + a[0] + ", INTERVAL " + a[1] + " " + u + ")" : "TIMESTAMPDIFF(" + u + ", " + a[0] + ", " + a[1] + ")";
                    break;
            }
            return new Sc(r, f.ResultType);
        }

        /// <summary>An integral or boolean constant is written inline; any other value becomes a parameter
        /// (or, for migration scripts, an escaped literal).</summary>
        string Const(object v)
        {
            if (v == null || v is DBNull) return "NULL";
            if (v.GetType().IsEnum) v = Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType()));
            if (literals || v is bool || v is byte || v is sbyte || v is short || v is int || v is long) return Lit(v);
            var name = "@gp" + Params.Count;
            Params.Add(new MySqlParameter(name.Substring(1), v));
            return name;
        }

        /// <summary>A value as a MySQL literal.</summary>
        internal static string Lit(object v)
        {
            var inv = CultureInfo.InvariantCulture;
            switch (v)
            {
                case null: return "NULL";
                case bool b: return b ? "1" : "0";
                case string s: return "'" + s.Replace("\\", "\\\\").Replace("'", "''") + "'";
                case byte[] bytes: return bytes.Length == 0 ? "X''" : "0x" + BitConverter.ToString(bytes).Replace("-", "");
                case DateTime d: return "'" + d.ToString("yyyy-MM-dd HH:mm:ss.ffffff", inv) + "'";
                case DateTimeOffset o: return "'" + o.UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss.ffffff", inv) + "'";
                case TimeSpan ts: return "'" + ts.ToString("c", inv) + "'";
                case Guid g: return "'" + g.ToString("D") + "'";
                case double dbl: return dbl.ToString("R", inv);
                case float f: return f.ToString("R", inv);
                case IFormattable n: return n.ToString(null, inv);
                default: return Lit(v.ToString());
            }
        }

        static Type Clr(TypeUsage t)
        {
            return t.EdmType is PrimitiveType p ? p.ClrEquivalentType : t.EdmType is EnumType en ? en.UnderlyingType.ClrEquivalentType : null;
        }
        #endregion
    }
}
