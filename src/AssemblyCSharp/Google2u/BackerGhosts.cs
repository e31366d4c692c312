/*
 * Builds a fixed, in-memory table of 132 rows keyed by the ids ghost001 to ghost132, and shares
 * one lazily created copy of it. The private constructor fills Rows in the same order as both
 * rowNames and the rowIds enum, so an enum member's integer value is also that row's index in
 * Rows. Callers reach the table only through Instance and then look rows up by enum value or by id
 * string. The string overloads turn the text into an enum value with Enum.Parse and then index the
 * list. The GetGenRow overloads return rows through the IGoogle2uRow interface, while GetRow
 * returns the concrete BackerGhostsRow.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Google2u
{
  /// <summary>
  /// Sealed, with only a private constructor, so outside code can't create a second table; the
  /// single object comes from the static field in NestedBackerGhosts and is handed out by Instance.
  /// </summary>
  public sealed class BackerGhosts : IGoogle2uDB
  {
    /// <summary>
    /// Holds one id string per row, in the same order as the rowIds members and the rows added by
    /// the constructor, so rowNames[i], (rowIds)i and Rows[i] all name the same row; for example,
    /// index 4 is ghost005 in all three. None of the lookups below read this array, so it stays
    /// correct only if it is edited together with the enum and the Add calls.
    /// </summary>
    public string[] rowNames = { "ghost001", "ghost002", "ghost003", "ghost004", "ghost005", "ghost006", "ghost007", "ghost008", "ghost009", "ghost010", "ghost011", "ghost012", "ghost013", "ghost014", "ghost015", "ghost016", "ghost017", "ghost018", "ghost019", "ghost020", "ghost021", "ghost022", "ghost023", "ghost024", "ghost025", "ghost026", "ghost027", "ghost028", "ghost029", "ghost030", "ghost031", "ghost032", "ghost033", "ghost034", "ghost035", "ghost036", "ghost037", "ghost038", "ghost039", "ghost040", "ghost041", "ghost042", "ghost043", "ghost044", "ghost045", "ghost046", "ghost047", "ghost048", "ghost049", "ghost050", "ghost051", "ghost052", "ghost053", "ghost054", "ghost055", "ghost056", "ghost057", "ghost058", "ghost059", "ghost060", "ghost061", "ghost062", "ghost063", "ghost064", "ghost065", "ghost066", "ghost067", "ghost068", "ghost069", "ghost070", "ghost071", "ghost072", "ghost073", "ghost074", "ghost075", "ghost076", "ghost077", "ghost078", "ghost079", "ghost080", "ghost081", "ghost082", "ghost083", "ghost084", "ghost085", "ghost086", "ghost087", "ghost088", "ghost089", "ghost090", "ghost091", "ghost092", "ghost093", "ghost094", "ghost095", "ghost096", "ghost097", "ghost098", "ghost099", "ghost100", "ghost101", "ghost102", "ghost103", "ghost104", "ghost105", "ghost106", "ghost107", "ghost108", "ghost109", "ghost110", "ghost111", "ghost112", "ghost113", "ghost114", "ghost115", "ghost116", "ghost117", "ghost118", "ghost119", "ghost120", "ghost121", "ghost122", "ghost123", "ghost124", "ghost125", "ghost126", "ghost127", "ghost128", "ghost129", "ghost130", "ghost131", "ghost132" };
    /// <summary>
    /// Filled once by the constructor with 132 rows. The lookups index it directly by enum value,
    /// so removing, inserting or reordering an entry moves every later row to a different id. It is
    /// a public field, so any caller holding Instance can read or change it, and no member here
    /// rebuilds it.
    /// </summary>
    public List<BackerGhostsRow> Rows = new List<BackerGhostsRow>();

    /// <summary>
    /// The members have no explicit values, so they are numbered from 0 in declaration order:
    /// ghost001 is 0 and ghost132 is 131. These numbers are used unchanged as list indexes, so this
    /// order must match the order of the Rows.Add calls. Enum.Parse in the string lookups matches
    /// text against these member names and is case-sensitive.
    /// </summary>
    public enum rowIds : int
    {
      /// <summary>
      /// Value 0, which is the index of the first row added in the constructor.
      /// </summary>
      ghost001,
      ghost002,
      ghost003,
      ghost004,
      ghost005,
      ghost006,
      ghost007,
      ghost008,
      ghost009,
      ghost010,
      ghost011,
      ghost012,
      ghost013,
      ghost014,
      ghost015,
      ghost016,
      ghost017,
      ghost018,
      ghost019,
      ghost020,
      ghost021,
      ghost022,
      ghost023,
      ghost024,
      ghost025,
      ghost026,
      ghost027,
      ghost028,
      ghost029,
      ghost030,
      ghost031,
      ghost032,
      ghost033,
      ghost034,
      ghost035,
      ghost036,
      ghost037,
      ghost038,
      ghost039,
      ghost040,
      ghost041,
      ghost042,
      ghost043,
      ghost044,
      ghost045,
      ghost046,
      ghost047,
      ghost048,
      ghost049,
      ghost050,
      ghost051,
      ghost052,
      ghost053,
      ghost054,
      ghost055,
      ghost056,
      ghost057,
      ghost058,
      ghost059,
      ghost060,
      ghost061,
      ghost062,
      ghost063,
      ghost064,
      ghost065,
      ghost066,
      ghost067,
      ghost068,
      ghost069,
      ghost070,
      ghost071,
      ghost072,
      ghost073,
      ghost074,
      ghost075,
      ghost076,
      ghost077,
      ghost078,
      ghost079,
      ghost080,
      ghost081,
      ghost082,
      ghost083,
      ghost084,
      ghost085,
      ghost086,
      ghost087,
      ghost088,
      ghost089,
      ghost090,
      ghost091,
      ghost092,
      ghost093,
      ghost094,
      ghost095,
      ghost096,
      ghost097,
      ghost098,
      ghost099,
      ghost100,
      ghost101,
      ghost102,
      ghost103,
      ghost104,
      ghost105,
      ghost106,
      ghost107,
      ghost108,
      ghost109,
      ghost110,
      ghost111,
      ghost112,
      ghost113,
      ghost114,
      ghost115,
      ghost116,
      ghost117,
      ghost118,
      ghost119,
      ghost120,
      ghost121,
      ghost122,
      ghost123,
      ghost124,
      ghost125,
      ghost126,
      ghost127,
      ghost128,
      ghost129,
      ghost130,
      ghost131,
      /// <summary>
      /// Value 131, the last valid index into Rows. A new row needs a member here, a matching Add
      /// call at the end of the constructor and a matching entry at the end of rowNames.
      /// </summary>
      ghost132
    }

    /// <summary>
    /// Private, so the table is built only once, by the nested holder's static field initializer.
    /// Each call passes the id followed by ten display strings. In every row here those ten strings
    /// are the same "Backer NNN" text, where NNN is the id's own number. The order of the Add calls
    /// is the index order that GetRow and GetGenRow depend on.
    /// </summary>
    private BackerGhosts()
    {
      // Index 0, reached by rowIds.ghost001 or by the string "ghost001".
      Rows.Add(new BackerGhostsRow("ghost001", "Backer 001", "Backer 001", "Backer 001", "Backer 001", "Backer 001", "Backer 001", "Backer 001", "Backer 001", "Backer 001", "Backer 001"));
      Rows.Add(new BackerGhostsRow("ghost002", "Backer 002", "Backer 002", "Backer 002", "Backer 002", "Backer 002", "Backer 002", "Backer 002", "Backer 002", "Backer 002", "Backer 002"));
      Rows.Add(new BackerGhostsRow("ghost003", "Backer 003", "Backer 003", "Backer 003", "Backer 003", "Backer 003", "Backer 003", "Backer 003", "Backer 003", "Backer 003", "Backer 003"));
      Rows.Add(new BackerGhostsRow("ghost004", "Backer 004", "Backer 004", "Backer 004", "Backer 004", "Backer 004", "Backer 004", "Backer 004", "Backer 004", "Backer 004", "Backer 004"));
      Rows.Add(new BackerGhostsRow("ghost005", "Backer 005", "Backer 005", "Backer 005", "Backer 005", "Backer 005", "Backer 005", "Backer 005", "Backer 005", "Backer 005", "Backer 005"));
      Rows.Add(new BackerGhostsRow("ghost006", "Backer 006", "Backer 006", "Backer 006", "Backer 006", "Backer 006", "Backer 006", "Backer 006", "Backer 006", "Backer 006", "Backer 006"));
      Rows.Add(new BackerGhostsRow("ghost007", "Backer 007", "Backer 007", "Backer 007", "Backer 007", "Backer 007", "Backer 007", "Backer 007", "Backer 007", "Backer 007", "Backer 007"));
      Rows.Add(new BackerGhostsRow("ghost008", "Backer 008", "Backer 008", "Backer 008", "Backer 008", "Backer 008", "Backer 008", "Backer 008", "Backer 008", "Backer 008", "Backer 008"));
      Rows.Add(new BackerGhostsRow("ghost009", "Backer 009", "Backer 009", "Backer 009", "Backer 009", "Backer 009", "Backer 009", "Backer 009", "Backer 009", "Backer 009", "Backer 009"));
      Rows.Add(new BackerGhostsRow("ghost010", "Backer 010", "Backer 010", "Backer 010", "Backer 010", "Backer 010", "Backer 010", "Backer 010", "Backer 010", "Backer 010", "Backer 010"));
      Rows.Add(new BackerGhostsRow("ghost011", "Backer 011", "Backer 011", "Backer 011", "Backer 011", "Backer 011", "Backer 011", "Backer 011", "Backer 011", "Backer 011", "Backer 011"));
      Rows.Add(new BackerGhostsRow("ghost012", "Backer 012", "Backer 012", "Backer 012", "Backer 012", "Backer 012", "Backer 012", "Backer 012", "Backer 012", "Backer 012", "Backer 012"));
      Rows.Add(new BackerGhostsRow("ghost013", "Backer 013", "Backer 013", "Backer 013", "Backer 013", "Backer 013", "Backer 013", "Backer 013", "Backer 013", "Backer 013", "Backer 013"));
      Rows.Add(new BackerGhostsRow("ghost014", "Backer 014", "Backer 014", "Backer 014", "Backer 014", "Backer 014", "Backer 014", "Backer 014", "Backer 014", "Backer 014", "Backer 014"));
      Rows.Add(new BackerGhostsRow("ghost015", "Backer 015", "Backer 015", "Backer 015", "Backer 015", "Backer 015", "Backer 015", "Backer 015", "Backer 015", "Backer 015", "Backer 015"));
      Rows.Add(new BackerGhostsRow("ghost016", "Backer 016", "Backer 016", "Backer 016", "Backer 016", "Backer 016", "Backer 016", "Backer 016", "Backer 016", "Backer 016", "Backer 016"));
      Rows.Add(new BackerGhostsRow("ghost017", "Backer 017", "Backer 017", "Backer 017", "Backer 017", "Backer 017", "Backer 017", "Backer 017", "Backer 017", "Backer 017", "Backer 017"));
      Rows.Add(new BackerGhostsRow("ghost018", "Backer 018", "Backer 018", "Backer 018", "Backer 018", "Backer 018", "Backer 018", "Backer 018", "Backer 018", "Backer 018", "Backer 018"));
      Rows.Add(new BackerGhostsRow("ghost019", "Backer 019", "Backer 019", "Backer 019", "Backer 019", "Backer 019", "Backer 019", "Backer 019", "Backer 019", "Backer 019", "Backer 019"));
      Rows.Add(new BackerGhostsRow("ghost020", "Backer 020", "Backer 020", "Backer 020", "Backer 020", "Backer 020", "Backer 020", "Backer 020", "Backer 020", "Backer 020", "Backer 020"));
      Rows.Add(new BackerGhostsRow("ghost021", "Backer 021", "Backer 021", "Backer 021", "Backer 021", "Backer 021", "Backer 021", "Backer 021", "Backer 021", "Backer 021", "Backer 021"));
      Rows.Add(new BackerGhostsRow("ghost022", "Backer 022", "Backer 022", "Backer 022", "Backer 022", "Backer 022", "Backer 022", "Backer 022", "Backer 022", "Backer 022", "Backer 022"));
      Rows.Add(new BackerGhostsRow("ghost023", "Backer 023", "Backer 023", "Backer 023", "Backer 023", "Backer 023", "Backer 023", "Backer 023", "Backer 023", "Backer 023", "Backer 023"));
      Rows.Add(new BackerGhostsRow("ghost024", "Backer 024", "Backer 024", "Backer 024", "Backer 024", "Backer 024", "Backer 024", "Backer 024", "Backer 024", "Backer 024", "Backer 024"));
      Rows.Add(new BackerGhostsRow("ghost025", "Backer 025", "Backer 025", "Backer 025", "Backer 025", "Backer 025", "Backer 025", "Backer 025", "Backer 025", "Backer 025", "Backer 025"));
      Rows.Add(new BackerGhostsRow("ghost026", "Backer 026", "Backer 026", "Backer 026", "Backer 026", "Backer 026", "Backer 026", "Backer 026", "Backer 026", "Backer 026", "Backer 026"));
      Rows.Add(new BackerGhostsRow("ghost027", "Backer 027", "Backer 027", "Backer 027", "Backer 027", "Backer 027", "Backer 027", "Backer 027", "Backer 027", "Backer 027", "Backer 027"));
      Rows.Add(new BackerGhostsRow("ghost028", "Backer 028", "Backer 028", "Backer 028", "Backer 028", "Backer 028", "Backer 028", "Backer 028", "Backer 028", "Backer 028", "Backer 028"));
      Rows.Add(new BackerGhostsRow("ghost029", "Backer 029", "Backer 029", "Backer 029", "Backer 029", "Backer 029", "Backer 029", "Backer 029", "Backer 029", "Backer 029", "Backer 029"));
      Rows.Add(new BackerGhostsRow("ghost030", "Backer 030", "Backer 030", "Backer 030", "Backer 030", "Backer 030", "Backer 030", "Backer 030", "Backer 030", "Backer 030", "Backer 030"));
      Rows.Add(new BackerGhostsRow("ghost031", "Backer 031", "Backer 031", "Backer 031", "Backer 031", "Backer 031", "Backer 031", "Backer 031", "Backer 031", "Backer 031", "Backer 031"));
      Rows.Add(new BackerGhostsRow("ghost032", "Backer 032", "Backer 032", "Backer 032", "Backer 032", "Backer 032", "Backer 032", "Backer 032", "Backer 032", "Backer 032", "Backer 032"));
      Rows.Add(new BackerGhostsRow("ghost033", "Backer 033", "Backer 033", "Backer 033", "Backer 033", "Backer 033", "Backer 033", "Backer 033", "Backer 033", "Backer 033", "Backer 033"));
      Rows.Add(new BackerGhostsRow("ghost034", "Backer 034", "Backer 034", "Backer 034", "Backer 034", "Backer 034", "Backer 034", "Backer 034", "Backer 034", "Backer 034", "Backer 034"));
      Rows.Add(new BackerGhostsRow("ghost035", "Backer 035", "Backer 035", "Backer 035", "Backer 035", "Backer 035", "Backer 035", "Backer 035", "Backer 035", "Backer 035", "Backer 035"));
      Rows.Add(new BackerGhostsRow("ghost036", "Backer 036", "Backer 036", "Backer 036", "Backer 036", "Backer 036", "Backer 036", "Backer 036", "Backer 036", "Backer 036", "Backer 036"));
      Rows.Add(new BackerGhostsRow("ghost037", "Backer 037", "Backer 037", "Backer 037", "Backer 037", "Backer 037", "Backer 037", "Backer 037", "Backer 037", "Backer 037", "Backer 037"));
      Rows.Add(new BackerGhostsRow("ghost038", "Backer 038", "Backer 038", "Backer 038", "Backer 038", "Backer 038", "Backer 038", "Backer 038", "Backer 038", "Backer 038", "Backer 038"));
      Rows.Add(new BackerGhostsRow("ghost039", "Backer 039", "Backer 039", "Backer 039", "Backer 039", "Backer 039", "Backer 039", "Backer 039", "Backer 039", "Backer 039", "Backer 039"));
      Rows.Add(new BackerGhostsRow("ghost040", "Backer 040", "Backer 040", "Backer 040", "Backer 040", "Backer 040", "Backer 040", "Backer 040", "Backer 040", "Backer 040", "Backer 040"));
      Rows.Add(new BackerGhostsRow("ghost041", "Backer 041", "Backer 041", "Backer 041", "Backer 041", "Backer 041", "Backer 041", "Backer 041", "Backer 041", "Backer 041", "Backer 041"));
      Rows.Add(new BackerGhostsRow("ghost042", "Backer 042", "Backer 042", "Backer 042", "Backer 042", "Backer 042", "Backer 042", "Backer 042", "Backer 042", "Backer 042", "Backer 042"));
      Rows.Add(new BackerGhostsRow("ghost043", "Backer 043", "Backer 043", "Backer 043", "Backer 043", "Backer 043", "Backer 043", "Backer 043", "Backer 043", "Backer 043", "Backer 043"));
      Rows.Add(new BackerGhostsRow("ghost044", "Backer 044", "Backer 044", "Backer 044", "Backer 044", "Backer 044", "Backer 044", "Backer 044", "Backer 044", "Backer 044", "Backer 044"));
      Rows.Add(new BackerGhostsRow("ghost045", "Backer 045", "Backer 045", "Backer 045", "Backer 045", "Backer 045", "Backer 045", "Backer 045", "Backer 045", "Backer 045", "Backer 045"));
      Rows.Add(new BackerGhostsRow("ghost046", "Backer 046", "Backer 046", "Backer 046", "Backer 046", "Backer 046", "Backer 046", "Backer 046", "Backer 046", "Backer 046", "Backer 046"));
      Rows.Add(new BackerGhostsRow("ghost047", "Backer 047", "Backer 047", "Backer 047", "Backer 047", "Backer 047", "Backer 047", "Backer 047", "Backer 047", "Backer 047", "Backer 047"));
      Rows.Add(new BackerGhostsRow("ghost048", "Backer 048", "Backer 048", "Backer 048", "Backer 048", "Backer 048", "Backer 048", "Backer 048", "Backer 048", "Backer 048", "Backer 048"));
      Rows.Add(new BackerGhostsRow("ghost049", "Backer 049", "Backer 049", "Backer 049", "Backer 049", "Backer 049", "Backer 049", "Backer 049", "Backer 049", "Backer 049", "Backer 049"));
      Rows.Add(new BackerGhostsRow("ghost050", "Backer 050", "Backer 050", "Backer 050", "Backer 050", "Backer 050", "Backer 050", "Backer 050", "Backer 050", "Backer 050", "Backer 050"));
      Rows.Add(new BackerGhostsRow("ghost051", "Backer 051", "Backer 051", "Backer 051", "Backer 051", "Backer 051", "Backer 051", "Backer 051", "Backer 051", "Backer 051", "Backer 051"));
      Rows.Add(new BackerGhostsRow("ghost052", "Backer 052", "Backer 052", "Backer 052", "Backer 052", "Backer 052", "Backer 052", "Backer 052", "Backer 052", "Backer 052", "Backer 052"));
      Rows.Add(new BackerGhostsRow("ghost053", "Backer 053", "Backer 053", "Backer 053", "Backer 053", "Backer 053", "Backer 053", "Backer 053", "Backer 053", "Backer 053", "Backer 053"));
      Rows.Add(new BackerGhostsRow("ghost054", "Backer 054", "Backer 054", "Backer 054", "Backer 054", "Backer 054", "Backer 054", "Backer 054", "Backer 054", "Backer 054", "Backer 054"));
      Rows.Add(new BackerGhostsRow("ghost055", "Backer 055", "Backer 055", "Backer 055", "Backer 055", "Backer 055", "Backer 055", "Backer 055", "Backer 055", "Backer 055", "Backer 055"));
      Rows.Add(new BackerGhostsRow("ghost056", "Backer 056", "Backer 056", "Backer 056", "Backer 056", "Backer 056", "Backer 056", "Backer 056", "Backer 056", "Backer 056", "Backer 056"));
      Rows.Add(new BackerGhostsRow("ghost057", "Backer 057", "Backer 057", "Backer 057", "Backer 057", "Backer 057", "Backer 057", "Backer 057", "Backer 057", "Backer 057", "Backer 057"));
      Rows.Add(new BackerGhostsRow("ghost058", "Backer 058", "Backer 058", "Backer 058", "Backer 058", "Backer 058", "Backer 058", "Backer 058", "Backer 058", "Backer 058", "Backer 058"));
      Rows.Add(new BackerGhostsRow("ghost059", "Backer 059", "Backer 059", "Backer 059", "Backer 059", "Backer 059", "Backer 059", "Backer 059", "Backer 059", "Backer 059", "Backer 059"));
      Rows.Add(new BackerGhostsRow("ghost060", "Backer 060", "Backer 060", "Backer 060", "Backer 060", "Backer 060", "Backer 060", "Backer 060", "Backer 060", "Backer 060", "Backer 060"));
      Rows.Add(new BackerGhostsRow("ghost061", "Backer 061", "Backer 061", "Backer 061", "Backer 061", "Backer 061", "Backer 061", "Backer 061", "Backer 061", "Backer 061", "Backer 061"));
      Rows.Add(new BackerGhostsRow("ghost062", "Backer 062", "Backer 062", "Backer 062", "Backer 062", "Backer 062", "Backer 062", "Backer 062", "Backer 062", "Backer 062", "Backer 062"));
      Rows.Add(new BackerGhostsRow("ghost063", "Backer 063", "Backer 063", "Backer 063", "Backer 063", "Backer 063", "Backer 063", "Backer 063", "Backer 063", "Backer 063", "Backer 063"));
      Rows.Add(new BackerGhostsRow("ghost064", "Backer 064", "Backer 064", "Backer 064", "Backer 064", "Backer 064", "Backer 064", "Backer 064", "Backer 064", "Backer 064", "Backer 064"));
      Rows.Add(new BackerGhostsRow("ghost065", "Backer 065", "Backer 065", "Backer 065", "Backer 065", "Backer 065", "Backer 065", "Backer 065", "Backer 065", "Backer 065", "Backer 065"));
      Rows.Add(new BackerGhostsRow("ghost066", "Backer 066", "Backer 066", "Backer 066", "Backer 066", "Backer 066", "Backer 066", "Backer 066", "Backer 066", "Backer 066", "Backer 066"));
      Rows.Add(new BackerGhostsRow("ghost067", "Backer 067", "Backer 067", "Backer 067", "Backer 067", "Backer 067", "Backer 067", "Backer 067", "Backer 067", "Backer 067", "Backer 067"));
      Rows.Add(new BackerGhostsRow("ghost068", "Backer 068", "Backer 068", "Backer 068", "Backer 068", "Backer 068", "Backer 068", "Backer 068", "Backer 068", "Backer 068", "Backer 068"));
      Rows.Add(new BackerGhostsRow("ghost069", "Backer 069", "Backer 069", "Backer 069", "Backer 069", "Backer 069", "Backer 069", "Backer 069", "Backer 069", "Backer 069", "Backer 069"));
      Rows.Add(new BackerGhostsRow("ghost070", "Backer 070", "Backer 070", "Backer 070", "Backer 070", "Backer 070", "Backer 070", "Backer 070", "Backer 070", "Backer 070", "Backer 070"));
      Rows.Add(new BackerGhostsRow("ghost071", "Backer 071", "Backer 071", "Backer 071", "Backer 071", "Backer 071", "Backer 071", "Backer 071", "Backer 071", "Backer 071", "Backer 071"));
      Rows.Add(new BackerGhostsRow("ghost072", "Backer 072", "Backer 072", "Backer 072", "Backer 072", "Backer 072", "Backer 072", "Backer 072", "Backer 072", "Backer 072", "Backer 072"));
      Rows.Add(new BackerGhostsRow("ghost073", "Backer 073", "Backer 073", "Backer 073", "Backer 073", "Backer 073", "Backer 073", "Backer 073", "Backer 073", "Backer 073", "Backer 073"));
      Rows.Add(new BackerGhostsRow("ghost074", "Backer 074", "Backer 074", "Backer 074", "Backer 074", "Backer 074", "Backer 074", "Backer 074", "Backer 074", "Backer 074", "Backer 074"));
      Rows.Add(new BackerGhostsRow("ghost075", "Backer 075", "Backer 075", "Backer 075", "Backer 075", "Backer 075", "Backer 075", "Backer 075", "Backer 075", "Backer 075", "Backer 075"));
      Rows.Add(new BackerGhostsRow("ghost076", "Backer 076", "Backer 076", "Backer 076", "Backer 076", "Backer 076", "Backer 076", "Backer 076", "Backer 076", "Backer 076", "Backer 076"));
      Rows.Add(new BackerGhostsRow("ghost077", "Backer 077", "Backer 077", "Backer 077", "Backer 077", "Backer 077", "Backer 077", "Backer 077", "Backer 077", "Backer 077", "Backer 077"));
      Rows.Add(new BackerGhostsRow("ghost078", "Backer 078", "Backer 078", "Backer 078", "Backer 078", "Backer 078", "Backer 078", "Backer 078", "Backer 078", "Backer 078", "Backer 078"));
      Rows.Add(new BackerGhostsRow("ghost079", "Backer 079", "Backer 079", "Backer 079", "Backer 079", "Backer 079", "Backer 079", "Backer 079", "Backer 079", "Backer 079", "Backer 079"));
      Rows.Add(new BackerGhostsRow("ghost080", "Backer 080", "Backer 080", "Backer 080", "Backer 080", "Backer 080", "Backer 080", "Backer 080", "Backer 080", "Backer 080", "Backer 080"));
      Rows.Add(new BackerGhostsRow("ghost081", "Backer 081", "Backer 081", "Backer 081", "Backer 081", "Backer 081", "Backer 081", "Backer 081", "Backer 081", "Backer 081", "Backer 081"));
      Rows.Add(new BackerGhostsRow("ghost082", "Backer 082", "Backer 082", "Backer 082", "Backer 082", "Backer 082", "Backer 082", "Backer 082", "Backer 082", "Backer 082", "Backer 082"));
      Rows.Add(new BackerGhostsRow("ghost083", "Backer 083", "Backer 083", "Backer 083", "Backer 083", "Backer 083", "Backer 083", "Backer 083", "Backer 083", "Backer 083", "Backer 083"));
      Rows.Add(new BackerGhostsRow("ghost084", "Backer 084", "Backer 084", "Backer 084", "Backer 084", "Backer 084", "Backer 084", "Backer 084", "Backer 084", "Backer 084", "Backer 084"));
      Rows.Add(new BackerGhostsRow("ghost085", "Backer 085", "Backer 085", "Backer 085", "Backer 085", "Backer 085", "Backer 085", "Backer 085", "Backer 085", "Backer 085", "Backer 085"));
      Rows.Add(new BackerGhostsRow("ghost086", "Backer 086", "Backer 086", "Backer 086", "Backer 086", "Backer 086", "Backer 086", "Backer 086", "Backer 086", "Backer 086", "Backer 086"));
      Rows.Add(new BackerGhostsRow("ghost087", "Backer 087", "Backer 087", "Backer 087", "Backer 087", "Backer 087", "Backer 087", "Backer 087", "Backer 087", "Backer 087", "Backer 087"));
      Rows.Add(new BackerGhostsRow("ghost088", "Backer 088", "Backer 088", "Backer 088", "Backer 088", "Backer 088", "Backer 088", "Backer 088", "Backer 088", "Backer 088", "Backer 088"));
      Rows.Add(new BackerGhostsRow("ghost089", "Backer 089", "Backer 089", "Backer 089", "Backer 089", "Backer 089", "Backer 089", "Backer 089", "Backer 089", "Backer 089", "Backer 089"));
      Rows.Add(new BackerGhostsRow("ghost090", "Backer 090", "Backer 090", "Backer 090", "Backer 090", "Backer 090", "Backer 090", "Backer 090", "Backer 090", "Backer 090", "Backer 090"));
      Rows.Add(new BackerGhostsRow("ghost091", "Backer 091", "Backer 091", "Backer 091", "Backer 091", "Backer 091", "Backer 091", "Backer 091", "Backer 091", "Backer 091", "Backer 091"));
      Rows.Add(new BackerGhostsRow("ghost092", "Backer 092", "Backer 092", "Backer 092", "Backer 092", "Backer 092", "Backer 092", "Backer 092", "Backer 092", "Backer 092", "Backer 092"));
      Rows.Add(new BackerGhostsRow("ghost093", "Backer 093", "Backer 093", "Backer 093", "Backer 093", "Backer 093", "Backer 093", "Backer 093", "Backer 093", "Backer 093", "Backer 093"));
      Rows.Add(new BackerGhostsRow("ghost094", "Backer 094", "Backer 094", "Backer 094", "Backer 094", "Backer 094", "Backer 094", "Backer 094", "Backer 094", "Backer 094", "Backer 094"));
      Rows.Add(new BackerGhostsRow("ghost095", "Backer 095", "Backer 095", "Backer 095", "Backer 095", "Backer 095", "Backer 095", "Backer 095", "Backer 095", "Backer 095", "Backer 095"));
      Rows.Add(new BackerGhostsRow("ghost096", "Backer 096", "Backer 096", "Backer 096", "Backer 096", "Backer 096", "Backer 096", "Backer 096", "Backer 096", "Backer 096", "Backer 096"));
      Rows.Add(new BackerGhostsRow("ghost097", "Backer 097", "Backer 097", "Backer 097", "Backer 097", "Backer 097", "Backer 097", "Backer 097", "Backer 097", "Backer 097", "Backer 097"));
      Rows.Add(new BackerGhostsRow("ghost098", "Backer 098", "Backer 098", "Backer 098", "Backer 098", "Backer 098", "Backer 098", "Backer 098", "Backer 098", "Backer 098", "Backer 098"));
      Rows.Add(new BackerGhostsRow("ghost099", "Backer 099", "Backer 099", "Backer 099", "Backer 099", "Backer 099", "Backer 099", "Backer 099", "Backer 099", "Backer 099", "Backer 099"));
      // Index 99; in every row the three-digit number in the id is one more than the list index.
      Rows.Add(new BackerGhostsRow("ghost100", "Backer 100", "Backer 100", "Backer 100", "Backer 100", "Backer 100", "Backer 100", "Backer 100", "Backer 100", "Backer 100", "Backer 100"));
      Rows.Add(new BackerGhostsRow("ghost101", "Backer 101", "Backer 101", "Backer 101", "Backer 101", "Backer 101", "Backer 101", "Backer 101", "Backer 101", "Backer 101", "Backer 101"));
      Rows.Add(new BackerGhostsRow("ghost102", "Backer 102", "Backer 102", "Backer 102", "Backer 102", "Backer 102", "Backer 102", "Backer 102", "Backer 102", "Backer 102", "Backer 102"));
      Rows.Add(new BackerGhostsRow("ghost103", "Backer 103", "Backer 103", "Backer 103", "Backer 103", "Backer 103", "Backer 103", "Backer 103", "Backer 103", "Backer 103", "Backer 103"));
      Rows.Add(new BackerGhostsRow("ghost104", "Backer 104", "Backer 104", "Backer 104", "Backer 104", "Backer 104", "Backer 104", "Backer 104", "Backer 104", "Backer 104", "Backer 104"));
      Rows.Add(new BackerGhostsRow("ghost105", "Backer 105", "Backer 105", "Backer 105", "Backer 105", "Backer 105", "Backer 105", "Backer 105", "Backer 105", "Backer 105", "Backer 105"));
      Rows.Add(new BackerGhostsRow("ghost106", "Backer 106", "Backer 106", "Backer 106", "Backer 106", "Backer 106", "Backer 106", "Backer 106", "Backer 106", "Backer 106", "Backer 106"));
      Rows.Add(new BackerGhostsRow("ghost107", "Backer 107", "Backer 107", "Backer 107", "Backer 107", "Backer 107", "Backer 107", "Backer 107", "Backer 107", "Backer 107", "Backer 107"));
      Rows.Add(new BackerGhostsRow("ghost108", "Backer 108", "Backer 108", "Backer 108", "Backer 108", "Backer 108", "Backer 108", "Backer 108", "Backer 108", "Backer 108", "Backer 108"));
      Rows.Add(new BackerGhostsRow("ghost109", "Backer 109", "Backer 109", "Backer 109", "Backer 109", "Backer 109", "Backer 109", "Backer 109", "Backer 109", "Backer 109", "Backer 109"));
      Rows.Add(new BackerGhostsRow("ghost110", "Backer 110", "Backer 110", "Backer 110", "Backer 110", "Backer 110", "Backer 110", "Backer 110", "Backer 110", "Backer 110", "Backer 110"));
      Rows.Add(new BackerGhostsRow("ghost111", "Backer 111", "Backer 111", "Backer 111", "Backer 111", "Backer 111", "Backer 111", "Backer 111", "Backer 111", "Backer 111", "Backer 111"));
      Rows.Add(new BackerGhostsRow("ghost112", "Backer 112", "Backer 112", "Backer 112", "Backer 112", "Backer 112", "Backer 112", "Backer 112", "Backer 112", "Backer 112", "Backer 112"));
      Rows.Add(new BackerGhostsRow("ghost113", "Backer 113", "Backer 113", "Backer 113", "Backer 113", "Backer 113", "Backer 113", "Backer 113", "Backer 113", "Backer 113", "Backer 113"));
      Rows.Add(new BackerGhostsRow("ghost114", "Backer 114", "Backer 114", "Backer 114", "Backer 114", "Backer 114", "Backer 114", "Backer 114", "Backer 114", "Backer 114", "Backer 114"));
      Rows.Add(new BackerGhostsRow("ghost115", "Backer 115", "Backer 115", "Backer 115", "Backer 115", "Backer 115", "Backer 115", "Backer 115", "Backer 115", "Backer 115", "Backer 115"));
      Rows.Add(new BackerGhostsRow("ghost116", "Backer 116", "Backer 116", "Backer 116", "Backer 116", "Backer 116", "Backer 116", "Backer 116", "Backer 116", "Backer 116", "Backer 116"));
      Rows.Add(new BackerGhostsRow("ghost117", "Backer 117", "Backer 117", "Backer 117", "Backer 117", "Backer 117", "Backer 117", "Backer 117", "Backer 117", "Backer 117", "Backer 117"));
      Rows.Add(new BackerGhostsRow("ghost118", "Backer 118", "Backer 118", "Backer 118", "Backer 118", "Backer 118", "Backer 118", "Backer 118", "Backer 118", "Backer 118", "Backer 118"));
      Rows.Add(new BackerGhostsRow("ghost119", "Backer 119", "Backer 119", "Backer 119", "Backer 119", "Backer 119", "Backer 119", "Backer 119", "Backer 119", "Backer 119", "Backer 119"));
      Rows.Add(new BackerGhostsRow("ghost120", "Backer 120", "Backer 120", "Backer 120", "Backer 120", "Backer 120", "Backer 120", "Backer 120", "Backer 120", "Backer 120", "Backer 120"));
      Rows.Add(new BackerGhostsRow("ghost121", "Backer 121", "Backer 121", "Backer 121", "Backer 121", "Backer 121", "Backer 121", "Backer 121", "Backer 121", "Backer 121", "Backer 121"));
      Rows.Add(new BackerGhostsRow("ghost122", "Backer 122", "Backer 122", "Backer 122", "Backer 122", "Backer 122", "Backer 122", "Backer 122", "Backer 122", "Backer 122", "Backer 122"));
      Rows.Add(new BackerGhostsRow("ghost123", "Backer 123", "Backer 123", "Backer 123", "Backer 123", "Backer 123", "Backer 123", "Backer 123", "Backer 123", "Backer 123", "Backer 123"));
      Rows.Add(new BackerGhostsRow("ghost124", "Backer 124", "Backer 124", "Backer 124", "Backer 124", "Backer 124", "Backer 124", "Backer 124", "Backer 124", "Backer 124", "Backer 124"));
      Rows.Add(new BackerGhostsRow("ghost125", "Backer 125", "Backer 125", "Backer 125", "Backer 125", "Backer 125", "Backer 125", "Backer 125", "Backer 125", "Backer 125", "Backer 125"));
      Rows.Add(new BackerGhostsRow("ghost126", "Backer 126", "Backer 126", "Backer 126", "Backer 126", "Backer 126", "Backer 126", "Backer 126", "Backer 126", "Backer 126", "Backer 126"));
      Rows.Add(new BackerGhostsRow("ghost127", "Backer 127", "Backer 127", "Backer 127", "Backer 127", "Backer 127", "Backer 127", "Backer 127", "Backer 127", "Backer 127", "Backer 127"));
      Rows.Add(new BackerGhostsRow("ghost128", "Backer 128", "Backer 128", "Backer 128", "Backer 128", "Backer 128", "Backer 128", "Backer 128", "Backer 128", "Backer 128", "Backer 128"));
      Rows.Add(new BackerGhostsRow("ghost129", "Backer 129", "Backer 129", "Backer 129", "Backer 129", "Backer 129", "Backer 129", "Backer 129", "Backer 129", "Backer 129", "Backer 129"));
      Rows.Add(new BackerGhostsRow("ghost130", "Backer 130", "Backer 130", "Backer 130", "Backer 130", "Backer 130", "Backer 130", "Backer 130", "Backer 130", "Backer 130", "Backer 130"));
      Rows.Add(new BackerGhostsRow("ghost131", "Backer 131", "Backer 131", "Backer 131", "Backer 131", "Backer 131", "Backer 131", "Backer 131", "Backer 131", "Backer 131", "Backer 131"));
      // Index 131, the last row. After this call the list holds 132 entries, which matches the 132
      // enum members and the 132 rowNames entries.
      Rows.Add(new BackerGhostsRow("ghost132", "Backer 132", "Backer 132", "Backer 132", "Backer 132", "Backer 132", "Backer 132", "Backer 132", "Backer 132", "Backer 132", "Backer 132"));
    }
    /// <summary>
    /// Reading this property is what first touches NestedBackerGhosts, and that triggers building
    /// the table. So the 132 rows are created on first use, not when BackerGhosts itself is first
    /// referenced. Every read returns the same object.
    /// </summary>
    public static BackerGhosts Instance
    {
      get
      {
        // The nested field is static readonly and is set by the runtime's one-time type
        // initialization, so concurrent first reads don't need a lock here and can't produce two
        // tables.
        return NestedBackerGhosts.instance;
      }
    }

    /// <summary>
    /// Converts the id text to a rowIds value, uses that value as the list index, and returns the
    /// row typed as IGoogle2uRow. The match is on the exact member name: "ghost001" finds the first
    /// row, while "Ghost001" or "ghost1" find nothing and give null. Enum.Parse also accepts a
    /// number written as text, so "4" becomes (rowIds)4 and returns the ghost005 row.
    /// </summary>
    public IGoogle2uRow GetGenRow(string in_RowString)
    {
      // Stays null when the parse or the index step throws a caught exception. Null is the only
      // sign of a miss, so callers have to check for it before using the row.
      IGoogle2uRow result = null;
      try
      {
        // The int cast is the list index. A numeric string beyond the enum, such as "500", still
        // parses, and then the List indexer throws ArgumentOutOfRangeException. That exception,
        // and the ones Enum.Parse throws for null, empty or unknown text, all derive from
        // ArgumentException, so the catch below turns each into a null result without logging
        // anything.
        result = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
      }
      catch (System.ArgumentException)
      {
      }
      // Returns either the found row or null; an unknown name gives null here instead of an
      // exception.
      return result;
    }

    /// <summary>
    /// Indexes Rows directly with the enum's integer value and does no parsing, so this is the
    /// cheaper path when the caller already holds a rowIds value. For the members ghost001 to
    /// ghost132 the index runs from 0 to 131, which is within the 132 rows the constructor adds in
    /// enum order.
    /// </summary>
    public IGoogle2uRow GetGenRow(rowIds in_RowID)
    {
      IGoogle2uRow result = null;
      try
      {
        // For example, (int)rowIds.ghost010 is 9, so this returns Rows[9], the row whose id is
        // ghost010.
        result = Rows[(int)in_RowID];
      }
      catch (System.Collections.Generic.KeyNotFoundException ex)
      {
        // Writes the id, formatted by its enum name, and the exception message to the Unity
        // console; the method then falls through and returns null.
        Debug.LogError(in_RowID + " not found: " + ex.Message);
      }
      return result;
    }


    /// <summary>
    /// Does the same lookup as the enum overload of GetGenRow but returns the concrete
    /// BackerGhostsRow, so callers can use that type's own members without a cast. Any name it
    /// returns has the same row behind it as GetGenRow, because both read the same shared list.
    /// </summary>
    public BackerGhostsRow GetRow(rowIds in_RowID)
    {
      BackerGhostsRow result = null;
      try
      {
        // Indexes directly by enum value; (rowIds)131 is the last row, ghost132, and (rowIds)0 is
        // ghost001.
        result = Rows[(int)in_RowID];
      }
      catch (System.Collections.Generic.KeyNotFoundException ex)
      {
        // Logs the enum name and the message to the Unity console, then leaves result null for the
        // return below.
        Debug.LogError(in_RowID + " not found: " + ex.Message);
      }
      return result;
    }

    /// <summary>
    /// String counterpart of GetRow(rowIds). It parses the same way as GetGenRow(string) and also
    /// returns null silently on a miss; the two differ only in the returned type.
    /// </summary>
    public BackerGhostsRow GetRow(string in_RowString)
    {
      BackerGhostsRow result = null;
      try
      {
        // Parsing happens before indexing. A name that isn't a member fails inside Parse, and an
        // out-of-range number fails in the indexer; both end up in the ArgumentException catch
        // below, which leaves result null.
        result = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
      }
      catch (System.ArgumentException)
      {
      }
      // Returns null for any id the catch absorbed, so callers should test the result before
      // reading the row's fields.
      return result;
    }

    /// <summary>
    /// Holder type for the lazily built single table. Its field initializer runs when this type is
    /// first used, and in the code shown that happens only from Instance.
    /// </summary>
    private class NestedBackerGhosts
    {
      /// <summary>
      /// Declaring an explicit static constructor, even an empty one, stops the type from being
      /// marked beforefieldinit. The runtime then runs the field initializer below only on first
      /// access to the type, not at some earlier point it chooses. Without it, the table could be
      /// built before the first Instance read.
      /// </summary>
      static NestedBackerGhosts()
      {
      }

      /// <summary>
      /// Created once per application domain by the type initializer and never replaced, because
      /// the field is static readonly; every Instance read returns this object.
      /// </summary>
      internal static readonly BackerGhosts instance = new BackerGhosts();
    }
  }
}
