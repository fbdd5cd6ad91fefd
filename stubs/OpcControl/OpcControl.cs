// Stand-in for the RSLinx Classic OPC client control (Windows COM, not to be had here) together
// with the MicroLogix 1400 PLC behind it. It reads the item strings AllenBradley builds, such as
// "[topic]N7:0,L1,C1", "[topic]B3:0/5,L1,C1", "[topic]PD10:0.KC,L1,C1" or "[topic]I:0.1/4", and
// keeps a data table per topic in this process, so what is written reads back. It runs no ladder
// logic beyond what the program needs to see a recipe download, start, step through its tasks and
// stop; it does not command the IV tester.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public class OpcControl
{
    static readonly Regex Item = new Regex(@"^\[(?<topic>[^\]]*)\](?<type>ST|PD|[NFLBIO])(?<file>\d*):(?<offset>\d+)(?:\.(?<slot>\d+))?(?:(?<sep>[./])(?<element>\w+))?(?:,L(?<length>\d+))?(?:,C\d+)?$");
    static readonly Dictionary<string, Dictionary<string, object>> Topics = new Dictionary<string, Dictionary<string, object>>();

    // The PLC program's own reaction to the HMI bits (B3:1/4 run, B3:1/5 cancel, B3:1/7 load a
    // recipe from the PC) and to PC_LOAD_COMPLETE (B3:2/2). RECIPE_RUNNING is B3:0/0, TASK_STATE
    // N7:0 (3 running, 5 ended, 6 aborted, 0 idle), RECIPE_TO_LOAD_PC N7:5, CURRENT_TASK_DB_ID
    // N7:6, TASK_1 N7:7, NAME_RECIPE_TO_LOAD ST9:2 and PC_LOAD_NEEDED B3:2/0. The downloaded
    // recipe: names ST62, task count N63:0 and ids N63:1.., ramp and hold seconds L67 and L69.
    const string RunRecipe = "B3:1/4", CancelRecipe = "B3:1/5", LoadRecipe = "B3:1/7", LoadComplete = "B3:2/2";
    // Where in a topic's table the running recipe's start time and the time of its cancel are kept.
    const string RunStarted = "run started", RunCancelled = "run cancelled";
    // How long the PLC reports a task ENDED before it starts the next one or ends the recipe, and
    // a cancelled task ABORTED before it clears the recipe.
    const double EndedSeconds = 2;

    public void ConnectDisconnect(string server)
    {
    }

    public object read(string item)
    {
        Match m = Parse(item);
        lock (Topics)
        {
            Dictionary<string, object> table = Table(m);
            Step(table);
            string type = m.Groups["type"].Value, element = m.Groups["element"].Value;
            int length = m.Groups["length"].Success ? int.Parse(m.Groups["length"].Value) : 1;
            bool bit = m.Groups["sep"].Value == "/";

            if (type == "PD")
                return bit ? (object)Get(table, Key(m, 0) + "/" + element.ToUpperInvariant(), false) : Get(table, Key(m, 0) + "." + element.ToUpperInvariant(), (short)0);
            if (type == "I" || type == "O")
                return (Word(table, m, 0) & (1 << int.Parse(element))) != 0;
            if (type == "B" && bit)
                return (short)((Word(table, m, 0) >> int.Parse(element)) & 1);

            object zero = Zero(type);
            object[] values = Enumerable.Range(0, length).Select(i => Get(table, Key(m, i), zero)).ToArray();
            if (length == 1) return values[0];
            switch (type)
            {
                case "F": return values.Cast<float>().ToArray();
                case "L": return values.Cast<int>().ToArray();
                case "ST": return values.Cast<string>().ToArray();
                default: return values.Cast<short>().ToArray();
            }
        }
    }

    public void write(string item, object value)
    {
        Match m = Parse(item);
        lock (Topics)
        {
            Dictionary<string, object> table = Table(m);
            string type = m.Groups["type"].Value, element = m.Groups["element"].Value;
            bool bit = m.Groups["sep"].Value == "/";

            if (type == "PD")
            {
                if (bit) table[Key(m, 0) + "/" + element.ToUpperInvariant()] = Convert.ToBoolean(value);
                else table[Key(m, 0) + "." + element.ToUpperInvariant()] = Convert.ToInt16(value);
                return;
            }
            if (bit)
            {
                int mask = 1 << int.Parse(element);
                short word = Word(table, m, 0);
                bool on = Convert.ToInt32(value) != 0;
                table[Key(m, 0)] = (short)(on ? word | mask : word & ~mask);
                if (on) React(table, m.Groups["type"].Value + m.Groups["file"].Value + ":" + m.Groups["offset"].Value + "/" + element);
                return;
            }
            var array = value as Array;
            object[] values = array == null ? new[] { value } : array.Cast<object>().ToArray();
            for (int i = 0; i < values.Length; i++)
            {
                switch (type)
                {
                    case "F": table[Key(m, i)] = Convert.ToSingle(values[i]); break;
                    case "L": table[Key(m, i)] = Convert.ToInt32(values[i]); break;
                    case "ST": table[Key(m, i)] = Convert.ToString(values[i]); break;
                    default: table[Key(m, i)] = unchecked((short)Convert.ToInt32(values[i])); break;
                }
            }
        }
    }

    static void React(Dictionary<string, object> table, string address)
    {
        if (address == RunRecipe)
        {
            table["B3:0"] = (short)((short)Get(table, "B3:0", (short)0) | 1);
            table["N7:0"] = (short)3;
            table[RunStarted] = DateTime.Now;
            Step(table);
        }
        else if (address == CancelRecipe && table.ContainsKey(RunStarted) && !table.ContainsKey(RunCancelled))
        {
            table[RunCancelled] = DateTime.Now;
            table["N7:0"] = (short)6;
        }
        else if (address == CancelRecipe)
        {
            table.Remove(RunStarted);
            table.Remove(RunCancelled);
            table["B3:0"] = (short)((short)Get(table, "B3:0", (short)0) & ~1);
            table["N7:0"] = (short)0;
        }
        else if (address == LoadRecipe)
        {
            table["ST9:2"] = Get(table, "ST62:" + Get(table, "N7:5", (short)0), "");
            table["B3:2"] = (short)((short)Get(table, "B3:2", (short)0) | 1);
        }
        else if (address == LoadComplete)
        {
            table["N7:7"] = Get(table, "N63:1", (short)0);
        }
    }

    /// <summary>
    /// While a downloaded recipe runs, makes its current task the one whose ramp and hold time, and
    /// the ENDED report after them, the time since the start falls in, and ends the run after the
    /// last task, or after the ABORTED report of a cancelled one.
    /// </summary>
    static void Step(Dictionary<string, object> table)
    {
        object started, cancelled;
        int count = (short)Get(table, "N63:0", (short)0);
        if (table.TryGetValue(RunCancelled, out cancelled))
        {
            if ((DateTime.Now - (DateTime)cancelled).TotalSeconds >= EndedSeconds) React(table, CancelRecipe);
            return;
        }
        if (!table.TryGetValue(RunStarted, out started) || count <= 0) return;
        double elapsed = (DateTime.Now - (DateTime)started).TotalSeconds;
        for (int task = 1; task <= count; task++)
        {
            double run = (int)Get(table, "L67:" + task, 0) + (int)Get(table, "L69:" + task, 0);
            if (elapsed < run + EndedSeconds)
            {
                table["N7:6"] = Get(table, "N63:" + task, (short)0);
                table["N7:0"] = (short)(elapsed < run ? 3 : 5);
                return;
            }
            elapsed -= run + EndedSeconds;
        }
        table.Remove(RunStarted);
        React(table, CancelRecipe);
    }

    static Match Parse(string item)
    {
        Match m = Item.Match(item ?? "");
        if (!m.Success) throw new ArgumentException("Address is not defined: " + item);
        return m;
    }

    static Dictionary<string, object> Table(Match m)
    {
        string topic = m.Groups["topic"].Value;
        Dictionary<string, object> table;
        if (!Topics.TryGetValue(topic, out table)) Topics[topic] = table = new Dictionary<string, object>();
        return table;
    }

    /// <summary>The element i places after the item's, e.g. "N7:3" for N7:1 and i 2, or "I:0.1".</summary>
    static string Key(Match m, int i)
    {
        string type = m.Groups["type"].Value;
        if (type == "I" || type == "O") return type + ":" + m.Groups["offset"].Value + "." + m.Groups["slot"].Value;
        return type + m.Groups["file"].Value + ":" + (int.Parse(m.Groups["offset"].Value) + i);
    }

    static short Word(Dictionary<string, object> table, Match m, int i)
    {
        return (short)Get(table, Key(m, i), (short)0);
    }

    static object Get(Dictionary<string, object> table, string key, object zero)
    {
        object value;
        return table.TryGetValue(key, out value) ? value : zero;
    }

    static object Zero(string type)
    {
        switch (type)
        {
            case "F": return 0f;
            case "L": return 0;
            case "ST": return "";
            default: return (short)0;
        }
    }
}
