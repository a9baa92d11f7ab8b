/*
 * Fills and edits the two property grids of the channel dialog, always working on the copy tmp_ea.
 * UpdateGrid1 shows the channel type and the Pos "1" properties. UpdateGrid2 looks at the type's
 * bit pattern and shows either substitute-text rows or process value and measuring range rows,
 * followed by the Pos "2" properties. When a cell edit ends, the form's handler uses the cell tag
 * to pick EditKanaltyp, EditErsatztext, EditDimension, EditMessbereich or EditProzesswerte. These
 * write accepted values into tmp_ea and set b_modified. With Globals.Online set, the rows are
 * added read-only or marked unchangeable.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

using IXRIRIO.MSGrid;
using SaPluginInterface;

namespace IXRIRIO.GrafPro.HwForms
{
    partial class FormEditEa
    {
        #region Edit-Grid1

        /// <summary>
        /// Builds grid 1 in this order: the channel type row, the Pos "1" properties valid for the
        /// current type, a blank row, then read-only signal id and FB in hex. makeNew clears the
        /// grid and adds cells; false updates the existing property cells and keeps the other rows.
        /// </summary>
        private void UpdateGrid1(bool makeNew)
        {
            // Paired with endUpdate at the end of the method. No path returns early, so every call
            // reaches that endUpdate.
            msGrid1.beginUpdate();

            // A rebuild empties the grid and resets its defaults, so the AddCell calls below start
            // from no rows. An update keeps the rows and refreshes them through UpdateCell.
            if (makeNew)
            {
                MsGridUtils.Clear(msGrid1);
                MsGridUtils.SetDefault(msGrid1);
                MsGridUtils.Alternate(msGrid1, false);
            }
            CGridCell axcell = null;

            if (makeNew)
            {
                // The grid gets a single value column, created only on a rebuild. Its 180..300
                // width is widened to 180..480 near the end of the method.
                msGrid1.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");
                //-------------------------------------------------------------
                // Kanaltyp
                CGridColumnHeader cgch = new CGridColumnHeader();
                cgch.text = LangUtils.Translate("m_ctrl_EA_Wert");
                cgch.maxWidth = 300;
                cgch.minWidth = 180;
                msGrid1.columnHeaders.Add(cgch);
            }

            axcell = null;
            // The row is built from a synthetic property rather than one from m_PropList. Its name
            // "Kanaltyp" is the same string the end-edit handler compares the cell tag with before
            // calling EditKanaltyp.
            SaProperty propKanaltyp = new SaProperty("Kanaltyp", "m_ctrl_EA_Typ");
            string bezeichnung = tmp_ea.Kanaltyp.Property.Bezeichnung;
            propKanaltyp.Bezeichnung = LangUtils.TranslateCond(bezeichnung);

            // ListKanaltypen(true) supplies the candidate types. The current type is compared in
            // its translated form.
            List<string> werteliste = tmp_ea.Kanaltyp.ListKanaltypen(true);
            string kanaltyp = LangUtils.TranslateCond(tmp_ea.Kanaltyp.StrTyp);

            List<string> strList = new List<string>();

            propKanaltyp.Wert = kanaltyp;

            // Classifies the current type by prefix: a type starting with "Bin" gives "B", one
            // starting with "Z" gives "Z", and anything else gives "A".
            string art = "A";
            if (kanaltyp.StartsWith("Bin"))
                art = "B";
            else if (kanaltyp.StartsWith("Z"))
                art = "Z";

            // With FB 0 every candidate is offered, and the full list object itself is used.
            // Otherwise only types of the same class are kept. For example, with art "Z" and
            // candidates "A1", "B1", "Z1", only "Z1" is kept. With art "A", only "A1" is kept.
            if (tmp_ea.FB == 0)
            {
                strList = werteliste;
            }
            else {
                foreach (string str in werteliste)
                {
                    if (art == "A")
                    {
                        if (!str.StartsWith("B") && !str.StartsWith("Z"))
                            strList.Add(str);
                    }
                    else
                    {
                        if (str.StartsWith(art))
                            strList.Add(str);
                    }
                }
            }

            propKanaltyp.Werteliste = strList;

            // With two or more choices the row is an editable list. A single remaining choice,
            // such as the current type alone, becomes a fixed string. Online mode then forces
            // Change to "No" in either case.
            if (propKanaltyp.Werteliste.Count > 1)
            {
                propKanaltyp.Typ = "List";
                propKanaltyp.Change = "Yes";
            }
            else
            {
                propKanaltyp.Typ = "Strng";
                propKanaltyp.Change = "No";
            }
            if (Globals.Online)
                propKanaltyp.Change = "No";

            SaZahlenwert zw_Kanaltyp = new SaZahlenwert(propKanaltyp);

            // A rebuild appends the cell. An update refreshes the existing Kanaltyp cell in place.
            if (makeNew)
                axcell = MsGridUtils.AddCell(msGrid1, zw_Kanaltyp);
            else
                axcell = MsGridUtils.UpdateCell(msGrid1, zw_Kanaltyp);


            // Only properties whose Pos is "1" belong on this page. Pos "2" goes to grid 2, and
            // other values are not shown here.
            foreach (SaProperty prop in tmp_ea.m_PropList)
            {
                string strPos = prop.GetItemString("Pos");
                if (strPos != "1")
                    continue;

                SaZahlenwert zw = new SaZahlenwert(prop);

                // Online, each property cell is shown but cannot be changed.
                if (Globals.Online)
                    zw.bChange = false;

                // A non-empty Typlist restricts a property to certain channel types. It is checked
                // against Kanaltyp.Wert, not against the translated type text, using comma as the
                // separator. An empty Typlist shows the property for every type.
                string kanaltyp1 = tmp_ea.Kanaltyp.Wert;
                string strList1 = prop.GetItemString("Typlist");

                if (strList1 != "")
                {
                    if (!StrUtil.IsInString(strList1, kanaltyp1, ','))
                    {
                        continue;
                    }
                }

                if (makeNew)
                    axcell = MsGridUtils.AddCell(msGrid1, zw);
                else
                    axcell = MsGridUtils.UpdateCell(msGrid1, zw);
            }

            CGridTextCell cell = null;
            CGridRow newRow = null;

            // The blank, signal id and FB rows are added with the grid; an update keeps them.
            if (makeNew)
            {
                // The blank row, signal id row and FB row exist only after a rebuild. They are not
                // editable or selectable, so the end-edit handler never sees them.
                MsGridUtils.Leerzeile(msGrid1);

                // ------------------
                newRow = MsGridUtils.AddRow(msGrid1, LangUtils.Translate("m_ctrl_EA_SigId"));

                // The signal id row shows tmp_ea.PIO and the FB row shows tmp_ea.FB, both
                // formatted by GpConvert.ToHex.
                string strvalsigIndex = GpConvert.ToHex(tmp_ea.PIO);
                cell = MsGridUtils.AddTextCell(newRow, strvalsigIndex);
                cell.readOnly = true;
                cell.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
                cell.selectable = false;

                // ------------------
                newRow = MsGridUtils.AddRow(msGrid1, LangUtils.Translate("m_ctrl_EA_FB"));
                string strvalFB = GpConvert.ToHex(tmp_ea.FB);

                cell = MsGridUtils.AddTextCell(newRow, strvalFB);
                cell.readOnly = true;
                cell.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
                cell.selectable = false;
            }

            // -----------------
            msGrid1.rowHeadersWidth = 120;
            // The column limits are reapplied on every call, after the rows exist, and then the
            // data column is fitted to its contents.
            msGrid1.columnHeaders[0].minWidth = 180;
            msGrid1.columnHeaders[0].maxWidth = 480;
            MsGridUtils.OptimizeDataColumns(msGrid1);

            msGrid1.endUpdate();
        }

        /// <summary>
        /// Called by the end-edit handler for the "Kanaltyp" cell. A selection equal to the current
        /// translated type does nothing. If InitStrTyp rejects the text, tmp_ea and b_modified stay
        /// unchanged.
        /// </summary>
        private void EditKanaltyp(CGridCell cell)
        {
            string strvaltxt = MsGridUtils.GetValue(cell);

            string strvaltyp = LangUtils.TranslateCond(tmp_ea.Kanaltyp.StrTyp);
            if (strvaltyp == strvaltxt)
                return;

            if (tmp_ea.Kanaltyp.InitStrTyp(strvaltxt, true))
            {
                string strValtypInBits = tmp_ea.Kanaltyp.Wert;
                // The new type's Wert re-initialises the channel, and the PIO is recomputed from
                // it.
                tmp_ea.InitKanal(strValtypInBits);
                tmp_ea.UpdatePIO();

                CSaHwBibliothek bibl = Daten.HwLibrary;
                XML_EAList eaList = null;

                // The library template is looked up by the runtime type of the device, either
                // central or I/O. If there is no template or the device is neither kind, eaList
                // stays null and only RemoveUnused runs.
                if (m_Geraet is XML_Zentralgeraet)
                {
                    XML_Zentralgeraet geraet = bibl.Vorlage_Zentralgeraet(((XML_Zentralgeraet)m_Geraet).GetType());
                    if (geraet != null)
                        eaList = geraet.EaListe;
                }
                else if (m_Geraet is XML_IoGeraet)
                {
                    XML_IoGeraet geraet = bibl.Vorlage_IoGeraet(((XML_IoGeraet)m_Geraet).GetType());
                    if (geraet != null)
                        eaList = geraet.EaListe;
                }
                if (eaList != null)
                {
                    // Channel numbers are 1-based and the template list is 0-based. For example,
                    // Kanalnummer "3" reads eaList[2].
                    int kanalindex = GpConvert.ToInt(tmp_ea.Kanalnummer);
                    SaPropertyList mergeList = new SaPropertyList(eaList[kanalindex - 1].m_PropList); 
                    // Only properties whose names tmp_ea does not have yet are added. Existing
                    // properties keep their edited values.
                    foreach (SaProperty prop in mergeList)
                    {
                        if (tmp_ea.FindProp(prop.Name) == null)
                        {
                            tmp_ea.m_PropList.Add(prop);
                        }
                    }
                }
                tmp_ea.RemoveUnused();
                b_modified = true;
            }
        }

        #endregion

        #region Edit-Grid2
        /// <summary>
        /// Always rebuilds grid 2 from scratch. It runs on each switch to the second tab and after
        /// an edit whose tag has Pos "2" or an unknown Pos.
        /// </summary>
        private void UpdateGrid2()
        {
            msGrid2.beginUpdate();
            MsGridUtils.Clear(msGrid2);
            MsGridUtils.SetDefault(msGrid2);
            MsGridUtils.Alternate(msGrid2, false);

            msGrid2.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");

            CGridColumnHeader cgch = new CGridColumnHeader();
            cgch.minWidth = 150;
            cgch.text = LangUtils.Translate("m_ctrl_EA_Wert");
            msGrid2.columnHeaders.Add(cgch);

            // ------------------
            uint uiBitmuster = tmp_ea.Kanaltyp.uiBitmuster;
            // The bit pattern picks the fixed rows. The first group gets the two substitute-text
            // rows from SetBinaryCell. The second group gets ProzMin, ProzMax, the process unit,
            // MbMin, MbMax and the range unit. Any other pattern gets no fixed rows, only the Pos
            // "2" properties below.
            switch (uiBitmuster)
            {
            case 0x00000001:
            case 0x00000800:
            case 0x80000001:
                SetBinaryCell(msGrid2);
                break;
            case 0x00000002:
            case 0x00000004:
            case 0x00000008:
            case 0x00000010:
            case 0x00000020:
            case 0x00000080:
            case 0x00000100:
            case 0x00000200:
            case 0x00000400:
            case 0x00001000:
            case 0x00002000:
            case 0x00004000:
            case 0x00008000:
            case 0x00010000:
            case 0x00020000:
            case 0x00040000:
            case 0x00080000:
            case 0x80000008:
            case 0x80000010:

                // Each row gets its own SaProzesswert built from tmp_ea.Prozesswert. Name is set
                // to the string EditProzesswerte switches on, and Wert to the matching bound.
                SaProzesswert prozwert = null;
                prozwert = new SaProzesswert(tmp_ea.Prozesswert);
                prozwert.Name = "ProzMin";
                prozwert.Bezeichnung = "m_ctrl_EA_Prozesswert_Min";
                prozwert.Wert = tmp_ea.Prozesswert.sMin;
                prozwert.MaxLen = "10";
                if (Globals.Online)
                    MsGridUtils.AddCell_RO(msGrid2, prozwert);
                else
                    MsGridUtils.AddCell(msGrid2, prozwert);


                prozwert = new SaProzesswert(tmp_ea.Prozesswert);
                prozwert.Name = "ProzMax";
                prozwert.Bezeichnung = "m_ctrl_EA_Prozesswert_Max";
                prozwert.Wert = tmp_ea.Prozesswert.sMax;
                prozwert.MaxLen = "10";
                if (Globals.Online)
                    MsGridUtils.AddCell_RO(msGrid2, prozwert);
                else
                    MsGridUtils.AddCell(msGrid2, prozwert);

                // Pattern 0x00000002 gets no process unit row here. SetDimCell also returns early
                // for it, so that type shows no unit rows at all.
                if (uiBitmuster != 0x00000002)
                {
                    // Prozesswert Einheit
                    prozwert = new SaProzesswert(tmp_ea.Prozesswert);
                    prozwert.Name = "ProzDim";
                    prozwert.Bezeichnung = "m_ctrl_EA_Prozesswert_Einheit";
                    prozwert.Wert = LangUtils.TranslateCond(tmp_ea.Prozesswert.sDim);
                    prozwert.Typ = "String";
                    prozwert.MaxLen = "10";
                    if (Globals.Online)
                        MsGridUtils.AddCell_RO(msGrid2, prozwert);
                    else
                    {
                        // Offline, the unit is editable unless the property's ChangeDim is "No",
                        // in which case its whole row is made read-only. Edits of this "ProzDim"
                        // row reach EditProzesswerte, which stores nothing for it.
                        CGridCell cell = MsGridUtils.AddCell(msGrid2, prozwert);
                        if (cell != null && cell.parentRow != null) //.setKeyColWidth verhindern
                        {
                            if (prozwert.ChangeDim == "No")
                                MsGridUtils.SetRO(cell.parentRow);
                        }
                    }
                }

                // Messbereich
                SaZahlenwert messbereich = null;
                // Built the same way as the process rows, with names "MbMin" and "MbMax" that
                // EditMessbereich switches on.
                messbereich = new SaZahlenwert(tmp_ea.Messbereich);
                messbereich.Name = "MbMin";
                messbereich.Bezeichnung = "m_ctrl_EA_Messbereich_Min";
                messbereich.Wert = tmp_ea.Messbereich.sMin;
                messbereich.MaxLen = "10";
                if (Globals.Online)
                    MsGridUtils.AddCell_RO(msGrid2, messbereich);
                else
                    MsGridUtils.AddCell(msGrid2, messbereich);


                messbereich = new SaZahlenwert(tmp_ea.Messbereich);
                messbereich.Name = "MbMax";
                messbereich.Bezeichnung = "m_ctrl_EA_Messbereich_Max";
                messbereich.Wert = tmp_ea.Messbereich.sMax;
                messbereich.MaxLen = "10";
                if (Globals.Online)
                    MsGridUtils.AddCell_RO(msGrid2, messbereich);
                else
                    MsGridUtils.AddCell(msGrid2, messbereich);

                // Appends the range unit row last, after both range bounds.
                SetDimCell(msGrid2);

                break;
            default:
                break;
            }

            // XP-08: die Komponenten ...
            foreach (SaProperty prop in tmp_ea.m_PropList)
            {
                SaZahlenwert zw = new SaZahlenwert(prop);

                string strPos = zw["Pos"];
                if (strPos != "2")
                    continue;

                // Properties named Text... are skipped here, because SetBinaryCell already shows
                // Text0 and Text1 as their own rows.
                if (zw.Name.StartsWith("Text"))  // kommt jetzt oben !
                {
                    continue;
                }

                string kanaltyp = tmp_ea.Kanaltyp.Wert;
                string strList = zw["Typlist"];

                // Uses the same Typlist filter as grid 1: a non-empty list must contain the
                // current Kanaltyp.Wert.
                if (strList != "")
                {
                    if (!StrUtil.IsInString(strList, kanaltyp, ','))
                    {
                        continue;
                    }
                }

                //------------------

                string strvalvorlage = zw["Vorlage"];
                // When Vorlage is "Messbereich", the property takes its template values from a
                // copy of a copy of the channel's measuring range. Any other Vorlage value is
                // ignored.
                SaZahlenwert vorlageZw = null;
                if (strvalvorlage != null)
                {
                    switch (strvalvorlage)
                    {
                        case "Messbereich":
                            vorlageZw = new SaZahlenwert(tmp_ea.Messbereich);
                            break;
                    }
                }
                if (vorlageZw != null)
                {
                    SaZahlenwert dummy = new SaZahlenwert(vorlageZw);
                    zw.CopyVorlage(dummy);
                }

                if (Globals.Online)
                {
                    MsGridUtils.AddCell_RO(msGrid2, zw);
                }
                else
                {
                    MsGridUtils.AddCell(msGrid2, zw);
                }
            } // for each (prop)

            msGrid2.rowHeadersWidth = 120;
            msGrid2.columnHeaders[0].minWidth = 100;
            msGrid2.columnHeaders[0].maxWidth = 300;
            MsGridUtils.OptimizeDataColumns(msGrid2);

            msGrid2.endUpdate();
        } // End - UpdateGrid2


        /// <summary>
        /// Appends the two substitute-text rows for the "off" and "on" texts. Labels come from the
        /// Text0/Text1 property descriptions when those exist, otherwise from the fixed defaults.
        /// Values start as "0" and "1" and are replaced by the translated stored texts.
        /// </summary>
        private void SetBinaryCell(CMSGrid grid)
        {
            SaProperty prop0 = tmp_ea.m_PropList["Text0"];
            SaProperty prop1 = tmp_ea.m_PropList["Text1"];

            string sbez0 = "Ersatztext AUS";
            string sbez1 = "Ersatztext EIN";
            string val0 = "0";
            string val1 = "1";

            // The form's local copies of the text lists are used through the translator interface.
            // When a translator is null, LangUtils.Translate with argument 2 is used instead.
            IErsatztexteTranslator tr0 = Ersatztexte_0;
            IErsatztexteTranslator tr1 = Ersatztexte_1;
            if (prop0 != null)
            {
                sbez0 = LangUtils.TranslateCond(prop0.Bezeichnung);
                if (tr0 != null)
                    val0 = tr0.GetTextFrom(prop0.Wert, null);
                else
                    val0 = LangUtils.Translate(prop0.Wert, 2);
            }
            if (prop1 != null)
            {
                sbez1 = LangUtils.TranslateCond(prop1.Bezeichnung);
                if (tr1 != null)
                    val1 = tr1.GetTextFrom(prop1.Wert, null);
                else
                    val1 = LangUtils.Translate(prop1.Wert, 2);
            }

            CGridRow row0 = new CGridRow(sbez0);
            CGridRow row1 = new CGridRow(sbez1);

            // Online, both rows are plain cells made read-only.
            if (Globals.Online)
            {
                CGridCell cell0 = MsGridUtils.AddCell(row0, val0);
                CGridCell cell1 = MsGridUtils.AddCell(row1, val1);

                MsGridUtils.SetRO(cell0);
                MsGridUtils.SetRO(cell1);
            }
            else
            {
                // Offline, each row gets a combo cell suggesting the known texts. The cell's tag
                // routes later edits to EditErsatztext. When the "ZS_ERSATZTEXT" character set
                // exists, it limits the allowed characters and the length.
                SaZeichensatzListe list = (SaZeichensatzListe)Globals.Zeichensaetze;
                SaZeichensatz zs = list["ZS_ERSATZTEXT"];

                CGridComboBoxCell comboCell = new CGridComboBoxCell();
                comboCell.autoCompleteMode = AutoCompleteMode.Suggest;
                comboCell.autoCompleteSource = AutoCompleteSource.ListItems;
                List<string> tmp_strList = (tr0 != null ? tr0.GetTranslatedErsatztexte(null) : LangUtils.Translate(Ersatztexte_0, 2) );

                // The suggestion list is sorted only when it has more than one entry.
                if (tmp_strList.Count > 1)
                    tmp_strList.Sort();

                MsGridUtils.SetComboBoxItems(comboCell, tmp_strList);

                comboCell.Value = val0;
                comboCell.listComboBox = false;
                comboCell.tag = "Text0";
                if (zs != null)
                {
                    comboCell.allowedChars = zs.ToCharArr();
                    comboCell.maxLength = zs.MaxLen;
                }
                row0.cells.Add(comboCell);

                comboCell = new CGridComboBoxCell();
                comboCell.autoCompleteMode = AutoCompleteMode.Suggest;
                comboCell.autoCompleteSource = AutoCompleteSource.ListItems;
                tmp_strList = (tr1 != null ? tr1.GetTranslatedErsatztexte(null) : LangUtils.Translate(Ersatztexte_1, 2));
                if (tmp_strList.Count > 1)
                    tmp_strList.Sort();

                MsGridUtils.SetComboBoxItems(comboCell, tmp_strList);

                comboCell.Value = val1;
                comboCell.listComboBox = false;
                comboCell.tag = "Text1";
                if (zs != null)
                {
                    comboCell.allowedChars = zs.ToCharArr();
                    comboCell.maxLength = zs.MaxLen;
                }
                row1.cells.Add(comboCell);
            }

            grid.rows.Add(row0);
            grid.rows.Add(row1);
        }

        /// <summary>
        /// Appends the measuring range unit row, except for bit pattern 0x00000002.
        /// </summary>
        private void SetDimCell(CMSGrid grid)
        {
            if (tmp_ea.Kanaltyp.uiBitmuster == 0x00000002)
                return;

            // Online, a read-only "MbDim" row is added and the method returns before any combo box
            // is built.
            if (Globals.Online)
            {
                SaZahlenwert prop0 = new SaZahlenwert(tmp_ea.Messbereich);
                prop0.Name = "MbDim";
                prop0.Bezeichnung = LangUtils.Translate("m_ctrl_EA_Messbereich_Einheit");
                prop0.Wert = LangUtils.TranslateCond(((SaZahlenwert)tmp_ea.Messbereich).sDim);
                prop0.Typ = "String";
                prop0.MaxLen = "10";

                if (Globals.Online)
                    MsGridUtils.AddCell_RO(msGrid2, prop0);
                else
                    MsGridUtils.AddCell(msGrid2, prop0);
                return;
            }

            // Offline, the row offers every known dimension from GetStringList(true). Its current
            // value is the translated sDim, and its "MbDim" tag routes edits to EditDimension.
            // When the "ZS_DIMENSION" character set exists, it limits the input.
            CGridRow row0 = new CGridRow(LangUtils.Translate("m_ctrl_EA_Messbereich_Einheit"));

            CGridComboBoxCell comboCell = new CGridComboBoxCell();
            comboCell.autoCompleteMode = AutoCompleteMode.Suggest;
            comboCell.autoCompleteSource = AutoCompleteSource.ListItems;
            SaDimensionListe list = Globals.DimensionList as SaDimensionListe;
            MsGridUtils.SetComboBoxItems(comboCell, list.GetStringList(true));

            string strval0 = LangUtils.TranslateCond(((SaZahlenwert)tmp_ea.Messbereich).sDim);
            comboCell.Value = strval0;
            comboCell.listComboBox = false;

            SaZeichensatzListe zlist = Globals.Zeichensaetze  as SaZeichensatzListe;
            SaZeichensatz zs = zlist["ZS_DIMENSION"];
            if (zs != null)
            { 
                comboCell.maxLength = zs.MaxLen;
                comboCell.allowedChars = zs.ToCharArr();
            }

            comboCell.tag = "MbDim";
            row0.cells.Add(comboCell);

            grid.rows.Add(row0);
        } // End - SetDimCell

        /// <summary>
        /// Returns false only for tags it does not handle, so the end-edit handler can try
        /// EditProzesswerte next. MbMin and MbMax are checked with TestBereich on a copy of the
        /// range. When accepted, the formatted text is stored in tmp_ea and the cell. When
        /// rejected, zw.Status is shown and the cell is reset to the old formatted text.
        /// </summary>
        private bool EditMessbereich(CGridCell cell)
        {
            string strtag = MsGridUtils.GetStrTag(cell);
            string wert = MsGridUtils.GetRawValue(cell);

            string new_txt = "";
            string old_txt = "";

            bool rc = true;

            switch (strtag)
            {
                case "MbMin":
                    SaZahlenwert zw = new SaZahlenwert((SaZahlenwert)tmp_ea.Messbereich);
                    zw.Name = "Min";
                    zw.Wert = ((SaZahlenwert)tmp_ea.Messbereich).sMin;
                    // Both old and new values go through zw.ToString(), so the stored text and the
                    // comparison below use the same formatting.
                    old_txt = zw.ToString();
                    zw.Wert = wert;
                    new_txt = zw.ToString();

                    if (zw.TestBereich() == 0)
                    {
                        b_modified = true;
                        ((SaZahlenwert)tmp_ea.Messbereich).sMin = new_txt;
                        MsGridUtils.SetValue(cell, new_txt);
                        break;
                    }

                    MessageBox.Show(zw.Status, LangUtils.TranslateCond("$Bereichsverletzung"));
                    MsGridUtils.SetValue(cell, old_txt);
                    // Resetting new_txt keeps the change test below from setting b_modified for a
                    // rejected value.
                    new_txt = old_txt;
                    break;
                case "MbMax":
                    zw = new SaZahlenwert((SaZahlenwert)tmp_ea.Messbereich);
                    zw.Name = "Max";
                    zw.Wert = ((SaZahlenwert)tmp_ea.Messbereich).sMax;
                    old_txt = zw.ToString();
                    zw.Wert = wert;
                    new_txt = zw.ToString();

                    if (zw.TestBereich() == 0)
                    {
                        b_modified = true;
                        ((SaZahlenwert)tmp_ea.Messbereich).sMax = new_txt;
                        MsGridUtils.SetValue(cell, new_txt);
                        break;
                    }

                    MessageBox.Show(zw.Status, LangUtils.TranslateCond("$Bereichsverletzung"));
                    MsGridUtils.SetValue(cell, old_txt);
                    new_txt = old_txt;
                    break;
                // Stores the display text directly as sDim. The end-edit handler sends "MbDim"
                // tags to EditDimension before calling this method, so this case is only reached
                // by other callers.
                case "MbDim":
                    new_txt = MsGridUtils.GetValue(cell);
                    old_txt = ((SaZahlenwert)tmp_ea.Messbereich).sDim;

                    // sDim-Dimension einzeln ermitteln, z. Z. keine weitere Prüfung ... andererseits ja auch nicht notwendig !
                    ((SaZahlenwert)tmp_ea.Messbereich).sDim = new_txt;
                    break;
                default:
                    rc = false;
                    break;
            }
            // Covers MbDim, the only case that does not set b_modified itself. For accepted bounds
            // the flag is already set.
            if (new_txt != old_txt)
            {
                b_modified = true;
            }

            return rc;
        }


        /// <summary>
        /// Mirrors EditMessbereich for the process value bounds ProzMin and ProzMax. It returns
        /// false only for unknown tags.
        /// </summary>
        private bool EditProzesswerte(CGridCell cell)
        {
            string strtag = MsGridUtils.GetStrTag(cell);
            string wert = MsGridUtils.GetRawValue(cell);

            string new_txt = "";
            string old_txt = "";

            bool rc = true;
            switch (strtag)
            {
                case "ProzMin":
                    SaZahlenwert zw = new SaZahlenwert((SaZahlenwert)tmp_ea.Prozesswert);
                    zw.Name = "Min";
                    zw.Wert = tmp_ea.Prozesswert.sMin;
                    old_txt = zw.ToString();
                    zw.Wert = wert;
                    new_txt = zw.ToString();

                    if (zw.TestBereich() == 0)
                    {
                        b_modified = true;
                        tmp_ea.Prozesswert.sMin = new_txt;
                        MsGridUtils.SetValue(cell, new_txt);
                        break;
                    }

                    MessageBox.Show(zw.Status, LangUtils.TranslateCond("$Bereichsverletzung"));
                    MsGridUtils.SetValue(cell, old_txt);
                    new_txt = old_txt;
                    break;
                case "ProzMax":
                    zw = new SaZahlenwert((SaZahlenwert)tmp_ea.Prozesswert);
                    zw.Name = "Max";
                    zw.Wert = tmp_ea.Prozesswert.sMax;
                    old_txt = zw.ToString();
                    zw.Wert = wert;
                    new_txt = zw.ToString();

                    if (zw.TestBereich() == 0)
                    {
                        b_modified = true;
                        tmp_ea.Prozesswert.sMax = new_txt;
                        MsGridUtils.SetValue(cell, new_txt);
                        break;
                    }

                    MessageBox.Show(zw.Status, LangUtils.TranslateCond("$Bereichsverletzung"));
                    MsGridUtils.SetValue(cell, old_txt);
                    new_txt = old_txt;
                    break;
                // "ProzDim" is claimed (returns true) without storing anything, so a unit edit
                // from grid 2 ends here and does not fall through to EditProperty.
                case "ProzDim":
                    new_txt = old_txt = "";
                    rc = true;
                    break;  // gibt's nicht !
                default:
                    new_txt = old_txt = "";
                    rc = false;
                    break;
            }
            if (new_txt != old_txt)
            {
                b_modified = true;
            }
            return (rc);
        }

        /// <summary>
        /// Handles edits of the Text0 and Text1 combo cells; other tags are ignored. The changes go
        /// into the form's copies Ersatztexte_0/1 and into tmp_ea. SaveData later writes them to
        /// the globals.
        /// </summary>
        private void EditErsatztext(CGridCell cell)
        {
            string strtag = MsGridUtils.GetStrTag(cell);

            string strvaltxt = "";
            string strval = "";

            if (strtag == "Text0")
            {
                IErsatztexteTranslator tr = Ersatztexte_0;
                strvaltxt = MsGridUtils.GetValue(cell);
                strval = tmp_ea.m_PropList.GetValue("Text0");
                // Compares the cell text with the translated form of the stored value. Only a real
                // change continues.
                strval = tr != null ? tr.GetTextFrom(strval, null) : Ersatztexte_0.TranslateItem(strval);
                if (strval == strvaltxt)
                    return;

                // AddTranslatedValue returns the value stored in the property for the entered
                // text. Translating it back gives the display text again. When the two differ, the
                // combo list is updated with the pair.
                string neu_strval = tr != null ? tr.AddTranslatedValue(strvaltxt) : Ersatztexte_0.AddTranslatedValue(strvaltxt);
                strvaltxt = tr != null ? tr.GetTextFrom(neu_strval, null) : Ersatztexte_0.TranslateItem(neu_strval);
                if (neu_strval != strvaltxt)
                    FuncErsatztexte.UpdateStringListComboBox(neu_strval, strvaltxt, cell);

                tmp_ea.m_PropList.SetValue("Text0", neu_strval);
                b_modified = true;
                MsGridUtils.OptimizeDataColumns(msGrid2);
            }
            else if (strtag == "Text1")
            {
                IErsatztexteTranslator tr = Ersatztexte_1;
                strvaltxt = MsGridUtils.GetValue(cell);
                strval = tmp_ea.m_PropList.GetValue("Text1");
                strval = tr != null ? tr.GetTextFrom(strval, null) : Ersatztexte_1.TranslateItem(strval);
                if (strval == strvaltxt)
                    return;

                string neu_strval = tr != null ? tr.AddTranslatedValue(strvaltxt) : Ersatztexte_1.AddTranslatedValue(strvaltxt);
                strvaltxt = tr != null ? tr.GetTextFrom(neu_strval, null) : Ersatztexte_1.TranslateItem(neu_strval);
                if (neu_strval != strvaltxt)
                    FuncErsatztexte.UpdateStringListComboBox(neu_strval, strvaltxt, cell);

                tmp_ea.m_PropList.SetValue("Text1", neu_strval);
                b_modified = true;
                MsGridUtils.OptimizeDataColumns(msGrid2);
            }
            return;
        }

        /// <summary>
        /// Compares the cell text with the raw stored sDim. A known dimension is stored as its
        /// RawString.
        /// </summary>
        private void EditDimension(CGridCell cell)
        {
            string strvaltxt = MsGridUtils.GetValue(cell);
            string strval = ((SaZahlenwert)tmp_ea.Messbereich).sDim;
            if (strvaltxt == strval)
                return;

            SaDimensionListe list = Globals.DimensionList  as SaDimensionListe;
            SaDimension dim = null;
            if ((dim = list.Find(strvaltxt)) != null)
            {
               ((SaZahlenwert)tmp_ea.Messbereich).sDim = dim.RawString();
            }
            else
            {
                // For an unknown text, a user dimension is created. Its ID comes from IdMgr, and
                // its BACnetID keeps the low 24 bits of that ID. For example, ID 0x01000005 gives
                // BACnetID 5. The new dimension is added to the global list right away, before any
                // save, and sDim stores its ToString form.
                GrafPro.DbUtils.IdMgr mgr = (GrafPro.DbUtils.IdMgr)Globals.IdMgr;
                uint zaehler =  mgr.GetId(IDKenner.DIMENSIONSLISTE);
                dim = new SaDimension();
                dim.ID = zaehler;
                dim.BACnetID = (int)(zaehler & 0xffffff);
                dim.Text = strvaltxt;
                dim.Specification = "User";
                ((SaZahlenwert)tmp_ea.Messbereich).sDim = dim.ToString();

                list.Add(dim); 
            }
            // Set in both branches, including when a known dimension is chosen.
            b_modified = true;
        }

        #endregion
    }
}
