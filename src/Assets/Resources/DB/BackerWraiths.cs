/*
 * Holds a fixed, in-memory table of 267 rows, each keyed by an id from wraith001 to wraith268,
 * with no wraith151, and hands out single rows by id. The private constructor fills Rows in id
 * order. The rowIds enum lists the same ids in the same order, so each enum member's number is its
 * row's index in Rows. One shared object is built through a nested holder class and reached
 * through Instance. Lookups take either a rowIds value, which is cast straight to an index, or a
 * string, which Enum.Parse turns into a rowIds value first; a string that cannot be resolved gives
 * null.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Google2u;
// ReSharper disable once CheckNamespace
namespace Google2u
{
/// <summary>
/// Sealed, with a private constructor, so the object created by the nested holder is the only
/// instance and every caller works on the same Rows list. GetGenRow returns Rows entries typed as
/// IGoogle2uRow, so BackerWraithsRow must convert implicitly to that interface for this class to
/// compile.
/// </summary>
public sealed class BackerWraiths : IGoogle2uDB
{
/// <summary>
/// Id strings in the same order as the constructor's Add calls and the rowIds members: 267 entries,
/// with wraith151 skipped. Entry i names the row at Rows[i]. For example, rowNames[149] is
/// "wraith150" and rowNames[150] is "wraith152". Keeping this array in step with the other two
/// sequences keeps one index meaning one row everywhere.
/// </summary>
public string[] rowNames = new string[]{"wraith001","wraith002","wraith003","wraith004","wraith005","wraith006","wraith007","wraith008","wraith009","wraith010","wraith011","wraith012","wraith013","wraith014","wraith015","wraith016","wraith017","wraith018","wraith019","wraith020","wraith021","wraith022","wraith023","wraith024","wraith025","wraith026","wraith027","wraith028","wraith029","wraith030","wraith031","wraith032","wraith033","wraith034","wraith035","wraith036","wraith037","wraith038","wraith039","wraith040","wraith041","wraith042","wraith043","wraith044","wraith045","wraith046","wraith047","wraith048","wraith049","wraith050","wraith051","wraith052","wraith053","wraith054","wraith055","wraith056","wraith057","wraith058","wraith059","wraith060","wraith061","wraith062","wraith063","wraith064","wraith065","wraith066","wraith067","wraith068","wraith069","wraith070","wraith071","wraith072","wraith073","wraith074","wraith075","wraith076","wraith077","wraith078","wraith079","wraith080","wraith081","wraith082","wraith083","wraith084","wraith085","wraith086","wraith087","wraith088","wraith089","wraith090","wraith091","wraith092","wraith093","wraith094","wraith095","wraith096","wraith097","wraith098","wraith099","wraith100","wraith101","wraith102","wraith103","wraith104","wraith105","wraith106","wraith107","wraith108","wraith109","wraith110","wraith111","wraith112","wraith113","wraith114","wraith115","wraith116","wraith117","wraith118","wraith119","wraith120","wraith121","wraith122","wraith123","wraith124","wraith125","wraith126","wraith127","wraith128","wraith129","wraith130","wraith131","wraith132","wraith133","wraith134","wraith135","wraith136","wraith137","wraith138","wraith139","wraith140","wraith141","wraith142","wraith143","wraith144","wraith145","wraith146","wraith147","wraith148","wraith149","wraith150","wraith152","wraith153","wraith154","wraith155","wraith156","wraith157","wraith158","wraith159","wraith160","wraith161","wraith162","wraith163","wraith164","wraith165","wraith166","wraith167","wraith168","wraith169","wraith170","wraith171","wraith172","wraith173","wraith174","wraith175","wraith176","wraith177","wraith178","wraith179","wraith180","wraith181","wraith182","wraith183","wraith184","wraith185","wraith186","wraith187","wraith188","wraith189","wraith190","wraith191","wraith192","wraith193","wraith194","wraith195","wraith196","wraith197","wraith198","wraith199","wraith200","wraith201","wraith202","wraith203","wraith204","wraith205","wraith206","wraith207","wraith208","wraith209","wraith210","wraith211","wraith212","wraith213","wraith214","wraith215","wraith216","wraith217","wraith218","wraith219","wraith220","wraith221","wraith222","wraith223","wraith224","wraith225","wraith226","wraith227","wraith228","wraith229","wraith230","wraith231","wraith232","wraith233","wraith234","wraith235","wraith236","wraith237","wraith238","wraith239","wraith240","wraith241","wraith242","wraith243","wraith244","wraith245","wraith246","wraith247","wraith248","wraith249","wraith250","wraith251","wraith252","wraith253","wraith254","wraith255","wraith256","wraith257","wraith258","wraith259","wraith260","wraith261","wraith262","wraith263","wraith264","wraith265","wraith266","wraith267","wraith268"};
/// <summary>
/// Filled once by the constructor in ascending id order. Every lookup indexes it by the numeric
/// value of a rowIds member, so adding, removing or reordering entries after construction would
/// make ids reach the wrong row or run past the end. The field is public and not read-only, so any
/// code holding Instance can change the list all lookups depend on.
/// </summary>
public List<BackerWraithsRow> Rows = new List<BackerWraithsRow>();

/// <summary>
/// Runs once, from the nested holder's static field initializer, and appends one row per id. The
/// append order is what ties ids to rows: the n-th Add produces index n-1, and that must equal the
/// rowIds value of the id passed as that row's first argument. Each row gets its id string followed
/// by ten text values. In this table all ten are the same string, built from the id's number.
/// </summary>
private BackerWraiths()
{
// First Add, so this row sits at index 0, matching rowIds.wraith001, whose value is 0. The id
// string is the row constructor's first argument. Lookups do not compare against this string; they
// use the enum value alone, so a row's id text and its position must agree.
Rows.Add(new BackerWraithsRow("wraith001",
"Backer 001","Backer 001","Backer 001","Backer 001","Backer 001","Backer 001","Backer 001","Backer 001","Backer 001","Backer 001")
);
// Second Add, at index 1. Up to wraith150, a row's index is its id number minus one, so wraith002
// is reached through (int)rowIds.wraith002 = 1.
Rows.Add(new BackerWraithsRow("wraith002",
"Backer 002","Backer 002","Backer 002","Backer 002","Backer 002","Backer 002","Backer 002","Backer 002","Backer 002","Backer 002")
);
Rows.Add(new BackerWraithsRow("wraith003",
"Backer 003","Backer 003","Backer 003","Backer 003","Backer 003","Backer 003","Backer 003","Backer 003","Backer 003","Backer 003")
);
Rows.Add(new BackerWraithsRow("wraith004",
"Backer 004","Backer 004","Backer 004","Backer 004","Backer 004","Backer 004","Backer 004","Backer 004","Backer 004","Backer 004")
);
Rows.Add(new BackerWraithsRow("wraith005",
"Backer 005","Backer 005","Backer 005","Backer 005","Backer 005","Backer 005","Backer 005","Backer 005","Backer 005","Backer 005")
);
Rows.Add(new BackerWraithsRow("wraith006",
"Backer 006","Backer 006","Backer 006","Backer 006","Backer 006","Backer 006","Backer 006","Backer 006","Backer 006","Backer 006")
);
Rows.Add(new BackerWraithsRow("wraith007",
"Backer 007","Backer 007","Backer 007","Backer 007","Backer 007","Backer 007","Backer 007","Backer 007","Backer 007","Backer 007")
);
Rows.Add(new BackerWraithsRow("wraith008",
"Backer 008","Backer 008","Backer 008","Backer 008","Backer 008","Backer 008","Backer 008","Backer 008","Backer 008","Backer 008")
);
Rows.Add(new BackerWraithsRow("wraith009",
"Backer 009","Backer 009","Backer 009","Backer 009","Backer 009","Backer 009","Backer 009","Backer 009","Backer 009","Backer 009")
);
// Tenth Add, at index 9, which is 10 - 1 under the same rule. The ten text values after the id all
// read "Backer 010" here, as they do in every row with that row's own number.
Rows.Add(new BackerWraithsRow("wraith010",
"Backer 010","Backer 010","Backer 010","Backer 010","Backer 010","Backer 010","Backer 010","Backer 010","Backer 010","Backer 010")
);
Rows.Add(new BackerWraithsRow("wraith011",
"Backer 011","Backer 011","Backer 011","Backer 011","Backer 011","Backer 011","Backer 011","Backer 011","Backer 011","Backer 011")
);
Rows.Add(new BackerWraithsRow("wraith012",
"Backer 012","Backer 012","Backer 012","Backer 012","Backer 012","Backer 012","Backer 012","Backer 012","Backer 012","Backer 012")
);
Rows.Add(new BackerWraithsRow("wraith013",
"Backer 013","Backer 013","Backer 013","Backer 013","Backer 013","Backer 013","Backer 013","Backer 013","Backer 013","Backer 013")
);
Rows.Add(new BackerWraithsRow("wraith014",
"Backer 014","Backer 014","Backer 014","Backer 014","Backer 014","Backer 014","Backer 014","Backer 014","Backer 014","Backer 014")
);
Rows.Add(new BackerWraithsRow("wraith015",
"Backer 015","Backer 015","Backer 015","Backer 015","Backer 015","Backer 015","Backer 015","Backer 015","Backer 015","Backer 015")
);
Rows.Add(new BackerWraithsRow("wraith016",
"Backer 016","Backer 016","Backer 016","Backer 016","Backer 016","Backer 016","Backer 016","Backer 016","Backer 016","Backer 016")
);
Rows.Add(new BackerWraithsRow("wraith017",
"Backer 017","Backer 017","Backer 017","Backer 017","Backer 017","Backer 017","Backer 017","Backer 017","Backer 017","Backer 017")
);
Rows.Add(new BackerWraithsRow("wraith018",
"Backer 018","Backer 018","Backer 018","Backer 018","Backer 018","Backer 018","Backer 018","Backer 018","Backer 018","Backer 018")
);
Rows.Add(new BackerWraithsRow("wraith019",
"Backer 019","Backer 019","Backer 019","Backer 019","Backer 019","Backer 019","Backer 019","Backer 019","Backer 019","Backer 019")
);
Rows.Add(new BackerWraithsRow("wraith020",
"Backer 020","Backer 020","Backer 020","Backer 020","Backer 020","Backer 020","Backer 020","Backer 020","Backer 020","Backer 020")
);
Rows.Add(new BackerWraithsRow("wraith021",
"Backer 021","Backer 021","Backer 021","Backer 021","Backer 021","Backer 021","Backer 021","Backer 021","Backer 021","Backer 021")
);
Rows.Add(new BackerWraithsRow("wraith022",
"Backer 022","Backer 022","Backer 022","Backer 022","Backer 022","Backer 022","Backer 022","Backer 022","Backer 022","Backer 022")
);
Rows.Add(new BackerWraithsRow("wraith023",
"Backer 023","Backer 023","Backer 023","Backer 023","Backer 023","Backer 023","Backer 023","Backer 023","Backer 023","Backer 023")
);
Rows.Add(new BackerWraithsRow("wraith024",
"Backer 024","Backer 024","Backer 024","Backer 024","Backer 024","Backer 024","Backer 024","Backer 024","Backer 024","Backer 024")
);
Rows.Add(new BackerWraithsRow("wraith025",
"Backer 025","Backer 025","Backer 025","Backer 025","Backer 025","Backer 025","Backer 025","Backer 025","Backer 025","Backer 025")
);
Rows.Add(new BackerWraithsRow("wraith026",
"Backer 026","Backer 026","Backer 026","Backer 026","Backer 026","Backer 026","Backer 026","Backer 026","Backer 026","Backer 026")
);
Rows.Add(new BackerWraithsRow("wraith027",
"Backer 027","Backer 027","Backer 027","Backer 027","Backer 027","Backer 027","Backer 027","Backer 027","Backer 027","Backer 027")
);
Rows.Add(new BackerWraithsRow("wraith028",
"Backer 028","Backer 028","Backer 028","Backer 028","Backer 028","Backer 028","Backer 028","Backer 028","Backer 028","Backer 028")
);
Rows.Add(new BackerWraithsRow("wraith029",
"Backer 029","Backer 029","Backer 029","Backer 029","Backer 029","Backer 029","Backer 029","Backer 029","Backer 029","Backer 029")
);
Rows.Add(new BackerWraithsRow("wraith030",
"Backer 030","Backer 030","Backer 030","Backer 030","Backer 030","Backer 030","Backer 030","Backer 030","Backer 030","Backer 030")
);
Rows.Add(new BackerWraithsRow("wraith031",
"Backer 031","Backer 031","Backer 031","Backer 031","Backer 031","Backer 031","Backer 031","Backer 031","Backer 031","Backer 031")
);
Rows.Add(new BackerWraithsRow("wraith032",
"Backer 032","Backer 032","Backer 032","Backer 032","Backer 032","Backer 032","Backer 032","Backer 032","Backer 032","Backer 032")
);
Rows.Add(new BackerWraithsRow("wraith033",
"Backer 033","Backer 033","Backer 033","Backer 033","Backer 033","Backer 033","Backer 033","Backer 033","Backer 033","Backer 033")
);
Rows.Add(new BackerWraithsRow("wraith034",
"Backer 034","Backer 034","Backer 034","Backer 034","Backer 034","Backer 034","Backer 034","Backer 034","Backer 034","Backer 034")
);
Rows.Add(new BackerWraithsRow("wraith035",
"Backer 035","Backer 035","Backer 035","Backer 035","Backer 035","Backer 035","Backer 035","Backer 035","Backer 035","Backer 035")
);
Rows.Add(new BackerWraithsRow("wraith036",
"Backer 036","Backer 036","Backer 036","Backer 036","Backer 036","Backer 036","Backer 036","Backer 036","Backer 036","Backer 036")
);
Rows.Add(new BackerWraithsRow("wraith037",
"Backer 037","Backer 037","Backer 037","Backer 037","Backer 037","Backer 037","Backer 037","Backer 037","Backer 037","Backer 037")
);
Rows.Add(new BackerWraithsRow("wraith038",
"Backer 038","Backer 038","Backer 038","Backer 038","Backer 038","Backer 038","Backer 038","Backer 038","Backer 038","Backer 038")
);
Rows.Add(new BackerWraithsRow("wraith039",
"Backer 039","Backer 039","Backer 039","Backer 039","Backer 039","Backer 039","Backer 039","Backer 039","Backer 039","Backer 039")
);
Rows.Add(new BackerWraithsRow("wraith040",
"Backer 040","Backer 040","Backer 040","Backer 040","Backer 040","Backer 040","Backer 040","Backer 040","Backer 040","Backer 040")
);
Rows.Add(new BackerWraithsRow("wraith041",
"Backer 041","Backer 041","Backer 041","Backer 041","Backer 041","Backer 041","Backer 041","Backer 041","Backer 041","Backer 041")
);
Rows.Add(new BackerWraithsRow("wraith042",
"Backer 042","Backer 042","Backer 042","Backer 042","Backer 042","Backer 042","Backer 042","Backer 042","Backer 042","Backer 042")
);
Rows.Add(new BackerWraithsRow("wraith043",
"Backer 043","Backer 043","Backer 043","Backer 043","Backer 043","Backer 043","Backer 043","Backer 043","Backer 043","Backer 043")
);
Rows.Add(new BackerWraithsRow("wraith044",
"Backer 044","Backer 044","Backer 044","Backer 044","Backer 044","Backer 044","Backer 044","Backer 044","Backer 044","Backer 044")
);
Rows.Add(new BackerWraithsRow("wraith045",
"Backer 045","Backer 045","Backer 045","Backer 045","Backer 045","Backer 045","Backer 045","Backer 045","Backer 045","Backer 045")
);
Rows.Add(new BackerWraithsRow("wraith046",
"Backer 046","Backer 046","Backer 046","Backer 046","Backer 046","Backer 046","Backer 046","Backer 046","Backer 046","Backer 046")
);
Rows.Add(new BackerWraithsRow("wraith047",
"Backer 047","Backer 047","Backer 047","Backer 047","Backer 047","Backer 047","Backer 047","Backer 047","Backer 047","Backer 047")
);
Rows.Add(new BackerWraithsRow("wraith048",
"Backer 048","Backer 048","Backer 048","Backer 048","Backer 048","Backer 048","Backer 048","Backer 048","Backer 048","Backer 048")
);
Rows.Add(new BackerWraithsRow("wraith049",
"Backer 049","Backer 049","Backer 049","Backer 049","Backer 049","Backer 049","Backer 049","Backer 049","Backer 049","Backer 049")
);
// wraith050 is the fiftieth Add and sits at index 49. GetRow(rowIds.wraith050) and
// GetRow("wraith050") both resolve to this entry.
Rows.Add(new BackerWraithsRow("wraith050",
"Backer 050","Backer 050","Backer 050","Backer 050","Backer 050","Backer 050","Backer 050","Backer 050","Backer 050","Backer 050")
);
Rows.Add(new BackerWraithsRow("wraith051",
"Backer 051","Backer 051","Backer 051","Backer 051","Backer 051","Backer 051","Backer 051","Backer 051","Backer 051","Backer 051")
);
Rows.Add(new BackerWraithsRow("wraith052",
"Backer 052","Backer 052","Backer 052","Backer 052","Backer 052","Backer 052","Backer 052","Backer 052","Backer 052","Backer 052")
);
Rows.Add(new BackerWraithsRow("wraith053",
"Backer 053","Backer 053","Backer 053","Backer 053","Backer 053","Backer 053","Backer 053","Backer 053","Backer 053","Backer 053")
);
Rows.Add(new BackerWraithsRow("wraith054",
"Backer 054","Backer 054","Backer 054","Backer 054","Backer 054","Backer 054","Backer 054","Backer 054","Backer 054","Backer 054")
);
Rows.Add(new BackerWraithsRow("wraith055",
"Backer 055","Backer 055","Backer 055","Backer 055","Backer 055","Backer 055","Backer 055","Backer 055","Backer 055","Backer 055")
);
Rows.Add(new BackerWraithsRow("wraith056",
"Backer 056","Backer 056","Backer 056","Backer 056","Backer 056","Backer 056","Backer 056","Backer 056","Backer 056","Backer 056")
);
Rows.Add(new BackerWraithsRow("wraith057",
"Backer 057","Backer 057","Backer 057","Backer 057","Backer 057","Backer 057","Backer 057","Backer 057","Backer 057","Backer 057")
);
Rows.Add(new BackerWraithsRow("wraith058",
"Backer 058","Backer 058","Backer 058","Backer 058","Backer 058","Backer 058","Backer 058","Backer 058","Backer 058","Backer 058")
);
Rows.Add(new BackerWraithsRow("wraith059",
"Backer 059","Backer 059","Backer 059","Backer 059","Backer 059","Backer 059","Backer 059","Backer 059","Backer 059","Backer 059")
);
Rows.Add(new BackerWraithsRow("wraith060",
"Backer 060","Backer 060","Backer 060","Backer 060","Backer 060","Backer 060","Backer 060","Backer 060","Backer 060","Backer 060")
);
Rows.Add(new BackerWraithsRow("wraith061",
"Backer 061","Backer 061","Backer 061","Backer 061","Backer 061","Backer 061","Backer 061","Backer 061","Backer 061","Backer 061")
);
Rows.Add(new BackerWraithsRow("wraith062",
"Backer 062","Backer 062","Backer 062","Backer 062","Backer 062","Backer 062","Backer 062","Backer 062","Backer 062","Backer 062")
);
Rows.Add(new BackerWraithsRow("wraith063",
"Backer 063","Backer 063","Backer 063","Backer 063","Backer 063","Backer 063","Backer 063","Backer 063","Backer 063","Backer 063")
);
Rows.Add(new BackerWraithsRow("wraith064",
"Backer 064","Backer 064","Backer 064","Backer 064","Backer 064","Backer 064","Backer 064","Backer 064","Backer 064","Backer 064")
);
Rows.Add(new BackerWraithsRow("wraith065",
"Backer 065","Backer 065","Backer 065","Backer 065","Backer 065","Backer 065","Backer 065","Backer 065","Backer 065","Backer 065")
);
Rows.Add(new BackerWraithsRow("wraith066",
"Backer 066","Backer 066","Backer 066","Backer 066","Backer 066","Backer 066","Backer 066","Backer 066","Backer 066","Backer 066")
);
Rows.Add(new BackerWraithsRow("wraith067",
"Backer 067","Backer 067","Backer 067","Backer 067","Backer 067","Backer 067","Backer 067","Backer 067","Backer 067","Backer 067")
);
Rows.Add(new BackerWraithsRow("wraith068",
"Backer 068","Backer 068","Backer 068","Backer 068","Backer 068","Backer 068","Backer 068","Backer 068","Backer 068","Backer 068")
);
Rows.Add(new BackerWraithsRow("wraith069",
"Backer 069","Backer 069","Backer 069","Backer 069","Backer 069","Backer 069","Backer 069","Backer 069","Backer 069","Backer 069")
);
Rows.Add(new BackerWraithsRow("wraith070",
"Backer 070","Backer 070","Backer 070","Backer 070","Backer 070","Backer 070","Backer 070","Backer 070","Backer 070","Backer 070")
);
Rows.Add(new BackerWraithsRow("wraith071",
"Backer 071","Backer 071","Backer 071","Backer 071","Backer 071","Backer 071","Backer 071","Backer 071","Backer 071","Backer 071")
);
Rows.Add(new BackerWraithsRow("wraith072",
"Backer 072","Backer 072","Backer 072","Backer 072","Backer 072","Backer 072","Backer 072","Backer 072","Backer 072","Backer 072")
);
Rows.Add(new BackerWraithsRow("wraith073",
"Backer 073","Backer 073","Backer 073","Backer 073","Backer 073","Backer 073","Backer 073","Backer 073","Backer 073","Backer 073")
);
Rows.Add(new BackerWraithsRow("wraith074",
"Backer 074","Backer 074","Backer 074","Backer 074","Backer 074","Backer 074","Backer 074","Backer 074","Backer 074","Backer 074")
);
Rows.Add(new BackerWraithsRow("wraith075",
"Backer 075","Backer 075","Backer 075","Backer 075","Backer 075","Backer 075","Backer 075","Backer 075","Backer 075","Backer 075")
);
Rows.Add(new BackerWraithsRow("wraith076",
"Backer 076","Backer 076","Backer 076","Backer 076","Backer 076","Backer 076","Backer 076","Backer 076","Backer 076","Backer 076")
);
Rows.Add(new BackerWraithsRow("wraith077",
"Backer 077","Backer 077","Backer 077","Backer 077","Backer 077","Backer 077","Backer 077","Backer 077","Backer 077","Backer 077")
);
Rows.Add(new BackerWraithsRow("wraith078",
"Backer 078","Backer 078","Backer 078","Backer 078","Backer 078","Backer 078","Backer 078","Backer 078","Backer 078","Backer 078")
);
Rows.Add(new BackerWraithsRow("wraith079",
"Backer 079","Backer 079","Backer 079","Backer 079","Backer 079","Backer 079","Backer 079","Backer 079","Backer 079","Backer 079")
);
Rows.Add(new BackerWraithsRow("wraith080",
"Backer 080","Backer 080","Backer 080","Backer 080","Backer 080","Backer 080","Backer 080","Backer 080","Backer 080","Backer 080")
);
Rows.Add(new BackerWraithsRow("wraith081",
"Backer 081","Backer 081","Backer 081","Backer 081","Backer 081","Backer 081","Backer 081","Backer 081","Backer 081","Backer 081")
);
Rows.Add(new BackerWraithsRow("wraith082",
"Backer 082","Backer 082","Backer 082","Backer 082","Backer 082","Backer 082","Backer 082","Backer 082","Backer 082","Backer 082")
);
Rows.Add(new BackerWraithsRow("wraith083",
"Backer 083","Backer 083","Backer 083","Backer 083","Backer 083","Backer 083","Backer 083","Backer 083","Backer 083","Backer 083")
);
Rows.Add(new BackerWraithsRow("wraith084",
"Backer 084","Backer 084","Backer 084","Backer 084","Backer 084","Backer 084","Backer 084","Backer 084","Backer 084","Backer 084")
);
Rows.Add(new BackerWraithsRow("wraith085",
"Backer 085","Backer 085","Backer 085","Backer 085","Backer 085","Backer 085","Backer 085","Backer 085","Backer 085","Backer 085")
);
Rows.Add(new BackerWraithsRow("wraith086",
"Backer 086","Backer 086","Backer 086","Backer 086","Backer 086","Backer 086","Backer 086","Backer 086","Backer 086","Backer 086")
);
Rows.Add(new BackerWraithsRow("wraith087",
"Backer 087","Backer 087","Backer 087","Backer 087","Backer 087","Backer 087","Backer 087","Backer 087","Backer 087","Backer 087")
);
Rows.Add(new BackerWraithsRow("wraith088",
"Backer 088","Backer 088","Backer 088","Backer 088","Backer 088","Backer 088","Backer 088","Backer 088","Backer 088","Backer 088")
);
Rows.Add(new BackerWraithsRow("wraith089",
"Backer 089","Backer 089","Backer 089","Backer 089","Backer 089","Backer 089","Backer 089","Backer 089","Backer 089","Backer 089")
);
Rows.Add(new BackerWraithsRow("wraith090",
"Backer 090","Backer 090","Backer 090","Backer 090","Backer 090","Backer 090","Backer 090","Backer 090","Backer 090","Backer 090")
);
Rows.Add(new BackerWraithsRow("wraith091",
"Backer 091","Backer 091","Backer 091","Backer 091","Backer 091","Backer 091","Backer 091","Backer 091","Backer 091","Backer 091")
);
Rows.Add(new BackerWraithsRow("wraith092",
"Backer 092","Backer 092","Backer 092","Backer 092","Backer 092","Backer 092","Backer 092","Backer 092","Backer 092","Backer 092")
);
Rows.Add(new BackerWraithsRow("wraith093",
"Backer 093","Backer 093","Backer 093","Backer 093","Backer 093","Backer 093","Backer 093","Backer 093","Backer 093","Backer 093")
);
Rows.Add(new BackerWraithsRow("wraith094",
"Backer 094","Backer 094","Backer 094","Backer 094","Backer 094","Backer 094","Backer 094","Backer 094","Backer 094","Backer 094")
);
Rows.Add(new BackerWraithsRow("wraith095",
"Backer 095","Backer 095","Backer 095","Backer 095","Backer 095","Backer 095","Backer 095","Backer 095","Backer 095","Backer 095")
);
Rows.Add(new BackerWraithsRow("wraith096",
"Backer 096","Backer 096","Backer 096","Backer 096","Backer 096","Backer 096","Backer 096","Backer 096","Backer 096","Backer 096")
);
Rows.Add(new BackerWraithsRow("wraith097",
"Backer 097","Backer 097","Backer 097","Backer 097","Backer 097","Backer 097","Backer 097","Backer 097","Backer 097","Backer 097")
);
Rows.Add(new BackerWraithsRow("wraith098",
"Backer 098","Backer 098","Backer 098","Backer 098","Backer 098","Backer 098","Backer 098","Backer 098","Backer 098","Backer 098")
);
Rows.Add(new BackerWraithsRow("wraith099",
"Backer 099","Backer 099","Backer 099","Backer 099","Backer 099","Backer 099","Backer 099","Backer 099","Backer 099","Backer 099")
);
// wraith100 is the hundredth Add, at index 99. The zero-padded three-digit number appears both in
// the id and in each of the ten text values.
Rows.Add(new BackerWraithsRow("wraith100",
"Backer 100","Backer 100","Backer 100","Backer 100","Backer 100","Backer 100","Backer 100","Backer 100","Backer 100","Backer 100")
);
Rows.Add(new BackerWraithsRow("wraith101",
"Backer 101","Backer 101","Backer 101","Backer 101","Backer 101","Backer 101","Backer 101","Backer 101","Backer 101","Backer 101")
);
Rows.Add(new BackerWraithsRow("wraith102",
"Backer 102","Backer 102","Backer 102","Backer 102","Backer 102","Backer 102","Backer 102","Backer 102","Backer 102","Backer 102")
);
Rows.Add(new BackerWraithsRow("wraith103",
"Backer 103","Backer 103","Backer 103","Backer 103","Backer 103","Backer 103","Backer 103","Backer 103","Backer 103","Backer 103")
);
Rows.Add(new BackerWraithsRow("wraith104",
"Backer 104","Backer 104","Backer 104","Backer 104","Backer 104","Backer 104","Backer 104","Backer 104","Backer 104","Backer 104")
);
Rows.Add(new BackerWraithsRow("wraith105",
"Backer 105","Backer 105","Backer 105","Backer 105","Backer 105","Backer 105","Backer 105","Backer 105","Backer 105","Backer 105")
);
Rows.Add(new BackerWraithsRow("wraith106",
"Backer 106","Backer 106","Backer 106","Backer 106","Backer 106","Backer 106","Backer 106","Backer 106","Backer 106","Backer 106")
);
Rows.Add(new BackerWraithsRow("wraith107",
"Backer 107","Backer 107","Backer 107","Backer 107","Backer 107","Backer 107","Backer 107","Backer 107","Backer 107","Backer 107")
);
Rows.Add(new BackerWraithsRow("wraith108",
"Backer 108","Backer 108","Backer 108","Backer 108","Backer 108","Backer 108","Backer 108","Backer 108","Backer 108","Backer 108")
);
Rows.Add(new BackerWraithsRow("wraith109",
"Backer 109","Backer 109","Backer 109","Backer 109","Backer 109","Backer 109","Backer 109","Backer 109","Backer 109","Backer 109")
);
Rows.Add(new BackerWraithsRow("wraith110",
"Backer 110","Backer 110","Backer 110","Backer 110","Backer 110","Backer 110","Backer 110","Backer 110","Backer 110","Backer 110")
);
Rows.Add(new BackerWraithsRow("wraith111",
"Backer 111","Backer 111","Backer 111","Backer 111","Backer 111","Backer 111","Backer 111","Backer 111","Backer 111","Backer 111")
);
Rows.Add(new BackerWraithsRow("wraith112",
"Backer 112","Backer 112","Backer 112","Backer 112","Backer 112","Backer 112","Backer 112","Backer 112","Backer 112","Backer 112")
);
Rows.Add(new BackerWraithsRow("wraith113",
"Backer 113","Backer 113","Backer 113","Backer 113","Backer 113","Backer 113","Backer 113","Backer 113","Backer 113","Backer 113")
);
Rows.Add(new BackerWraithsRow("wraith114",
"Backer 114","Backer 114","Backer 114","Backer 114","Backer 114","Backer 114","Backer 114","Backer 114","Backer 114","Backer 114")
);
Rows.Add(new BackerWraithsRow("wraith115",
"Backer 115","Backer 115","Backer 115","Backer 115","Backer 115","Backer 115","Backer 115","Backer 115","Backer 115","Backer 115")
);
Rows.Add(new BackerWraithsRow("wraith116",
"Backer 116","Backer 116","Backer 116","Backer 116","Backer 116","Backer 116","Backer 116","Backer 116","Backer 116","Backer 116")
);
Rows.Add(new BackerWraithsRow("wraith117",
"Backer 117","Backer 117","Backer 117","Backer 117","Backer 117","Backer 117","Backer 117","Backer 117","Backer 117","Backer 117")
);
Rows.Add(new BackerWraithsRow("wraith118",
"Backer 118","Backer 118","Backer 118","Backer 118","Backer 118","Backer 118","Backer 118","Backer 118","Backer 118","Backer 118")
);
Rows.Add(new BackerWraithsRow("wraith119",
"Backer 119","Backer 119","Backer 119","Backer 119","Backer 119","Backer 119","Backer 119","Backer 119","Backer 119","Backer 119")
);
Rows.Add(new BackerWraithsRow("wraith120",
"Backer 120","Backer 120","Backer 120","Backer 120","Backer 120","Backer 120","Backer 120","Backer 120","Backer 120","Backer 120")
);
Rows.Add(new BackerWraithsRow("wraith121",
"Backer 121","Backer 121","Backer 121","Backer 121","Backer 121","Backer 121","Backer 121","Backer 121","Backer 121","Backer 121")
);
Rows.Add(new BackerWraithsRow("wraith122",
"Backer 122","Backer 122","Backer 122","Backer 122","Backer 122","Backer 122","Backer 122","Backer 122","Backer 122","Backer 122")
);
Rows.Add(new BackerWraithsRow("wraith123",
"Backer 123","Backer 123","Backer 123","Backer 123","Backer 123","Backer 123","Backer 123","Backer 123","Backer 123","Backer 123")
);
Rows.Add(new BackerWraithsRow("wraith124",
"Backer 124","Backer 124","Backer 124","Backer 124","Backer 124","Backer 124","Backer 124","Backer 124","Backer 124","Backer 124")
);
Rows.Add(new BackerWraithsRow("wraith125",
"Backer 125","Backer 125","Backer 125","Backer 125","Backer 125","Backer 125","Backer 125","Backer 125","Backer 125","Backer 125")
);
Rows.Add(new BackerWraithsRow("wraith126",
"Backer 126","Backer 126","Backer 126","Backer 126","Backer 126","Backer 126","Backer 126","Backer 126","Backer 126","Backer 126")
);
Rows.Add(new BackerWraithsRow("wraith127",
"Backer 127","Backer 127","Backer 127","Backer 127","Backer 127","Backer 127","Backer 127","Backer 127","Backer 127","Backer 127")
);
Rows.Add(new BackerWraithsRow("wraith128",
"Backer 128","Backer 128","Backer 128","Backer 128","Backer 128","Backer 128","Backer 128","Backer 128","Backer 128","Backer 128")
);
Rows.Add(new BackerWraithsRow("wraith129",
"Backer 129","Backer 129","Backer 129","Backer 129","Backer 129","Backer 129","Backer 129","Backer 129","Backer 129","Backer 129")
);
Rows.Add(new BackerWraithsRow("wraith130",
"Backer 130","Backer 130","Backer 130","Backer 130","Backer 130","Backer 130","Backer 130","Backer 130","Backer 130","Backer 130")
);
Rows.Add(new BackerWraithsRow("wraith131",
"Backer 131","Backer 131","Backer 131","Backer 131","Backer 131","Backer 131","Backer 131","Backer 131","Backer 131","Backer 131")
);
Rows.Add(new BackerWraithsRow("wraith132",
"Backer 132","Backer 132","Backer 132","Backer 132","Backer 132","Backer 132","Backer 132","Backer 132","Backer 132","Backer 132")
);
Rows.Add(new BackerWraithsRow("wraith133",
"Backer 133","Backer 133","Backer 133","Backer 133","Backer 133","Backer 133","Backer 133","Backer 133","Backer 133","Backer 133")
);
Rows.Add(new BackerWraithsRow("wraith134",
"Backer 134","Backer 134","Backer 134","Backer 134","Backer 134","Backer 134","Backer 134","Backer 134","Backer 134","Backer 134")
);
Rows.Add(new BackerWraithsRow("wraith135",
"Backer 135","Backer 135","Backer 135","Backer 135","Backer 135","Backer 135","Backer 135","Backer 135","Backer 135","Backer 135")
);
Rows.Add(new BackerWraithsRow("wraith136",
"Backer 136","Backer 136","Backer 136","Backer 136","Backer 136","Backer 136","Backer 136","Backer 136","Backer 136","Backer 136")
);
Rows.Add(new BackerWraithsRow("wraith137",
"Backer 137","Backer 137","Backer 137","Backer 137","Backer 137","Backer 137","Backer 137","Backer 137","Backer 137","Backer 137")
);
Rows.Add(new BackerWraithsRow("wraith138",
"Backer 138","Backer 138","Backer 138","Backer 138","Backer 138","Backer 138","Backer 138","Backer 138","Backer 138","Backer 138")
);
Rows.Add(new BackerWraithsRow("wraith139",
"Backer 139","Backer 139","Backer 139","Backer 139","Backer 139","Backer 139","Backer 139","Backer 139","Backer 139","Backer 139")
);
Rows.Add(new BackerWraithsRow("wraith140",
"Backer 140","Backer 140","Backer 140","Backer 140","Backer 140","Backer 140","Backer 140","Backer 140","Backer 140","Backer 140")
);
Rows.Add(new BackerWraithsRow("wraith141",
"Backer 141","Backer 141","Backer 141","Backer 141","Backer 141","Backer 141","Backer 141","Backer 141","Backer 141","Backer 141")
);
Rows.Add(new BackerWraithsRow("wraith142",
"Backer 142","Backer 142","Backer 142","Backer 142","Backer 142","Backer 142","Backer 142","Backer 142","Backer 142","Backer 142")
);
Rows.Add(new BackerWraithsRow("wraith143",
"Backer 143","Backer 143","Backer 143","Backer 143","Backer 143","Backer 143","Backer 143","Backer 143","Backer 143","Backer 143")
);
Rows.Add(new BackerWraithsRow("wraith144",
"Backer 144","Backer 144","Backer 144","Backer 144","Backer 144","Backer 144","Backer 144","Backer 144","Backer 144","Backer 144")
);
Rows.Add(new BackerWraithsRow("wraith145",
"Backer 145","Backer 145","Backer 145","Backer 145","Backer 145","Backer 145","Backer 145","Backer 145","Backer 145","Backer 145")
);
Rows.Add(new BackerWraithsRow("wraith146",
"Backer 146","Backer 146","Backer 146","Backer 146","Backer 146","Backer 146","Backer 146","Backer 146","Backer 146","Backer 146")
);
Rows.Add(new BackerWraithsRow("wraith147",
"Backer 147","Backer 147","Backer 147","Backer 147","Backer 147","Backer 147","Backer 147","Backer 147","Backer 147","Backer 147")
);
Rows.Add(new BackerWraithsRow("wraith148",
"Backer 148","Backer 148","Backer 148","Backer 148","Backer 148","Backer 148","Backer 148","Backer 148","Backer 148","Backer 148")
);
Rows.Add(new BackerWraithsRow("wraith149",
"Backer 149","Backer 149","Backer 149","Backer 149","Backer 149","Backer 149","Backer 149","Backer 149","Backer 149","Backer 149")
);
// Last row before the numbering gap: wraith150, at index 149. The next Add is wraith152, so from
// the next row on, a row's index is its id number minus two.
Rows.Add(new BackerWraithsRow("wraith150",
"Backer 150","Backer 150","Backer 150","Backer 150","Backer 150","Backer 150","Backer 150","Backer 150","Backer 150","Backer 150")
);
// wraith152 is the 151st Add and sits at index 150. rowIds.wraith152 also has the value 150,
// because the enum has no wraith151 member either. A string lookup of "wraith151" matches no
// member, so it returns null instead of a row.
Rows.Add(new BackerWraithsRow("wraith152",
"Backer 152","Backer 152","Backer 152","Backer 152","Backer 152","Backer 152","Backer 152","Backer 152","Backer 152","Backer 152")
);
Rows.Add(new BackerWraithsRow("wraith153",
"Backer 153","Backer 153","Backer 153","Backer 153","Backer 153","Backer 153","Backer 153","Backer 153","Backer 153","Backer 153")
);
Rows.Add(new BackerWraithsRow("wraith154",
"Backer 154","Backer 154","Backer 154","Backer 154","Backer 154","Backer 154","Backer 154","Backer 154","Backer 154","Backer 154")
);
Rows.Add(new BackerWraithsRow("wraith155",
"Backer 155","Backer 155","Backer 155","Backer 155","Backer 155","Backer 155","Backer 155","Backer 155","Backer 155","Backer 155")
);
Rows.Add(new BackerWraithsRow("wraith156",
"Backer 156","Backer 156","Backer 156","Backer 156","Backer 156","Backer 156","Backer 156","Backer 156","Backer 156","Backer 156")
);
Rows.Add(new BackerWraithsRow("wraith157",
"Backer 157","Backer 157","Backer 157","Backer 157","Backer 157","Backer 157","Backer 157","Backer 157","Backer 157","Backer 157")
);
Rows.Add(new BackerWraithsRow("wraith158",
"Backer 158","Backer 158","Backer 158","Backer 158","Backer 158","Backer 158","Backer 158","Backer 158","Backer 158","Backer 158")
);
Rows.Add(new BackerWraithsRow("wraith159",
"Backer 159","Backer 159","Backer 159","Backer 159","Backer 159","Backer 159","Backer 159","Backer 159","Backer 159","Backer 159")
);
Rows.Add(new BackerWraithsRow("wraith160",
"Backer 160","Backer 160","Backer 160","Backer 160","Backer 160","Backer 160","Backer 160","Backer 160","Backer 160","Backer 160")
);
Rows.Add(new BackerWraithsRow("wraith161",
"Backer 161","Backer 161","Backer 161","Backer 161","Backer 161","Backer 161","Backer 161","Backer 161","Backer 161","Backer 161")
);
Rows.Add(new BackerWraithsRow("wraith162",
"Backer 162","Backer 162","Backer 162","Backer 162","Backer 162","Backer 162","Backer 162","Backer 162","Backer 162","Backer 162")
);
Rows.Add(new BackerWraithsRow("wraith163",
"Backer 163","Backer 163","Backer 163","Backer 163","Backer 163","Backer 163","Backer 163","Backer 163","Backer 163","Backer 163")
);
Rows.Add(new BackerWraithsRow("wraith164",
"Backer 164","Backer 164","Backer 164","Backer 164","Backer 164","Backer 164","Backer 164","Backer 164","Backer 164","Backer 164")
);
Rows.Add(new BackerWraithsRow("wraith165",
"Backer 165","Backer 165","Backer 165","Backer 165","Backer 165","Backer 165","Backer 165","Backer 165","Backer 165","Backer 165")
);
Rows.Add(new BackerWraithsRow("wraith166",
"Backer 166","Backer 166","Backer 166","Backer 166","Backer 166","Backer 166","Backer 166","Backer 166","Backer 166","Backer 166")
);
Rows.Add(new BackerWraithsRow("wraith167",
"Backer 167","Backer 167","Backer 167","Backer 167","Backer 167","Backer 167","Backer 167","Backer 167","Backer 167","Backer 167")
);
Rows.Add(new BackerWraithsRow("wraith168",
"Backer 168","Backer 168","Backer 168","Backer 168","Backer 168","Backer 168","Backer 168","Backer 168","Backer 168","Backer 168")
);
Rows.Add(new BackerWraithsRow("wraith169",
"Backer 169","Backer 169","Backer 169","Backer 169","Backer 169","Backer 169","Backer 169","Backer 169","Backer 169","Backer 169")
);
Rows.Add(new BackerWraithsRow("wraith170",
"Backer 170","Backer 170","Backer 170","Backer 170","Backer 170","Backer 170","Backer 170","Backer 170","Backer 170","Backer 170")
);
Rows.Add(new BackerWraithsRow("wraith171",
"Backer 171","Backer 171","Backer 171","Backer 171","Backer 171","Backer 171","Backer 171","Backer 171","Backer 171","Backer 171")
);
Rows.Add(new BackerWraithsRow("wraith172",
"Backer 172","Backer 172","Backer 172","Backer 172","Backer 172","Backer 172","Backer 172","Backer 172","Backer 172","Backer 172")
);
Rows.Add(new BackerWraithsRow("wraith173",
"Backer 173","Backer 173","Backer 173","Backer 173","Backer 173","Backer 173","Backer 173","Backer 173","Backer 173","Backer 173")
);
Rows.Add(new BackerWraithsRow("wraith174",
"Backer 174","Backer 174","Backer 174","Backer 174","Backer 174","Backer 174","Backer 174","Backer 174","Backer 174","Backer 174")
);
Rows.Add(new BackerWraithsRow("wraith175",
"Backer 175","Backer 175","Backer 175","Backer 175","Backer 175","Backer 175","Backer 175","Backer 175","Backer 175","Backer 175")
);
Rows.Add(new BackerWraithsRow("wraith176",
"Backer 176","Backer 176","Backer 176","Backer 176","Backer 176","Backer 176","Backer 176","Backer 176","Backer 176","Backer 176")
);
Rows.Add(new BackerWraithsRow("wraith177",
"Backer 177","Backer 177","Backer 177","Backer 177","Backer 177","Backer 177","Backer 177","Backer 177","Backer 177","Backer 177")
);
Rows.Add(new BackerWraithsRow("wraith178",
"Backer 178","Backer 178","Backer 178","Backer 178","Backer 178","Backer 178","Backer 178","Backer 178","Backer 178","Backer 178")
);
Rows.Add(new BackerWraithsRow("wraith179",
"Backer 179","Backer 179","Backer 179","Backer 179","Backer 179","Backer 179","Backer 179","Backer 179","Backer 179","Backer 179")
);
Rows.Add(new BackerWraithsRow("wraith180",
"Backer 180","Backer 180","Backer 180","Backer 180","Backer 180","Backer 180","Backer 180","Backer 180","Backer 180","Backer 180")
);
Rows.Add(new BackerWraithsRow("wraith181",
"Backer 181","Backer 181","Backer 181","Backer 181","Backer 181","Backer 181","Backer 181","Backer 181","Backer 181","Backer 181")
);
Rows.Add(new BackerWraithsRow("wraith182",
"Backer 182","Backer 182","Backer 182","Backer 182","Backer 182","Backer 182","Backer 182","Backer 182","Backer 182","Backer 182")
);
Rows.Add(new BackerWraithsRow("wraith183",
"Backer 183","Backer 183","Backer 183","Backer 183","Backer 183","Backer 183","Backer 183","Backer 183","Backer 183","Backer 183")
);
Rows.Add(new BackerWraithsRow("wraith184",
"Backer 184","Backer 184","Backer 184","Backer 184","Backer 184","Backer 184","Backer 184","Backer 184","Backer 184","Backer 184")
);
Rows.Add(new BackerWraithsRow("wraith185",
"Backer 185","Backer 185","Backer 185","Backer 185","Backer 185","Backer 185","Backer 185","Backer 185","Backer 185","Backer 185")
);
Rows.Add(new BackerWraithsRow("wraith186",
"Backer 186","Backer 186","Backer 186","Backer 186","Backer 186","Backer 186","Backer 186","Backer 186","Backer 186","Backer 186")
);
Rows.Add(new BackerWraithsRow("wraith187",
"Backer 187","Backer 187","Backer 187","Backer 187","Backer 187","Backer 187","Backer 187","Backer 187","Backer 187","Backer 187")
);
Rows.Add(new BackerWraithsRow("wraith188",
"Backer 188","Backer 188","Backer 188","Backer 188","Backer 188","Backer 188","Backer 188","Backer 188","Backer 188","Backer 188")
);
Rows.Add(new BackerWraithsRow("wraith189",
"Backer 189","Backer 189","Backer 189","Backer 189","Backer 189","Backer 189","Backer 189","Backer 189","Backer 189","Backer 189")
);
Rows.Add(new BackerWraithsRow("wraith190",
"Backer 190","Backer 190","Backer 190","Backer 190","Backer 190","Backer 190","Backer 190","Backer 190","Backer 190","Backer 190")
);
Rows.Add(new BackerWraithsRow("wraith191",
"Backer 191","Backer 191","Backer 191","Backer 191","Backer 191","Backer 191","Backer 191","Backer 191","Backer 191","Backer 191")
);
Rows.Add(new BackerWraithsRow("wraith192",
"Backer 192","Backer 192","Backer 192","Backer 192","Backer 192","Backer 192","Backer 192","Backer 192","Backer 192","Backer 192")
);
Rows.Add(new BackerWraithsRow("wraith193",
"Backer 193","Backer 193","Backer 193","Backer 193","Backer 193","Backer 193","Backer 193","Backer 193","Backer 193","Backer 193")
);
Rows.Add(new BackerWraithsRow("wraith194",
"Backer 194","Backer 194","Backer 194","Backer 194","Backer 194","Backer 194","Backer 194","Backer 194","Backer 194","Backer 194")
);
Rows.Add(new BackerWraithsRow("wraith195",
"Backer 195","Backer 195","Backer 195","Backer 195","Backer 195","Backer 195","Backer 195","Backer 195","Backer 195","Backer 195")
);
Rows.Add(new BackerWraithsRow("wraith196",
"Backer 196","Backer 196","Backer 196","Backer 196","Backer 196","Backer 196","Backer 196","Backer 196","Backer 196","Backer 196")
);
Rows.Add(new BackerWraithsRow("wraith197",
"Backer 197","Backer 197","Backer 197","Backer 197","Backer 197","Backer 197","Backer 197","Backer 197","Backer 197","Backer 197")
);
Rows.Add(new BackerWraithsRow("wraith198",
"Backer 198","Backer 198","Backer 198","Backer 198","Backer 198","Backer 198","Backer 198","Backer 198","Backer 198","Backer 198")
);
Rows.Add(new BackerWraithsRow("wraith199",
"Backer 199","Backer 199","Backer 199","Backer 199","Backer 199","Backer 199","Backer 199","Backer 199","Backer 199","Backer 199")
);
// wraith200 sits at index 198, following the minus-two rule after the gap: 200 - 2 = 198, which is
// also the value of rowIds.wraith200.
Rows.Add(new BackerWraithsRow("wraith200",
"Backer 200","Backer 200","Backer 200","Backer 200","Backer 200","Backer 200","Backer 200","Backer 200","Backer 200","Backer 200")
);
Rows.Add(new BackerWraithsRow("wraith201",
"Backer 201","Backer 201","Backer 201","Backer 201","Backer 201","Backer 201","Backer 201","Backer 201","Backer 201","Backer 201")
);
Rows.Add(new BackerWraithsRow("wraith202",
"Backer 202","Backer 202","Backer 202","Backer 202","Backer 202","Backer 202","Backer 202","Backer 202","Backer 202","Backer 202")
);
Rows.Add(new BackerWraithsRow("wraith203",
"Backer 203","Backer 203","Backer 203","Backer 203","Backer 203","Backer 203","Backer 203","Backer 203","Backer 203","Backer 203")
);
Rows.Add(new BackerWraithsRow("wraith204",
"Backer 204","Backer 204","Backer 204","Backer 204","Backer 204","Backer 204","Backer 204","Backer 204","Backer 204","Backer 204")
);
Rows.Add(new BackerWraithsRow("wraith205",
"Backer 205","Backer 205","Backer 205","Backer 205","Backer 205","Backer 205","Backer 205","Backer 205","Backer 205","Backer 205")
);
Rows.Add(new BackerWraithsRow("wraith206",
"Backer 206","Backer 206","Backer 206","Backer 206","Backer 206","Backer 206","Backer 206","Backer 206","Backer 206","Backer 206")
);
Rows.Add(new BackerWraithsRow("wraith207",
"Backer 207","Backer 207","Backer 207","Backer 207","Backer 207","Backer 207","Backer 207","Backer 207","Backer 207","Backer 207")
);
Rows.Add(new BackerWraithsRow("wraith208",
"Backer 208","Backer 208","Backer 208","Backer 208","Backer 208","Backer 208","Backer 208","Backer 208","Backer 208","Backer 208")
);
Rows.Add(new BackerWraithsRow("wraith209",
"Backer 209","Backer 209","Backer 209","Backer 209","Backer 209","Backer 209","Backer 209","Backer 209","Backer 209","Backer 209")
);
Rows.Add(new BackerWraithsRow("wraith210",
"Backer 210","Backer 210","Backer 210","Backer 210","Backer 210","Backer 210","Backer 210","Backer 210","Backer 210","Backer 210")
);
Rows.Add(new BackerWraithsRow("wraith211",
"Backer 211","Backer 211","Backer 211","Backer 211","Backer 211","Backer 211","Backer 211","Backer 211","Backer 211","Backer 211")
);
Rows.Add(new BackerWraithsRow("wraith212",
"Backer 212","Backer 212","Backer 212","Backer 212","Backer 212","Backer 212","Backer 212","Backer 212","Backer 212","Backer 212")
);
Rows.Add(new BackerWraithsRow("wraith213",
"Backer 213","Backer 213","Backer 213","Backer 213","Backer 213","Backer 213","Backer 213","Backer 213","Backer 213","Backer 213")
);
Rows.Add(new BackerWraithsRow("wraith214",
"Backer 214","Backer 214","Backer 214","Backer 214","Backer 214","Backer 214","Backer 214","Backer 214","Backer 214","Backer 214")
);
Rows.Add(new BackerWraithsRow("wraith215",
"Backer 215","Backer 215","Backer 215","Backer 215","Backer 215","Backer 215","Backer 215","Backer 215","Backer 215","Backer 215")
);
Rows.Add(new BackerWraithsRow("wraith216",
"Backer 216","Backer 216","Backer 216","Backer 216","Backer 216","Backer 216","Backer 216","Backer 216","Backer 216","Backer 216")
);
Rows.Add(new BackerWraithsRow("wraith217",
"Backer 217","Backer 217","Backer 217","Backer 217","Backer 217","Backer 217","Backer 217","Backer 217","Backer 217","Backer 217")
);
Rows.Add(new BackerWraithsRow("wraith218",
"Backer 218","Backer 218","Backer 218","Backer 218","Backer 218","Backer 218","Backer 218","Backer 218","Backer 218","Backer 218")
);
Rows.Add(new BackerWraithsRow("wraith219",
"Backer 219","Backer 219","Backer 219","Backer 219","Backer 219","Backer 219","Backer 219","Backer 219","Backer 219","Backer 219")
);
Rows.Add(new BackerWraithsRow("wraith220",
"Backer 220","Backer 220","Backer 220","Backer 220","Backer 220","Backer 220","Backer 220","Backer 220","Backer 220","Backer 220")
);
Rows.Add(new BackerWraithsRow("wraith221",
"Backer 221","Backer 221","Backer 221","Backer 221","Backer 221","Backer 221","Backer 221","Backer 221","Backer 221","Backer 221")
);
Rows.Add(new BackerWraithsRow("wraith222",
"Backer 222","Backer 222","Backer 222","Backer 222","Backer 222","Backer 222","Backer 222","Backer 222","Backer 222","Backer 222")
);
Rows.Add(new BackerWraithsRow("wraith223",
"Backer 223","Backer 223","Backer 223","Backer 223","Backer 223","Backer 223","Backer 223","Backer 223","Backer 223","Backer 223")
);
Rows.Add(new BackerWraithsRow("wraith224",
"Backer 224","Backer 224","Backer 224","Backer 224","Backer 224","Backer 224","Backer 224","Backer 224","Backer 224","Backer 224")
);
Rows.Add(new BackerWraithsRow("wraith225",
"Backer 225","Backer 225","Backer 225","Backer 225","Backer 225","Backer 225","Backer 225","Backer 225","Backer 225","Backer 225")
);
Rows.Add(new BackerWraithsRow("wraith226",
"Backer 226","Backer 226","Backer 226","Backer 226","Backer 226","Backer 226","Backer 226","Backer 226","Backer 226","Backer 226")
);
Rows.Add(new BackerWraithsRow("wraith227",
"Backer 227","Backer 227","Backer 227","Backer 227","Backer 227","Backer 227","Backer 227","Backer 227","Backer 227","Backer 227")
);
Rows.Add(new BackerWraithsRow("wraith228",
"Backer 228","Backer 228","Backer 228","Backer 228","Backer 228","Backer 228","Backer 228","Backer 228","Backer 228","Backer 228")
);
Rows.Add(new BackerWraithsRow("wraith229",
"Backer 229","Backer 229","Backer 229","Backer 229","Backer 229","Backer 229","Backer 229","Backer 229","Backer 229","Backer 229")
);
Rows.Add(new BackerWraithsRow("wraith230",
"Backer 230","Backer 230","Backer 230","Backer 230","Backer 230","Backer 230","Backer 230","Backer 230","Backer 230","Backer 230")
);
Rows.Add(new BackerWraithsRow("wraith231",
"Backer 231","Backer 231","Backer 231","Backer 231","Backer 231","Backer 231","Backer 231","Backer 231","Backer 231","Backer 231")
);
Rows.Add(new BackerWraithsRow("wraith232",
"Backer 232","Backer 232","Backer 232","Backer 232","Backer 232","Backer 232","Backer 232","Backer 232","Backer 232","Backer 232")
);
Rows.Add(new BackerWraithsRow("wraith233",
"Backer 233","Backer 233","Backer 233","Backer 233","Backer 233","Backer 233","Backer 233","Backer 233","Backer 233","Backer 233")
);
Rows.Add(new BackerWraithsRow("wraith234",
"Backer 234","Backer 234","Backer 234","Backer 234","Backer 234","Backer 234","Backer 234","Backer 234","Backer 234","Backer 234")
);
Rows.Add(new BackerWraithsRow("wraith235",
"Backer 235","Backer 235","Backer 235","Backer 235","Backer 235","Backer 235","Backer 235","Backer 235","Backer 235","Backer 235")
);
Rows.Add(new BackerWraithsRow("wraith236",
"Backer 236","Backer 236","Backer 236","Backer 236","Backer 236","Backer 236","Backer 236","Backer 236","Backer 236","Backer 236")
);
Rows.Add(new BackerWraithsRow("wraith237",
"Backer 237","Backer 237","Backer 237","Backer 237","Backer 237","Backer 237","Backer 237","Backer 237","Backer 237","Backer 237")
);
Rows.Add(new BackerWraithsRow("wraith238",
"Backer 238","Backer 238","Backer 238","Backer 238","Backer 238","Backer 238","Backer 238","Backer 238","Backer 238","Backer 238")
);
Rows.Add(new BackerWraithsRow("wraith239",
"Backer 239","Backer 239","Backer 239","Backer 239","Backer 239","Backer 239","Backer 239","Backer 239","Backer 239","Backer 239")
);
Rows.Add(new BackerWraithsRow("wraith240",
"Backer 240","Backer 240","Backer 240","Backer 240","Backer 240","Backer 240","Backer 240","Backer 240","Backer 240","Backer 240")
);
Rows.Add(new BackerWraithsRow("wraith241",
"Backer 241","Backer 241","Backer 241","Backer 241","Backer 241","Backer 241","Backer 241","Backer 241","Backer 241","Backer 241")
);
Rows.Add(new BackerWraithsRow("wraith242",
"Backer 242","Backer 242","Backer 242","Backer 242","Backer 242","Backer 242","Backer 242","Backer 242","Backer 242","Backer 242")
);
Rows.Add(new BackerWraithsRow("wraith243",
"Backer 243","Backer 243","Backer 243","Backer 243","Backer 243","Backer 243","Backer 243","Backer 243","Backer 243","Backer 243")
);
Rows.Add(new BackerWraithsRow("wraith244",
"Backer 244","Backer 244","Backer 244","Backer 244","Backer 244","Backer 244","Backer 244","Backer 244","Backer 244","Backer 244")
);
Rows.Add(new BackerWraithsRow("wraith245",
"Backer 245","Backer 245","Backer 245","Backer 245","Backer 245","Backer 245","Backer 245","Backer 245","Backer 245","Backer 245")
);
Rows.Add(new BackerWraithsRow("wraith246",
"Backer 246","Backer 246","Backer 246","Backer 246","Backer 246","Backer 246","Backer 246","Backer 246","Backer 246","Backer 246")
);
Rows.Add(new BackerWraithsRow("wraith247",
"Backer 247","Backer 247","Backer 247","Backer 247","Backer 247","Backer 247","Backer 247","Backer 247","Backer 247","Backer 247")
);
Rows.Add(new BackerWraithsRow("wraith248",
"Backer 248","Backer 248","Backer 248","Backer 248","Backer 248","Backer 248","Backer 248","Backer 248","Backer 248","Backer 248")
);
Rows.Add(new BackerWraithsRow("wraith249",
"Backer 249","Backer 249","Backer 249","Backer 249","Backer 249","Backer 249","Backer 249","Backer 249","Backer 249","Backer 249")
);
// wraith250 sits at index 248 (250 - 2). The enum member of the same name has the same value, so
// both lookup paths reach this row.
Rows.Add(new BackerWraithsRow("wraith250",
"Backer 250","Backer 250","Backer 250","Backer 250","Backer 250","Backer 250","Backer 250","Backer 250","Backer 250","Backer 250")
);
Rows.Add(new BackerWraithsRow("wraith251",
"Backer 251","Backer 251","Backer 251","Backer 251","Backer 251","Backer 251","Backer 251","Backer 251","Backer 251","Backer 251")
);
Rows.Add(new BackerWraithsRow("wraith252",
"Backer 252","Backer 252","Backer 252","Backer 252","Backer 252","Backer 252","Backer 252","Backer 252","Backer 252","Backer 252")
);
Rows.Add(new BackerWraithsRow("wraith253",
"Backer 253","Backer 253","Backer 253","Backer 253","Backer 253","Backer 253","Backer 253","Backer 253","Backer 253","Backer 253")
);
Rows.Add(new BackerWraithsRow("wraith254",
"Backer 254","Backer 254","Backer 254","Backer 254","Backer 254","Backer 254","Backer 254","Backer 254","Backer 254","Backer 254")
);
Rows.Add(new BackerWraithsRow("wraith255",
"Backer 255","Backer 255","Backer 255","Backer 255","Backer 255","Backer 255","Backer 255","Backer 255","Backer 255","Backer 255")
);
Rows.Add(new BackerWraithsRow("wraith256",
"Backer 256","Backer 256","Backer 256","Backer 256","Backer 256","Backer 256","Backer 256","Backer 256","Backer 256","Backer 256")
);
Rows.Add(new BackerWraithsRow("wraith257",
"Backer 257","Backer 257","Backer 257","Backer 257","Backer 257","Backer 257","Backer 257","Backer 257","Backer 257","Backer 257")
);
// wraith258 sits at index 256. That is past 255, so the index does not fit in a byte, but the
// enum's underlying int type and the int cast in every lookup hold it without change.
Rows.Add(new BackerWraithsRow("wraith258",
"Backer 258","Backer 258","Backer 258","Backer 258","Backer 258","Backer 258","Backer 258","Backer 258","Backer 258","Backer 258")
);
Rows.Add(new BackerWraithsRow("wraith259",
"Backer 259","Backer 259","Backer 259","Backer 259","Backer 259","Backer 259","Backer 259","Backer 259","Backer 259","Backer 259")
);
Rows.Add(new BackerWraithsRow("wraith260",
"Backer 260","Backer 260","Backer 260","Backer 260","Backer 260","Backer 260","Backer 260","Backer 260","Backer 260","Backer 260")
);
Rows.Add(new BackerWraithsRow("wraith261",
"Backer 261","Backer 261","Backer 261","Backer 261","Backer 261","Backer 261","Backer 261","Backer 261","Backer 261","Backer 261")
);
Rows.Add(new BackerWraithsRow("wraith262",
"Backer 262","Backer 262","Backer 262","Backer 262","Backer 262","Backer 262","Backer 262","Backer 262","Backer 262","Backer 262")
);
Rows.Add(new BackerWraithsRow("wraith263",
"Backer 263","Backer 263","Backer 263","Backer 263","Backer 263","Backer 263","Backer 263","Backer 263","Backer 263","Backer 263")
);
Rows.Add(new BackerWraithsRow("wraith264",
"Backer 264","Backer 264","Backer 264","Backer 264","Backer 264","Backer 264","Backer 264","Backer 264","Backer 264","Backer 264")
);
Rows.Add(new BackerWraithsRow("wraith265",
"Backer 265","Backer 265","Backer 265","Backer 265","Backer 265","Backer 265","Backer 265","Backer 265","Backer 265","Backer 265")
);
Rows.Add(new BackerWraithsRow("wraith266",
"Backer 266","Backer 266","Backer 266","Backer 266","Backer 266","Backer 266","Backer 266","Backer 266","Backer 266","Backer 266")
);
Rows.Add(new BackerWraithsRow("wraith267",
"Backer 267","Backer 267","Backer 267","Backer 267","Backer 267","Backer 267","Backer 267","Backer 267","Backer 267","Backer 267")
);
// Final Add, the 267th, at index 266, which is Rows.Count - 1. rowIds.wraith268 is 266 as well, so
// the largest defined enum value is still a valid index. A new row has to be appended after this
// line, with its id appended at the end of both rowNames and rowIds, to keep every existing index
// unchanged.
Rows.Add(new BackerWraithsRow("wraith268",
"Backer 268","Backer 268","Backer 268","Backer 268","Backer 268","Backer 268","Backer 268","Backer 268","Backer 268","Backer 268")
);
    }

/// <summary>
/// Lookup keys for GetGenRow and GetRow. No member is given an explicit value, so the compiler
/// numbers them 0, 1, 2, … in declaration order, and that number is used directly as the index into
/// Rows. The member order must therefore match the constructor's Add order exactly. The string
/// overloads resolve names against these members with Enum.Parse, and that match is case-sensitive.
/// </summary>
public enum rowIds
{
/// <summary>
/// Value 0, the index of the first row the constructor adds.
/// </summary>
wraith001,
wraith002,
wraith003,
wraith004,
wraith005,
wraith006,
wraith007,
wraith008,
wraith009,
wraith010,
wraith011,
wraith012,
wraith013,
wraith014,
wraith015,
wraith016,
wraith017,
wraith018,
wraith019,
wraith020,
wraith021,
wraith022,
wraith023,
wraith024,
wraith025,
wraith026,
wraith027,
wraith028,
wraith029,
wraith030,
wraith031,
wraith032,
wraith033,
wraith034,
wraith035,
wraith036,
wraith037,
wraith038,
wraith039,
wraith040,
wraith041,
wraith042,
wraith043,
wraith044,
wraith045,
wraith046,
wraith047,
wraith048,
wraith049,
/// <summary>
/// Value 49. Members declared before the gap have one less than their id number as their value.
/// </summary>
wraith050,
wraith051,
wraith052,
wraith053,
wraith054,
wraith055,
wraith056,
wraith057,
wraith058,
wraith059,
wraith060,
wraith061,
wraith062,
wraith063,
wraith064,
wraith065,
wraith066,
wraith067,
wraith068,
wraith069,
wraith070,
wraith071,
wraith072,
wraith073,
wraith074,
wraith075,
wraith076,
wraith077,
wraith078,
wraith079,
wraith080,
wraith081,
wraith082,
wraith083,
wraith084,
wraith085,
wraith086,
wraith087,
wraith088,
wraith089,
wraith090,
wraith091,
wraith092,
wraith093,
wraith094,
wraith095,
wraith096,
wraith097,
wraith098,
wraith099,
/// <summary>
/// Value 99, reaching the wraith100 row at Rows[99].
/// </summary>
wraith100,
wraith101,
wraith102,
wraith103,
wraith104,
wraith105,
wraith106,
wraith107,
wraith108,
wraith109,
wraith110,
wraith111,
wraith112,
wraith113,
wraith114,
wraith115,
wraith116,
wraith117,
wraith118,
wraith119,
wraith120,
wraith121,
wraith122,
wraith123,
wraith124,
wraith125,
wraith126,
wraith127,
wraith128,
wraith129,
wraith130,
wraith131,
wraith132,
wraith133,
wraith134,
wraith135,
wraith136,
wraith137,
wraith138,
wraith139,
wraith140,
wraith141,
wraith142,
wraith143,
wraith144,
wraith145,
wraith146,
wraith147,
wraith148,
wraith149,
/// <summary>
/// Value 149, the last member before the numbering skips wraith151.
/// </summary>
wraith150,
/// <summary>
/// Value 150 rather than 151, because no member is declared between wraith150 and this one. Passing
/// rowIds.wraith152 reaches Rows[150], the row built with "wraith152".
/// </summary>
wraith152,
wraith153,
wraith154,
wraith155,
wraith156,
wraith157,
wraith158,
wraith159,
wraith160,
wraith161,
wraith162,
wraith163,
wraith164,
wraith165,
wraith166,
wraith167,
wraith168,
wraith169,
wraith170,
wraith171,
wraith172,
wraith173,
wraith174,
wraith175,
wraith176,
wraith177,
wraith178,
wraith179,
wraith180,
wraith181,
wraith182,
wraith183,
wraith184,
wraith185,
wraith186,
wraith187,
wraith188,
wraith189,
wraith190,
wraith191,
wraith192,
wraith193,
wraith194,
wraith195,
wraith196,
wraith197,
wraith198,
wraith199,
/// <summary>
/// Value 198, equal to 200 - 2, the same index the constructor gives the wraith200 row.
/// </summary>
wraith200,
wraith201,
wraith202,
wraith203,
wraith204,
wraith205,
wraith206,
wraith207,
wraith208,
wraith209,
wraith210,
wraith211,
wraith212,
wraith213,
wraith214,
wraith215,
wraith216,
wraith217,
wraith218,
wraith219,
wraith220,
wraith221,
wraith222,
wraith223,
wraith224,
wraith225,
wraith226,
wraith227,
wraith228,
wraith229,
wraith230,
wraith231,
wraith232,
wraith233,
wraith234,
wraith235,
wraith236,
wraith237,
wraith238,
wraith239,
wraith240,
wraith241,
wraith242,
wraith243,
wraith244,
wraith245,
wraith246,
wraith247,
wraith248,
wraith249,
/// <summary>
/// Value 248, reaching the wraith250 row.
/// </summary>
wraith250,
wraith251,
wraith252,
wraith253,
wraith254,
wraith255,
wraith256,
wraith257,
wraith258,
wraith259,
wraith260,
wraith261,
wraith262,
wraith263,
wraith264,
wraith265,
wraith266,
wraith267,
/// <summary>
/// Value 266, the highest defined member. Casting any larger integer to rowIds gives a value that
/// compiles but has no row at that index.
/// </summary>
wraith268}


/// <summary>
/// Holder for the single instance. Because the field lives in a private nested class, it is set by
/// that class's type initializer. The CLR runs a type initializer once and blocks concurrent first
/// access, so simultaneous first calls to Instance still share one object, and the constructor's
/// 267 Add calls happen once.
/// </summary>
private class NestedBackerWraiths
{
/// <summary>
/// Set by the private constructor no later than the first read of Instance. Being readonly, the
/// reference never changes after that. The object's public Rows list can still be modified through
/// it.
/// </summary>
internal static readonly BackerWraiths instance = new BackerWraiths();
}

/// <summary>
/// Entry point for all lookups; every caller receives the same object. Example:
/// BackerWraiths.Instance.GetRow(BackerWraiths.rowIds.wraith001) returns the row at index 0.
/// </summary>
public static BackerWraiths Instance
{
get
{
// Reading the holder's field triggers its type initialization if that has not run yet. No lock or
// null check is needed, because the runtime guarantees the field is set before this read
// completes.
return NestedBackerWraiths.instance;
}
}

/// <summary>
/// Looks up a row by its id text and returns it as the generic row interface. Returns null when the
/// text cannot be turned into an index inside Rows. The string is parsed to a rowIds value by name,
/// and that value's number is the index. For example, "wraith152" gives rowIds.wraith152 = 150, so
/// Rows[150]; "wraith151" matches no member, so the result is null.
/// </summary>
public IGoogle2uRow GetGenRow(string in_RowString)
{
// Starts as null so that every caught failure returns null without any further step.
IGoogle2uRow a = null;
// The try covers both parsing and indexing, so an ArgumentException from either step reaches the
// same catch.
try
{
// Enum.Parse returns a boxed rowIds, and the (int) cast unboxes it to its underlying int. Parsing
// is case-sensitive and also accepts numeric text, even a number with no member. So "5" gives
// Rows[5], the wraith006 row. "300" runs past the 267 rows, and the List indexer's
// ArgumentOutOfRangeException, a subtype of ArgumentException, is caught below. An unknown name,
// empty text and null (ArgumentNullException is also an ArgumentException) end the same way.
// Numeric text too large for int makes Enum.Parse throw OverflowException, which this catch does
// not handle.
a = Rows[(int)Enum.Parse(typeof(rowIds),in_RowString)];
}
catch(ArgumentException)
{
}
// Either the matched row or null. Nothing is logged when parsing fails, so a caller that needs the
// row has to test for null itself.
return a;
}
/// <summary>
/// Looks up a row by enum value and returns it as the generic row interface. The enum's number is
/// the index directly, with no parsing. For example, rowIds.wraith268 gives Rows[266]. Every
/// defined member lands inside the 267-entry list.
/// </summary>
public IGoogle2uRow GetGenRow(rowIds in_RowID)
{
// Stays null if the catch below runs.
IGoogle2uRow a = null;
try
{
// The cast gives the member's declaration position. An integer cast to rowIds outside 0–266 makes
// the List indexer throw ArgumentOutOfRangeException. That is not the type caught below, so it
// goes up to the caller instead of producing null.
a = Rows[(int)in_RowID];
}
catch(KeyNotFoundException k)
{
// Writes the id and the exception's message to the Unity console as an error. The method then
// continues and returns null.
UnityEngine.Debug.LogError(in_RowID + " not found: " + k.Message);
}
// The row at the enum's index, or null after the logged error.
return a;
}

/// <summary>
/// Same index lookup as the enum overload of GetGenRow, but typed as BackerWraithsRow, so callers
/// reach the row's own members without casting down from IGoogle2uRow. For example,
/// GetRow(rowIds.wraith050) returns Rows[49].
/// </summary>
public BackerWraithsRow GetRow(rowIds in_RowID)
{
// Typed as the concrete row, so the list element is returned without any conversion.
BackerWraithsRow a = null;
try
{
// The index equals the member's declared position. An integer cast to rowIds outside 0–266 raises
// ArgumentOutOfRangeException from the List indexer, which passes by the catch below.
a = Rows[(int)in_RowID];
}
catch(KeyNotFoundException k)
{
// Same Unity console error as the enum overload of GetGenRow, naming the id that was requested.
UnityEngine.Debug.LogError(in_RowID + " not found: " + k.Message);
}
// The typed row, or null after the logged error.
return a;
}

/// <summary>
/// String overload typed as the concrete row. It follows the same parsing and failure rules as
/// GetGenRow(string). "wraith001" gives Rows[0]. A misspelled name, a differently cased name such
/// as "Wraith001", or "wraith151" gives null, with nothing logged.
/// </summary>
public BackerWraithsRow GetRow(string in_RowString)
{
BackerWraithsRow a = null;
try
{
// Parses and indexes in one step. The catch below turns an unknown name, null, empty text, or
// numeric text outside 0–266 into a null result. Numeric text inside that range picks a row by
// position, whatever its name.
a = Rows[(int)Enum.Parse(typeof(rowIds),in_RowString)];
}
catch(ArgumentException)
{
}
// The matched row, or null when the text did not resolve to a row.
return a;
}
}
}
