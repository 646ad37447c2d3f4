// Part of the Oracle client stand-in: rewrites the Oracle SQL that the library sends into SQL that
// PostgreSQL 15 with orafce runs. Bind variables `:name` become `$n`; bare Sysdate, MINUS, Rownum,
// Rowid, Trim, whole-number division, a number written against a word ("1and"), "! =" with a blank,
// Utl_Inaddr.Get_Host_Address and the outer-join marks `(+)` are rewritten here. What the server
// can hold itself (dual, nvl, decode, sys_context, dba_directories …) comes from setup.sql.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Oracle.ManagedDataAccess.Client
{
    internal static class OracleSql
    {
        private enum Kind { Space, Text, Word, Bind, Outer, Open, Close, Comma, Other }

        private sealed class Node
        {
            public Kind Kind;
            public string Text;
            public int Ordinal;                 // a bind variable's place in the original text
            public List<Node> Items;            // the contents of a parenthesised group

            public bool IsWord(string tcWord) => Kind == Kind.Word && string.Equals(Text, tcWord, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the PostgreSQL text. laPlaceholders lists, for $1, $2 …, the bind variable's
        /// name: each occurrence in turn when binding by position, each distinct name when by name.
        /// </summary>
        public static string Translate(string tcSql, bool tlBindByName, out List<string> laPlaceholders)
        {
            List<Node> laNodes = Nest(Lex(tcSql ?? string.Empty), 0, out _);
            var laBinds = new List<Node>();
            Rewrite(laNodes, laBinds);
            laPlaceholders = tlBindByName
                ? laBinds.Select(b => b.Text).Distinct(StringComparer.OrdinalIgnoreCase).ToList()
                : laBinds.Select(b => b.Text).ToList();
            var laNames = laPlaceholders;
            var loText = new StringBuilder();
            Write(laNodes, loText, b => tlBindByName
                ? laNames.FindIndex(n => string.Equals(n, b.Text, StringComparison.OrdinalIgnoreCase)) + 1
                : b.Ordinal);
            return loText.ToString();
        }

        private static List<Node> Lex(string s)
        {
            var laTokens = new List<Node>();
            int i = 0, lnBinds = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int lnStart = i;
                Kind lnKind;
                if (char.IsWhiteSpace(c))
                {
                    while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                    lnKind = Kind.Space;
                }
                else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
                {
                    while (i < s.Length && s[i] != '\n') i++;
                    lnKind = Kind.Space;
                }
                else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
                {
                    int lnEnd = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = lnEnd < 0 ? s.Length : lnEnd + 2;
                    lnKind = Kind.Space;
                }
                else if (c == '\'' || c == '"')
                {
                    i++;
                    while (i < s.Length && !(s[i] == c && (i + 1 >= s.Length || s[i + 1] != c))) i += s[i] == c ? 2 : 1;
                    i++;
                    lnKind = c == '"' ? Kind.Word : Kind.Text;
                }
                else if (char.IsDigit(c))
                {
                    // A number ends where its digits end: Oracle reads "1and" as 1 and.
                    while (i < s.Length && char.IsDigit(s[i])) i++;
                    if (i + 1 < s.Length && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1])
                        || (i + 2 < s.Length && (s[i + 1] == '+' || s[i + 1] == '-') && char.IsDigit(s[i + 2]))))
                    {
                        i += 2;
                        while (i < s.Length && char.IsDigit(s[i])) i++;
                    }
                    laTokens.Add(new Node { Kind = Kind.Word, Text = s.Substring(lnStart, i - lnStart) });
                    if (i < s.Length && (char.IsLetter(s[i]) || s[i] == '_')) laTokens.Add(new Node { Kind = Kind.Space, Text = " " });
                    continue;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#')) i++;
                    lnKind = Kind.Word;
                }
                else if (c == ':' && i + 1 < s.Length && (char.IsLetter(s[i + 1]) || s[i + 1] == '_'))
                {
                    i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                    laTokens.Add(new Node { Kind = Kind.Bind, Text = s.Substring(lnStart + 1, i - lnStart - 1), Ordinal = ++lnBinds });
                    continue;
                }
                else if (c == '(')
                {
                    int j = i + 1;
                    while (j < s.Length && char.IsWhiteSpace(s[j])) j++;
                    if (j < s.Length && s[j] == '+')
                    {
                        j++;
                        while (j < s.Length && char.IsWhiteSpace(s[j])) j++;
                    }
                    lnKind = j < s.Length && s[j] == ')' && s.Substring(i, j - i).Contains('+') ? Kind.Outer : Kind.Open;
                    i = lnKind == Kind.Outer ? j + 1 : i + 1;
                }
                else if (c == '!' && s.Substring(i + 1).TrimStart().StartsWith("="))
                {
                    // Oracle reads "! =" as "!=".
                    i = s.IndexOf('=', i) + 1;
                    laTokens.Add(new Node { Kind = Kind.Other, Text = "!=" });
                    continue;
                }
                else
                {
                    i++;
                    lnKind = c == ')' ? Kind.Close : c == ',' ? Kind.Comma : Kind.Other;
                    if (lnKind == Kind.Other && i < s.Length && "<>=!|:".IndexOf(s[i]) >= 0 && "<>!|:".IndexOf(c) >= 0) i++;
                }
                laTokens.Add(new Node { Kind = lnKind, Text = s.Substring(lnStart, i - lnStart) });
            }
            return laTokens;
        }

        private static List<Node> Nest(List<Node> laTokens, int lnFrom, out int lnNext)
        {
            var laNodes = new List<Node>();
            int i = lnFrom;
            while (i < laTokens.Count)
            {
                Node loToken = laTokens[i++];
                if (loToken.Kind == Kind.Close && lnFrom > 0) break;
                if (loToken.Kind == Kind.Open)
                {
                    loToken.Items = Nest(laTokens, i, out i);
                }
                laNodes.Add(loToken);
            }
            lnNext = i;
            return laNodes;
        }

        private static void Write(List<Node> laNodes, StringBuilder loText, Func<Node, int> toNumber)
        {
            foreach (Node loNode in laNodes)
            {
                if (loNode.Kind == Kind.Bind)
                {
                    loText.Append('$').Append(toNumber(loNode));
                }
                else if (loNode.Items != null)
                {
                    loText.Append('(');
                    Write(loNode.Items, loText, toNumber);
                    loText.Append(')');
                }
                else if (loNode.Kind != Kind.Outer)
                {
                    loText.Append(loNode.Text);
                }
            }
        }

        private static Node Raw(string tcText) => new Node { Kind = Kind.Other, Text = tcText };

        private static Node Next(List<Node> laNodes, int i, int lnStep = 1)
        {
            for (i += lnStep; i >= 0 && i < laNodes.Count; i += lnStep)
            {
                if (laNodes[i].Kind != Kind.Space) return laNodes[i];
            }
            return null;
        }

        private static void Rewrite(List<Node> laNodes, List<Node> laBinds)
        {
            for (int i = 0; i < laNodes.Count; i++)
            {
                Node loNode = laNodes[i];
                Node loNext = Next(laNodes, i), loPrevious = Next(laNodes, i, -1);
                bool llQualified = loPrevious != null && loPrevious.Text == ".";
                if (loNode.Kind == Kind.Bind) laBinds.Add(loNode);
                if (loNode.Items != null) Rewrite(loNode.Items, laBinds);
                if (loNode.IsWord("sysdate") && !llQualified && loNext?.Kind != Kind.Open)
                {
                    laNodes[i] = Raw("localtimestamp(0)");
                }
                else if (loNode.IsWord("minus") && !llQualified)
                {
                    laNodes[i] = Raw("except");
                }
                else if (loNode.IsWord("rowid") && loNext?.Kind != Kind.Open)
                {
                    bool llListed = loNext == null || loNext.Kind == Kind.Comma || loNext.IsWord("from");
                    laNodes[i] = Raw("ctid::text" + (llListed ? " as " + loNode.Text : ""));
                }
                else if (loNode.Kind == Kind.Word && loNode.Text.All(char.IsDigit) && loNext?.Text == "/" && loPrevious?.Text != ".")
                {
                    laNodes[i] = Raw(loNode.Text + ".0"); // Oracle divides numbers exactly: 2/100 is 0.02
                }
                else if (loNode.IsWord("trim") && !llQualified && loNext?.Kind == Kind.Open)
                {
                    laNodes[i] = Raw("oracle.trim");
                }
                else if (loNode.IsWord("get_host_address") && llQualified && loNext?.Kind != Kind.Open)
                {
                    laNodes[i] = Raw(loNode.Text + "()");
                }
            }
            // Each query of a UNION / MINUS / INTERSECT gets its own outer joins and Rownum.
            int lnStart = 0;
            for (int i = 0; i <= laNodes.Count; i++)
            {
                if (i == laNodes.Count || laNodes[i].IsWord("union") || laNodes[i].IsWord("except") || laNodes[i].IsWord("intersect"))
                {
                    List<Node> laQuery = laNodes.GetRange(lnStart, i - lnStart);
                    List<Node> laNew = RewriteQuery(laQuery);
                    if (!ReferenceEquals(laNew, laQuery))
                    {
                        laNodes.RemoveRange(lnStart, i - lnStart);
                        laNodes.InsertRange(lnStart, laNew);
                        i += laNew.Count - laQuery.Count;
                    }
                    lnStart = i + 1;
                }
            }
        }

        private static int Find(List<Node> laNodes, int lnFrom, params string[] laWords)
        {
            for (int i = lnFrom; i < laNodes.Count; i++)
            {
                if (laWords.Any(laNodes[i].IsWord)) return i;
            }
            return -1;
        }

        // Splits a list at top-level commas, or at top-level ANDs that are not a BETWEEN's.
        private static List<List<Node>> Split(List<Node> laNodes, bool tlAtAnd)
        {
            var laParts = new List<List<Node>> { new List<Node>() };
            bool llBetween = false;
            foreach (Node loNode in laNodes)
            {
                if (loNode.IsWord("between")) llBetween = true;
                bool llSplit = tlAtAnd ? loNode.IsWord("and") && !llBetween : loNode.Kind == Kind.Comma;
                if (tlAtAnd && loNode.IsWord("and") && llBetween) llBetween = false;
                if (llSplit) laParts.Add(new List<Node>());
                else laParts[laParts.Count - 1].Add(loNode);
            }
            return laParts;
        }

        private static List<Node> Solid(List<Node> laNodes) => laNodes.Where(n => n.Kind != Kind.Space).ToList();

        private static List<Node> RewriteQuery(List<Node> laQuery)
        {
            int lnSelect = Find(laQuery, 0, "select");
            int lnFrom = lnSelect < 0 ? -1 : Find(laQuery, lnSelect, "from");
            int lnWhere = lnFrom < 0 ? -1 : Find(laQuery, lnFrom, "where");
            if (lnWhere < 0) return laQuery;
            int lnEnd = Find(laQuery, lnWhere, "group", "order", "having", "connect");
            if (lnEnd < 0) lnEnd = laQuery.Count;

            // The WHERE conditions, with a parenthesised run of outer-join conditions opened up.
            var laConditions = new List<List<Node>>();
            foreach (List<Node> laCondition in Split(laQuery.GetRange(lnWhere + 1, lnEnd - lnWhere - 1), true))
            {
                List<Node> laSolid = Solid(laCondition);
                if (laSolid.Count == 1 && laSolid[0].Items != null && laSolid[0].Items.Any(n => n.Kind == Kind.Outer)
                    && !laSolid[0].Items.Any(n => n.IsWord("or")))
                {
                    laConditions.AddRange(Split(laSolid[0].Items, true));
                }
                else
                {
                    laConditions.Add(laCondition);
                }
            }

            // Rownum <= n (or < n) becomes a LIMIT on the query.
            string lcLimit = null;
            foreach (List<Node> laCondition in laConditions.ToList())
            {
                List<Node> laSolid = Solid(laCondition);
                if (laSolid.Count == 3 && laSolid[0].IsWord("rownum") && (laSolid[1].Text == "<=" || laSolid[1].Text == "<" || laSolid[1].Text == "=")
                    && int.TryParse(laSolid[2].Text, out int lnRows))
                {
                    lcLimit = " limit " + (laSolid[1].Text == "<" ? lnRows - 1 : lnRows);
                    laConditions.Remove(laCondition);
                }
            }

            // Each condition that carries (+) joins the table it marks.
            var laJoined = new Dictionary<string, List<List<Node>>>(StringComparer.OrdinalIgnoreCase);
            foreach (List<Node> laCondition in laConditions.ToList())
            {
                int lnMark = laCondition.FindIndex(n => n.Kind == Kind.Outer);
                if (lnMark < 0) continue;
                List<Node> laBefore = Solid(laCondition.GetRange(0, lnMark));
                string lcTable = laBefore.Count >= 3 && laBefore[laBefore.Count - 2].Text == "." ? laBefore[laBefore.Count - 3].Text : null;
                if (lcTable == null) continue;
                if (!laJoined.ContainsKey(lcTable)) laJoined[lcTable] = new List<List<Node>>();
                laJoined[lcTable].Add(laCondition);
                laConditions.Remove(laCondition);
            }
            if (laJoined.Count == 0 && lcLimit == null) return laQuery;

            var laTables = Split(laQuery.GetRange(lnFrom + 1, lnWhere - lnFrom - 1), false)
                .Select(t => new { Nodes = t, Alias = Solid(t).LastOrDefault(n => n.Kind == Kind.Word)?.Text ?? "" })
                .ToList();
            var laFrom = new List<Node>();
            foreach (var loTable in laTables.Where(t => !laJoined.ContainsKey(t.Alias)))
            {
                if (laFrom.Count > 0) laFrom.Add(Raw(" cross join "));
                laFrom.AddRange(loTable.Nodes);
            }
            // A joined table comes after every other joined table that its conditions name.
            var laPending = laTables.Where(t => laJoined.ContainsKey(t.Alias)).ToList();
            while (laPending.Count > 0)
            {
                var loTable = laPending.FirstOrDefault(t => !laJoined[t.Alias].SelectMany(Solid).Any(n =>
                    n.Kind == Kind.Word && !string.Equals(n.Text, t.Alias, StringComparison.OrdinalIgnoreCase)
                    && laPending.Any(p => string.Equals(p.Alias, n.Text, StringComparison.OrdinalIgnoreCase)))) ?? laPending[0];
                laPending.Remove(loTable);
                laFrom.Add(Raw(" left join "));
                laFrom.AddRange(loTable.Nodes);
                laFrom.Add(Raw(" on "));
                laFrom.AddRange(Join(laJoined[loTable.Alias]));
                laFrom.Add(Raw(" "));
            }

            var laNew = laQuery.GetRange(0, lnFrom + 1);
            laNew.Add(Raw(" "));
            laNew.AddRange(laFrom);
            laNew.Add(Raw(" where "));
            laNew.AddRange(laConditions.Count > 0 ? Join(laConditions) : new List<Node> { Raw("true ") });
            laNew.AddRange(laQuery.GetRange(lnEnd, laQuery.Count - lnEnd));
            if (lcLimit != null) laNew.Add(Raw(lcLimit));
            return laNew;
        }

        private static List<Node> Join(List<List<Node>> laConditions)
        {
            var laNodes = new List<Node>();
            foreach (List<Node> laCondition in laConditions)
            {
                if (laNodes.Count > 0) laNodes.Add(Raw(" and "));
                laNodes.Add(Raw("("));
                laNodes.AddRange(laCondition);
                laNodes.Add(Raw(")"));
            }
            return laNodes;
        }
    }
}
