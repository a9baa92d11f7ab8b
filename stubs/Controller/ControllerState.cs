// Stand-in for the controller device: its state (loaded from controller_state.txt, kept in
// memory) and the answer to every request the dialogs send. Requests and replies are
// property-list texts "[section]\nkey=value\n...[]" or plain text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;

namespace Controller
{
    /// <summary>A section of the state or of a request: "[name]" with ordered "key=value" items.</summary>
    internal class Section
    {
        public string Group = "";
        public string Name = "";
        public readonly List<string[]> Items = new List<string[]>();

        public string Get(string key)
        {
            foreach (string[] item in Items)
            {
                if (item[0] == key) return item[1];
            }
            return "";
        }

        public void Set(string key, string value)
        {
            foreach (string[] item in Items)
            {
                if (item[0] == key)
                {
                    item[1] = value;
                    return;
                }
            }
            Items.Add(new string[] { key, value });
        }

        /// <summary>The section as text; with keys given, only those items.</summary>
        public string ToText(params string[] keys)
        {
            StringBuilder sb = new StringBuilder("[" + Name + "]\n");
            foreach (string[] item in Items)
            {
                if (keys.Length == 0 || Array.IndexOf(keys, item[0]) >= 0) sb.Append(item[0]).Append('=').Append(item[1]).Append('\n');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses "[group name]" / "[name]" headers and "key=value" lines; "#" starts a comment,
        /// "[]" ends the text. withGroup: the first word of a header is the group.
        /// </summary>
        public static List<Section> Parse(string text, bool withGroup)
        {
            List<Section> list = new List<Section>();
            Section cur = null;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim('\r', '\0', ' ', '\t');
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string head = line.Substring(1, line.Length - 2).Trim();
                    if (head.Length == 0) break;
                    cur = new Section();
                    int sp = head.IndexOf(' ');
                    if (withGroup)
                    {
                        cur.Group = sp < 0 ? head : head.Substring(0, sp);
                        cur.Name = sp < 0 ? "" : head.Substring(sp + 1).Trim();
                    }
                    else
                        cur.Name = head;
                    list.Add(cur);
                    continue;
                }
                if (cur == null) cur = AddUnnamed(list);
                int pos = line.IndexOf('=');
                cur.Items.Add(pos < 0 ? new string[] { line, "" } : new string[] { line.Substring(0, pos).Trim(), line.Substring(pos + 1) });
            }
            return list;
        }

        private static Section AddUnnamed(List<Section> list)
        {
            Section s = new Section();
            list.Add(s);
            return s;
        }
    }

    internal class ControllerState
    {
        public static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private const uint STATUS_HAND = 0x400;
        private const uint TYP_ERROR = 9;
        private const uint TYP_DP_ADVISE = 100;
        private const uint TYP_DP_WRITE = 101;
        private const uint TYP_DP_VALUES = 102;

        private const string SYMTAB_FILE = "symtab.txt";

        private readonly List<Section> m_Sections;
        private string m_FtpDir = null;
        private readonly List<Client> m_Clients = new List<Client>();

        private ControllerState(List<Section> sections)
        {
            m_Sections = sections;
            foreach (Section dp in Group("dp"))
            {
                dp.Set("t", Now());
                if (dp.Get("hand").Length > 0) UpdateOutput(dp);
            }
        }

        public static ControllerState Load(string file)
        {
            return new ControllerState(Section.Parse(File.ReadAllText(file, Latin1), true));
        }

        /// <summary>
        /// The folder the FTP side serves; a plant symbol table uploaded there (symtab.txt) is
        /// taken over before the next request. One left from an earlier run is dropped.
        /// </summary>
        public void UseFtpDir(string dir)
        {
            m_FtpDir = dir;
            File.Delete(Path.Combine(dir, SYMTAB_FILE));
        }

        public string Station
        {
            get { return Plant().Get("STATION"); }
        }

        public void AddClient(Client c)
        {
            lock (this) m_Clients.Add(c);
        }

        public void RemoveClient(Client c)
        {
            lock (this) m_Clients.Remove(c);
        }

        /// <summary>Answers one request frame; the reply carries the request's TN and station.</summary>
        public void Handle(Client client, ulong tn, uint station, uint typData, string text)
        {
            lock (this)
            {
                ApplyUpload();
                uint typ = typData;
                string reply;
                switch (typData)
                {
                    case 0: reply = Command(text, ref typ); break;
                    case 1: reply = ModuleList(); break;
                    case 2: reply = Sections("symtab"); break;
                    case 4: reply = Sections("info"); break;
                    case 7:
                        foreach (Section s in Group("status"))
                        {
                            if (s.Name != "SYSTEM") continue;
                            s.Set("t", Now());
                            s.Set("symtab_crc", SymtabCrc());
                        }
                        reply = Sections("status");
                        break;
                    case 8: reply = ReadSymSec(text, ref typ); break;
                    case 12: reply = Sections("conferr"); break;
                    case 13: reply = DynSymTab(); break;
                    case 23: reply = WriteSymSec(text); break;
                    case TYP_DP_ADVISE:
                        List<uint> ids = new List<uint>();
                        foreach (Section s in Section.Parse(text, false))
                        {
                            client.Advised.Add(ToUInt(s.Name));
                            ids.Add(ToUInt(s.Name));
                        }
                        client.Send(tn, station, TYP_DP_VALUES, Values(FindPoints(ids)));
                        return;
                    case TYP_DP_WRITE:
                        List<Section> changed = new List<Section>();
                        foreach (Section s in Section.Parse(text, false))
                            changed.AddRange(SetPoint(ToUInt(s.Name), s.Get("v"), s.Get("s")));
                        Push(changed);
                        return;
                    default:
                        typ = TYP_ERROR;
                        reply = "TypData " + typData + " wird nicht unterstuetzt";
                        break;
                }
                client.Send(tn, station, typ, reply);
            }
        }

        #region TypData 0: commands

        /// <summary>
        /// [0x84000000] module request (req=TYPE / WINK_ON / WINK_OFF / SET_MODULE_NR),
        /// [0x82000000] responses of the modules to their last request, [0x86000000] datapoint
        /// request (req=GET_STATUS / SET_HAND). Anything else is answered as an error (TypData 9).
        /// </summary>
        private string Command(string text, ref uint typ)
        {
            List<Section> req = Section.Parse(text, false);
            if (req.Count == 0) return Error(ref typ, "leeres Kommando");
            StringBuilder sb = new StringBuilder();
            foreach (Section s in req)
            {
                switch (s.Name)
                {
                    case "0x84000000": sb.Append(ModuleRequest(s)); break;
                    case "0x82000000": sb.Append(ModuleResponses()); break;
                    case "0x86000000": sb.Append(PointRequest(s)); break;
                    default:
                        string first = text.Trim().Split('\n')[0].Trim();
                        return Error(ref typ, "unbekanntes Kommando: " + first);
                }
            }
            return sb.Append("[]\n").ToString();
        }

        private string ModuleRequest(Section s)
        {
            uint io = ToUInt(s.Get("io_addr"));
            string req = s.Get("req");
            Section m = null;
            foreach (Section mod in Group("modul"))
            {
                // io_addr 0xFFFFFFFF is the CPU itself, the first module
                if (io == 0xFFFFFFFF || ToUInt(mod.Get("io_addr")) == io)
                {
                    m = mod;
                    break;
                }
            }
            Section r = new Section();
            r.Name = "0x84000000";
            r.Set("io_addr", m != null ? m.Get("io_addr") : s.Get("io_addr"));
            r.Set("req", req);
            r.Set("lfdnr", s.Get("lfdnr"));
            string error = "";
            if (m == null)
                error = "io_addr " + s.Get("io_addr") + " unbekannt";
            else if (req == "TYPE")
            {
                r.Set("type", m.Get("type"));
                r.Set("sw", m.Get("sw"));
                r.Set("hw", m.Get("hw"));
            }
            else if (req == "WINK_ON" || req == "WINK_OFF")
                m.Set("wink", req == "WINK_ON" ? "1" : "0");
            else if (req == "SET_MODULE_NR")
            {
                int nr;
                if (int.TryParse(s.Get("nr").Trim(), out nr)) m.Set("nr", nr.ToString());
                else error = "nr=" + s.Get("nr") + " ungueltig";
            }
            else
                error = "req=" + req + " unbekannt";

            if (m != null && error.Length == 0 && req != "TYPE")
            {
                m.Set("req", req);
                m.Set("lfdnr", s.Get("lfdnr"));
            }
            r.Set("result", error.Length == 0 ? "OK" : "ERROR");
            if (error.Length > 0) r.Set("error", error);
            return r.ToText();
        }

        /// <summary>Every module that got a request: its io_addr with the last req and lfdnr.</summary>
        private string ModuleResponses()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Section m in Group("modul"))
            {
                if (m.Get("req").Length > 0) sb.Append(m.ToText("io_addr", "req", "lfdnr"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// GET_STATUS ids=0x..,0x..: one section per known point with v and s. SET_HAND id=
        /// (manual value point) v= hand=1/3 forces the value, hand=2 returns to auto.
        /// </summary>
        private string PointRequest(Section s)
        {
            string req = s.Get("req");
            if (req == "GET_STATUS")
            {
                List<uint> ids = new List<uint>();
                foreach (string id in s.Get("ids").Split(',')) ids.Add(ToUInt(id));
                StringBuilder sb = new StringBuilder();
                foreach (Section dp in FindPoints(ids)) sb.Append(dp.ToText("v", "s"));
                return sb.ToString();
            }
            Section r = new Section();
            r.Name = "0x86000000";
            r.Set("req", req);
            r.Set("id", s.Get("id"));
            string hand = s.Get("hand").Trim();
            Section point = FindPoint(ToUInt(s.Get("id")));
            string error = "";
            if (req != "SET_HAND")
                error = "req=" + req + " unbekannt";
            else if (point == null)
                error = "id " + s.Get("id") + " unbekannt";
            else if (hand != "1" && hand != "2" && hand != "3")
                error = "hand=" + hand + " ungueltig";
            else
            {
                uint status = ToUInt(point.Get("s"));
                status = hand == "2" ? status & ~STATUS_HAND : status | STATUS_HAND;
                Push(SetPoint(ToUInt(s.Get("id")), s.Get("v"), status.ToString()));
            }
            r.Set("result", error.Length == 0 ? "OK" : "ERROR");
            if (error.Length > 0) r.Set("error", error);
            return r.ToText();
        }

        #endregion

        #region Other requests

        /// <summary>hwinfo parameter section, plant section 0x01000000 and the connected modules.</summary>
        private string ModuleList()
        {
            StringBuilder sb = new StringBuilder(Sections("hwinfo", false));
            sb.Append(Plant().ToText());
            foreach (Section m in Group("modul")) sb.Append(m.ToText("io_addr", "type", "nr", "sw", "hw", "wink"));
            return sb.Append("[]\n").ToString();
        }

        /// <summary>The named symbol sections ([0x01000000] = plant); no name = all of them.</summary>
        private string ReadSymSec(string text, ref uint typ)
        {
            List<Section> req = Section.Parse(text, false);
            if (req.Count == 0) return Sections("symsec");
            StringBuilder sb = new StringBuilder();
            foreach (Section s in req)
            {
                Section sec = Find("symsec", s.Name);
                if (sec == null) return Error(ref typ, "Sektion [" + s.Name + "] unbekannt");
                sb.Append(sec.ToText());
            }
            return sb.Append("[]\n").ToString();
        }

        /// <summary>Takes over the items of the sent sections; answers with the sections as stored.</summary>
        private string WriteSymSec(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Section s in Section.Parse(text, false))
            {
                Section sec = Find("symsec", s.Name);
                if (sec == null)
                {
                    sec = new Section();
                    sec.Group = "symsec";
                    sec.Name = s.Name;
                    m_Sections.Add(sec);
                }
                foreach (string[] item in s.Items) sec.Set(item[0], item[1]);
                sb.Append(sec.ToText());
            }
            return sb.Append("[]\n").ToString();
        }

        private string DynSymTab()
        {
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>\n");
            sb.Append("<DynSymTab station=\"").Append(Station).Append("\">\n");
            foreach (Section s in Group("dynsymtab"))
            {
                foreach (string[] item in s.Items)
                    sb.Append("  <Symbol id=\"").Append(SecurityElement.Escape(item[0])).Append("\" name=\"").Append(SecurityElement.Escape(item[1])).Append("\" />\n");
            }
            return sb.Append("</DynSymTab>\n").ToString();
        }

        /// <summary>
        /// An uploaded plant symbol table: its [SYMTAB] section replaces the static symbol table,
        /// the items of its other sections are taken over like a written symbol section.
        /// </summary>
        private void ApplyUpload()
        {
            string file = m_FtpDir != null ? Path.Combine(m_FtpDir, SYMTAB_FILE) : null;
            if (file == null || !File.Exists(file)) return;
            string text = File.ReadAllText(file, Latin1);
            File.Delete(file);
            foreach (Section s in Section.Parse(text, false))
            {
                if (s.Name != "SYMTAB")
                {
                    WriteSymSec(s.ToText());
                    continue;
                }
                m_Sections.RemoveAll(delegate (Section old) { return old.Group == "symtab"; });
                s.Group = "symtab";
                m_Sections.Add(s);
            }
        }

        /// <summary>
        /// CRC-32 (IEEE) of the static symbol table as the lines "0x&lt;id&gt;=&lt;name&gt;\n" in
        /// ascending id order, "0x" and eight hex digits.
        /// </summary>
        private string SymtabCrc()
        {
            SortedDictionary<uint, string> symbole = new SortedDictionary<uint, string>();
            foreach (Section s in Group("symtab"))
            {
                foreach (string[] item in s.Items) symbole[ToUInt(item[0])] = item[1].Trim();
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<uint, string> sym in symbole) sb.Append("0x").Append(sym.Key.ToString("X8")).Append('=').Append(sym.Value).Append('\n');
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Latin1.GetBytes(sb.ToString()))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return "0x" + (~crc).ToString("X8");
        }

        #endregion

        #region Datapoints

        /// <summary>
        /// Sets value (kept when empty) and status of a point. A point that is the manual value
        /// ("hand") or auto value ("auto") of an output recalculates that output. Returns the
        /// changed points; an unknown point changes nothing.
        /// </summary>
        private List<Section> SetPoint(uint id, string v, string s)
        {
            List<Section> changed = new List<Section>();
            Section dp = FindPoint(id);
            if (dp == null) return changed;
            if (v.Length > 0) dp.Set("v", v.Trim());
            dp.Set("s", ToUInt(s).ToString());
            dp.Set("t", Now());
            changed.Add(dp);
            foreach (Section output in Group("dp"))
            {
                if (ToUInt(output.Get("hand")) == id || ToUInt(output.Get("auto")) == id)
                {
                    UpdateOutput(output);
                    changed.Add(output);
                }
            }
            return changed;
        }

        /// <summary>A forced manual value (status 0x400) is the output's value, with 0x400; else the auto value.</summary>
        private void UpdateOutput(Section output)
        {
            Section hand = FindPoint(ToUInt(output.Get("hand")));
            Section auto = FindPoint(ToUInt(output.Get("auto")));
            uint status = ToUInt(output.Get("s"));
            if (hand != null && (ToUInt(hand.Get("s")) & STATUS_HAND) != 0)
            {
                output.Set("v", hand.Get("v"));
                status |= STATUS_HAND;
            }
            else
            {
                if (auto != null) output.Set("v", auto.Get("v"));
                status &= ~STATUS_HAND;
            }
            output.Set("s", status.ToString());
            output.Set("t", Now());
        }

        /// <summary>Sends the changed points to every client that advised them.</summary>
        private void Push(List<Section> changed)
        {
            foreach (Client c in m_Clients)
            {
                List<Section> his = changed.FindAll(delegate (Section dp) { return c.Advised.Contains(ToUInt(dp.Name)); });
                if (his.Count > 0) c.Send(0, ToUInt(Station), TYP_DP_VALUES, Values(his));
            }
        }

        private static string Values(List<Section> points)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Section dp in points) sb.Append(dp.ToText("v", "s", "t"));
            return sb.Append("[]\n").ToString();
        }

        private List<Section> FindPoints(List<uint> ids)
        {
            List<Section> list = new List<Section>();
            foreach (uint id in ids)
            {
                Section dp = FindPoint(id);
                if (dp != null && !list.Contains(dp)) list.Add(dp);
            }
            return list;
        }

        private Section FindPoint(uint id)
        {
            foreach (Section dp in Group("dp"))
            {
                if (ToUInt(dp.Name) == id) return dp;
            }
            return null;
        }

        #endregion

        #region Helpers

        private Section Plant()
        {
            return Find("symsec", "0x01000000") ?? new Section();
        }

        private List<Section> Group(string group)
        {
            return m_Sections.FindAll(delegate (Section s) { return s.Group == group; });
        }

        private Section Find(string group, string name)
        {
            return m_Sections.Find(delegate (Section s) { return s.Group == group && s.Name == name; });
        }

        private string Sections(string group, bool close = true)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Section s in Group(group)) sb.Append(s.ToText());
            if (close) sb.Append("[]\n");
            return sb.ToString();
        }

        private static string Error(ref uint typ, string text)
        {
            typ = TYP_ERROR;
            return text;
        }

        private static string Now()
        {
            return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
        }

        /// <summary>Decimal or "0x" hex; anything else is 0.</summary>
        private static uint ToUInt(string s)
        {
            uint val;
            string t = (s ?? "").Trim();
            if (t.StartsWith("0x") || t.StartsWith("0X"))
                return uint.TryParse(t.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out val) ? val : 0;
            return uint.TryParse(t, NumberStyles.None, CultureInfo.InvariantCulture, out val) ? val : 0;
        }

        #endregion
    }
}
