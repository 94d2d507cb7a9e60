// Part of the host (stand-in for AutoCAD's command line): the few Lisp forms that call a plug-in's [LispFunction].
// "(NAME "text" 2.5 (1 . "text") (10 1 2 3))" gives the function a ResultBuffer: a string, a real, a dotted pair
// as (code, value) and a list that starts with a code as (code, point).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AcadHost
{
    static class Lisp
    {
        const int RealCode = 5001, StringCode = 5005;

        public static ResultBuffer Parse(string text, out string name)
        {
            var tokens = Regex.Matches(text, "\"(?:[^\"\\\\]|\\\\.)*\"|[()]|[^\\s()]+").Cast<Match>().Select(m => m.Value).ToList();
            name = tokens.Count > 1 ? tokens[1] : "";
            var values = new List<TypedValue>();
            for (int i = 2; i < tokens.Count - 1; i++)
            {
                if (tokens[i] != "(") { values.Add(Atom(tokens[i], RealCode)); continue; }
                var list = new List<string>();
                while (++i < tokens.Count && tokens[i] != ")") list.Add(tokens[i]);
                if (list.Count == 0 || !short.TryParse(list[0], out short code)) continue;
                if (list.Count == 3 && list[1] == ".") values.Add(Atom(list[2], code));
                else
                {
                    var c = list.Skip(1).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).Concat(new[] { 0.0, 0.0, 0.0 }).ToArray();
                    values.Add(new TypedValue(code, new Point3d(c[0], c[1], c[2])));
                }
            }
            return new ResultBuffer(values.ToArray());
        }

        static TypedValue Atom(string token, int code)
        {
            if (token.StartsWith("\"")) return new TypedValue(code == RealCode ? StringCode : code, Regex.Unescape(token.Substring(1, token.Length - 2)));
            var number = double.Parse(token, CultureInfo.InvariantCulture);
            return code == RealCode || number != Math.Floor(number) ? new TypedValue(code, number) : new TypedValue(code, (int)number);
        }

        public static string Format(object result)
        {
            if (result == null) return "nil";
            if (result is ResultBuffer rb) return "(" + string.Join(" ", rb.AsArray().Select(v => "(" + v.TypeCode + " . " + Value(v.Value) + ")")) + ")";
            return Value(result);
        }

        static string Value(object value) => value is string s ? "\"" + s + "\"" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
