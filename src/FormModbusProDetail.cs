/*
 * Shows a ModbusConfigPro in a modal dialog with two tabbed grids and writes the edits back when
 * OK is pressed. The caller must assign ModbusConfig before the form loads, because Load reads
 * config straight away. Load builds grid 1 from plain config fields and grid 2 from config.Geraet.
 * Grid 2 draws on the Dpkt file, the Check-Dpkt node and five cached SaProperty objects for the
 * tooltip, the GeraetInfo and three symbols. SaveData copies cell text back and raises m_bModified
 * or m_bXmlModified, which IsModified reports. Clicking a file cell opens a file dialog, copies
 * the chosen file into the source or symbol folder and, for a new device description, reloads
 * config.Geraet and rebuilds grid 2.
 */
#region Using Directives

using System.Xml;
using System.IO;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.MSGrid;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.HwUtils;
#endregion

namespace IXRIRIO.GrafPro.HwForms
{
	/// <summary>
	/// SaveData writes grid-2 values into the five cached SaProperty fields, not into the per-row
	/// SaProperty objects that UpdateGrid2 builds only for display.
	/// </summary>
	public class FormModbusProDetail : System.Windows.Forms.Form
	{
		#region Construction and Destruction

		public FormModbusProDetail()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Set by SearchResourceFile to the clicked row and cell, and reset to null when a click
		/// hits no cell.
		/// </summary>
		private CGridRow selRow = null;
		private CGridCell selCell = null;

		/// <summary>
		/// Every method dereferences config without a null check, so it must be set through
		/// ModbusConfig before Load runs.
		/// </summary>
		private ModbusConfigPro config = null;
        /// <summary>
        /// These five fields are fetched from config.Geraet on the first UpdateGrid2 call and kept
        /// after that. SearchResourceFile sets them back to null before it reloads Geraet, so the
        /// next UpdateGrid2 fetches them again.
        /// </summary>
        private SaProperty pTooltip = null;
        private SaProperty pGeraetInfo = null;
        private SaProperty pAusfallSymbol = null;
        private SaProperty pWarnSymbol = null;
        private SaProperty pPauseSymbol = null;

        /// <summary>
        /// Each Init method runs before its Update method. Init clears the grid and sets its
        /// columns, while Update only replaces the rows.
        /// </summary>
        private void FormModbusProDetail_Load(object sender, EventArgs e)
        {
  			this.Text = LangUtils.Translate("ModbusPro.DetailsDlgCaption");
			tabPage1.Text = LangUtils.Translate("ModbusPro.TabEinstellungenAllgemein");
			tabPage2.Text = LangUtils.Translate("ModbusPro.TabEinstellungenXml");

            #region DEBUG
            string path = config.SrcPath;
            string fileHWxxxx = config.SrcPath + @"\" + config.XmlFile;
            #endregion

            InitGrid();
            UpdateGrid();
            InitGrid2();
            UpdateGrid2();

        }

		/// <summary>
		/// Grid 1 has a single value column, at cell index 0. The translated labels sit in the
		/// 160-pixel row headers.
		/// </summary>
		private void InitGrid()
		{
			msGrid1.beginUpdate();
			MsGridUtils.Clear(msGrid1);
			MsGridUtils.SetDefault(msGrid1);
			MsGridUtils.Alternate(msGrid1, false);

			msGrid1.Text = LangUtils.Translate("DLG_GRID_BEZEICHNUNG");

			CGridColumnHeader ch1 = new CGridColumnHeader(LangUtils.Translate("DLG_GRID_WERT"));
			msGrid1.rowHeadersWidth = 160;
			ch1.minWidth			= 160;

			msGrid1.columnHeaders.Add(ch1);

			msGrid1.endUpdate();
		}

		/// <summary>
		/// Builds eight SaProperty entries from config fields, each keyed by a resource name that
		/// doubles as the translation key. Each row is tagged with its SaProperty so SaveData and
		/// SearchResourceFile can find the config field by prop.Name.
		/// </summary>
		private void UpdateGrid()
		{
            SaPropertyList list = new SaPropertyList();

            // Übersetzer suchen von Bezeichnung zu Property.Name
            list.Add(new SaProperty("ModbusPro.Geraetetyp", LangUtils.Translate("ModbusPro.Geraetetyp"), config.GeraeteTyp));
            list.Add(new SaProperty("ModbusPro.Bezeichnung", LangUtils.Translate("ModbusPro.Bezeichnung"), config.Bezeichnung));
            list.Add(new SaProperty("ModbusPro.Geraetebeschreibung", LangUtils.Translate("ModbusPro.Geraetebeschreibung"), config.XmlFile));
            list.Add(new SaProperty("ModbusPro.Geraetebild", LangUtils.Translate("ModbusPro.Geraetebild"), config.ImageFile));
            list.Add(new SaProperty("ModbusPro.Geraetesymbol", LangUtils.Translate("ModbusPro.Geraetesymbol"), config.SymbolFile));
            list.Add(new SaProperty("ModbusPro.Fehlersymbol", LangUtils.Translate("ModbusPro.Fehlersymbol"), config.FehlerSymbolFile));
            list.Add(new SaProperty("ModbusPro.Ausfallsymbol", LangUtils.Translate("ModbusPro.Ausfallsymbol"), config.AusfallSymbolFile));
            list.Add(new SaProperty("ModbusPro.Sperrsymbol", LangUtils.Translate("ModbusPro.Sperrsymbol"), config.SperrSymbolFile));

            // Removes the rows but keeps the column set up by InitGrid, so this method can run
            // again.
            MsGridUtils.ClearData(msGrid1);

            foreach (SaProperty prop in list)
            {
                CGridRow row = new CGridRow(prop.Bezeichnung);
                CGridTextCell cell = new CGridTextCell(prop.Wert);

                row.tag = prop;

                SaZahlenwert zw = null;
                switch (prop.Name)
                {
                    // Only these two rows get the "Change" and "Typ" items and a SaZahlenwert
                    // cell. Every other row gets a plain cell holding prop.Wert.
                    case "ModbusPro.Geraetetyp":
                    case "ModbusPro.Bezeichnung":
                        // The items must be on prop before SaZahlenwert is built from it.
                        prop.Items.Add(new SaPropertyItem("Change", "Yes"));
                        prop.Items.Add(new SaPropertyItem("Typ", "String"));
                        zw = new SaZahlenwert(prop);
                        MsGridUtils.AddCell(row, zw);
                        break;
					case "ModbusPro.Check-Dpkt":
                        XmlNode node = config.Geraet.CheckDPNode;
                        SaProperty nodeProp = null;
                        if (node != null) nodeProp = new SaProperty(node);
                        if (nodeProp != null) zw = new SaZahlenwert(nodeProp);
                        if (zw != null) MsGridUtils.AddCell(row, zw);
                        break;
                    default:
						MsGridUtils.AddCell(row, prop.Wert);
                        break;
                }

                msGrid1.rows.Add(row);
            }

			// Runs after all rows exist, so the widths are fitted to the real contents.
			msGrid1.optimizeColumnWidthsToFitScreen();
        }
 
        /// <summary>
        /// Three columns are set up here. SaveData and the grid-2 mouse handlers rely on cells[0]
        /// and cells[1] holding the numeric pair and cells[2] holding the value or file name.
        /// </summary>
        private void InitGrid2()
        {
			msGrid2.beginUpdate();
			MsGridUtils.Clear(msGrid2);
			MsGridUtils.SetDefault(msGrid2);
			MsGridUtils.Alternate(msGrid2, false);

			msGrid2.Text = LangUtils.Translate("DLG_GRID_BEZEICHNUNG");
            #region Spalten setzen
            CGridColumnHeader ch1 = new CGridColumnHeader(LangUtils.Translate("ModbusPro.PosX-Breite"));
            CGridColumnHeader ch2 = new CGridColumnHeader(LangUtils.Translate("ModbusPro.PosY-Hoehe"));
            CGridColumnHeader ch3 = new CGridColumnHeader(LangUtils.Translate("ModbusPro.Wert-Datei"));

            msGrid2.rowHeadersWidth = 200;
            ch1.minWidth    = 160;
            ch2.minWidth    = 160;
            ch3.minWidth    = 160;

            msGrid2.columnHeaders.Add(ch1);
            msGrid2.columnHeaders.Add(ch2);
            msGrid2.columnHeaders.Add(ch3);
			msGrid2.endUpdate();
            #endregion
        }

		/// <summary>
		/// Adds seven rows in a fixed order: Datenpunktbeschreibung, Check-Dpkt, Tooltip,
		/// GeraetInfo and the three symbol rows. Every row gets exactly three cells, so the
		/// cells[0..2] indexes in SaveData always exist. Only the first row's tag is a SaProperty;
		/// the others are tagged with their name string.
		/// </summary>
		private void UpdateGrid2()
		{
			// The fields are refreshed only when null, so calling this again without a reset shows
			// the same cached objects.
			if (pTooltip == null) pTooltip = config.Geraet.Tooltip;
			if (pGeraetInfo == null) pGeraetInfo = config.Geraet.GeraetInfo;
			if (pAusfallSymbol == null) pAusfallSymbol = config.Geraet.AusfallSymbol;
			if (pWarnSymbol == null) pWarnSymbol = config.Geraet.WarnSymbol;
			if (pPauseSymbol == null) pPauseSymbol = config.Geraet.PauseSymbol;

            MsGridUtils.ClearData(msGrid2);

            CGridRow row;
            CGridCell cell;

            SaProperty p = new SaProperty("ModbusPro.Datenpunktbeschreibung", LangUtils.Translate("ModbusPro.Datenpunktbeschreibung"), config.DpktFile);
            row = new CGridRow(p.Bezeichnung);
            row.tag = p;
            // The two numeric cells are read-only and empty here. Only cells[2] holds the file
            // name that SaveData reads.
            MsGridUtils.AddCell_RO(row, "");
            MsGridUtils.AddCell_RO(row, "");
            cell = MsGridUtils.AddCell(row, p.Wert);
            msGrid2.rows.Add(row);

            row = new CGridRow(LangUtils.Translate("ModbusPro.Check-Dpkt"));
            row.tag = "ModbusPro.Check-Dpkt";
            MsGridUtils.AddCell_RO(row, "");
            MsGridUtils.AddCell_RO(row, "");
            
            SaZahlenwert zw;
            // If the node is missing, an empty editable cell is added. SaveData then reads "" from
            // cells[2] and compares it with config.CheckDpkt.
            XmlNode node = config.Geraet.CheckDPNode;
            SaProperty nodeProp = null;
            if (node != null) nodeProp = new SaProperty(node);
            if (nodeProp != null) zw = new SaZahlenwert(nodeProp); else zw = null;
            if (zw != null) MsGridUtils.AddCell(row, zw);
            else MsGridUtils.AddCell(row, "");
            msGrid2.rows.Add(row);

            row = new CGridRow(LangUtils.Translate("ModbusPro.Tooltip"));
            row.tag = "ModbusPro.Tooltip";
            // The tooltip row maps item "B" to cells[0] and "H" to cells[1]. Its cells[2] stays
            // read-only, and SaveData does not save it for this row.
            if (pTooltip != null)
            {
                // B Breite
                p = new SaProperty("ModbusPro.Tooltip");			// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
                p.Wert = pTooltip.GetItemString("B");
                p.Items.Add(new SaPropertyItem("Change", "Yes"));
                p.Items.Add(new SaPropertyItem("Typ", "Num"));
                zw = new SaZahlenwert(p);
                MsGridUtils.AddCell(row, zw);
                // H Höhe
                p = new SaProperty("ModbusPro.Tooltip");			// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
                p.Wert = pTooltip.GetItemString("H");
                p.Items.Add(new SaPropertyItem("Change", "Yes"));
                p.Items.Add(new SaPropertyItem("Typ", "Num"));
                zw = new SaZahlenwert(p);
                MsGridUtils.AddCell(row, zw);
                // Wert
                MsGridUtils.AddCell_RO(row, "");
            }
            else
            {
                // These default texts are shown only when there is no tooltip property.
                // SavePropertyItem returns early for a null pTooltip, so they are never stored.
                MsGridUtils.AddCell(row, "334");
                MsGridUtils.AddCell(row, "234");
                MsGridUtils.AddCell_RO(row, "");
            }
            msGrid2.rows.Add(row);

            row = new CGridRow(LangUtils.Translate("ModbusPro.GeraetInfo"));
            row.tag = "ModbusPro.GeraetInfo";
            // GeraetInfo maps items "X" and "Y" to cells[0] and cells[1] and has no file name.
            if (pGeraetInfo != null)
            {
                // X Abstand
                p = new SaProperty("ModbusPro.GeraetInfo");			// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
                p.Wert = pGeraetInfo.GetItemString("X");
                p.Items.Add(new SaPropertyItem("Change", "Yes"));
                p.Items.Add(new SaPropertyItem("Typ", "Num"));
                zw = new SaZahlenwert(p);
                MsGridUtils.AddCell(row, zw);
                // Y Abstand
                p = new SaProperty("ModbusPro.GeraetInfo");			// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
                p.Wert = pGeraetInfo.GetItemString("Y");
                p.Items.Add(new SaPropertyItem("Change", "Yes"));
                p.Items.Add(new SaPropertyItem("Typ", "Num"));
                zw = new SaZahlenwert(p);
                MsGridUtils.AddCell(row, zw);
                // Wert
                MsGridUtils.AddCell_RO(row, "");
            }
            else
            {
                MsGridUtils.AddCell(row, "");
                MsGridUtils.AddCell(row, "");
                MsGridUtils.AddCell_RO(row, "");
            }
            msGrid2.rows.Add(row);

            row = new CGridRow(LangUtils.Translate("ModbusPro.AusfallSymbol_24"));
            row.tag = "ModbusPro.AusfallSymbol_24";
            // Each symbol row maps "X" and "Y" to cells[0] and cells[1] and shows the property's
            // Wert as an editable file name in cells[2]. SaveData writes that cell back as item
            // "Wert".
            if (pAusfallSymbol != null)
            {
                // X Abstand
                p = new SaProperty("ModbusPro.AusfallSymbol_24");			// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
                p.Wert = pAusfallSymbol.GetItemString("X");
                p.Items.Add(new SaPropertyItem("Change", "Yes"));
                p.Items.Add(new SaPropertyItem("Typ", "Num"));
                zw = new SaZahlenwert(p);
                MsGridUtils.AddCell(row, zw);
                // Y Abstand
                p = new SaProperty("ModbusPro.AusfallSymbol_24");			// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
                p.Wert = pAusfallSymbol.GetItemString("Y");
                p.Items.Add(new SaPropertyItem("Change", "Yes"));
                p.Items.Add(new SaPropertyItem("Typ", "Num"));
                zw = new SaZahlenwert(p);
                MsGridUtils.AddCell(row, zw);
				// dateiname
				p = new SaProperty("ModbusPro.AusfallSymbol_24", "Bez", pAusfallSymbol.Wert);	// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
                MsGridUtils.AddCell(row, p.Wert);
            }
            else
            {
                // With no symbol property the empty cells can still be typed into, but
                // SavePropertyItem ignores them because the cached property is null.
                MsGridUtils.AddCell(row, "");
                MsGridUtils.AddCell(row, "");
                MsGridUtils.AddCell_RO(row, "");
            }
            msGrid2.rows.Add(row);

            row = new CGridRow(LangUtils.Translate("ModbusPro.WarnSymbol_24"));
            row.tag = "ModbusPro.WarnSymbol_24";
            // Same three-cell layout as the AusfallSymbol row, built from pWarnSymbol.
            if (pWarnSymbol != null)
            {
                // X Abstand
                p = new SaProperty("ModbusPro.WarnSymbol_24");				// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
                p.Wert = pWarnSymbol.GetItemString("X");
                p.Items.Add(new SaPropertyItem("Change", "Yes"));
                p.Items.Add(new SaPropertyItem("Typ", "Num"));
                zw = new SaZahlenwert(p);
                MsGridUtils.AddCell(row, zw);
                // Y Abstand
                p = new SaProperty("ModbusPro.WarnSymbol_24");				// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
				p.Wert = pWarnSymbol.GetItemString("Y");
                p.Items.Add(new SaPropertyItem("Change", "Yes"));
                p.Items.Add(new SaPropertyItem("Typ", "Num"));
                zw = new SaZahlenwert(p);
                MsGridUtils.AddCell(row, zw);
				// dateiname
				p = new SaProperty("ModbusPro.WarnSymbol_24", "Bez", pWarnSymbol.Wert);		// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
                MsGridUtils.AddCell(row, p.Wert);
            }
            else
            {
                MsGridUtils.AddCell(row, "");
                MsGridUtils.AddCell(row, "");
                MsGridUtils.AddCell_RO(row, "");
            }
            msGrid2.rows.Add(row);

            row = new CGridRow(LangUtils.Translate("ModbusPro.PauseSymbol_24"));
            row.tag = "ModbusPro.PauseSymbol_24";
            // Same three-cell layout as the AusfallSymbol row, built from pPauseSymbol.
            if (pPauseSymbol != null)
            {
                // X Abstand
                p = new SaProperty("ModbusPro.PauseSymbol_24");				// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
				p.Wert = pPauseSymbol.GetItemString("X");
                p.Items.Add(new SaPropertyItem("Change", "Yes"));
                p.Items.Add(new SaPropertyItem("Typ", "Num"));
                zw = new SaZahlenwert(p);
                MsGridUtils.AddCell(row, zw);
                // Y Abstand
                p = new SaProperty("ModbusPro.PauseSymbol_24");				// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
				p.Wert = pPauseSymbol.GetItemString("Y");
                p.Items.Add(new SaPropertyItem("Change", "Yes"));
                p.Items.Add(new SaPropertyItem("Typ", "Num"));
                zw = new SaZahlenwert(p);
                MsGridUtils.AddCell(row, zw);
				// dateiname
				p = new SaProperty("ModbusPro.PauseSymbol_24", "Bez", pPauseSymbol.Wert);	// Anpassung Renaming der Property gemäß dem Namen des Steuerelements
                MsGridUtils.AddCell(row, p.Wert);
            }
            else
            {
                MsGridUtils.AddCell(row, "");
                MsGridUtils.AddCell(row, "");
                MsGridUtils.AddCell_RO(row, "");
            }
            msGrid2.rows.Add(row);

			msGrid2.optimizeColumnWidthsToFitScreen();
        }

       /// <summary>
       /// Assign this before Show or ShowDialog. The form keeps the reference and edits that object
       /// in place.
       /// </summary>
       public ModbusConfigPro ModbusConfig
        {
            get
            {
                return this.config;
            }
            set
            {
                config = value;
            }
        }

        /// <summary>
        /// The flags live on config, so this is also true if they were already set before the
        /// dialog opened. The shown code only ever sets them to true.
        /// </summary>
        public bool IsModified
        {
            get
            {
				return (config.m_bModified || config.m_bXmlModified);
            }
        }

		/// <summary>
		/// Writes grid 1 into the config fields, then grid 2 into config and the cached SaProperty
		/// objects. Each row is matched by its tag name, not by its position.
		/// </summary>
		private void SaveData()
		{
			string oldWert = "";
			string newWert = "";

			#region Grid 1
			foreach (CGridRow row in msGrid1.rows)
			{
				// Grid 1 has only one value column, so the edited text is always in cells[0].
				newWert = MsGridUtils.GetRawValue(row.cells[0]);
				// Every grid-1 row is tagged with a SaProperty by UpdateGrid, so this cast holds.
				SaProperty prop = (SaProperty)row.tag;

				switch (prop.Name)
				{
					case "ModbusPro.Geraetetyp":
						oldWert = config.GeraeteTyp;
						config.GeraeteTyp = newWert;
						break;
					case "ModbusPro.Bezeichnung":
						oldWert = config.Bezeichnung;
						config.Bezeichnung = newWert;
						break;
					case "ModbusPro.Geraetebeschreibung":
						oldWert = config.XmlFile;
						config.XmlFile = newWert;
						break;
					case "ModbusPro.Geraetebild":
						oldWert = config.ImageFile;
						config.ImageFile = newWert;
						break;
					case "ModbusPro.Geraetesymbol":
						oldWert = config.SymbolFile;
						config.SymbolFile = newWert;
						break;
					case "ModbusPro.Fehlersymbol":
						oldWert = config.FehlerSymbolFile;
						config.FehlerSymbolFile = newWert;
						break;
					case "ModbusPro.Ausfallsymbol":
						oldWert = config.AusfallSymbolFile;
						config.AusfallSymbolFile = newWert;
						break;
					case "ModbusPro.Sperrsymbol":
						oldWert = config.SperrSymbolFile;
						config.SperrSymbolFile = newWert;
						break;
				}
				// The comparison is an ordinal, case-sensitive string compare. For example,
				// changing "HW01.xml" to "hw01.xml" sets m_bModified.
				if (newWert != oldWert)  config.m_bModified = true;
			}
			#endregion

			#region Grid 2
			// Rows are matched by tag name. A string tag and a SaProperty tag both resolve to a
			// name, and an unmatched name does nothing.
			foreach (CGridRow row in msGrid2.rows)
			{
				string sName = "";

				if (row.tag != null)
				{
					if (row.tag is SaProperty) sName = ((SaProperty)row.tag).Name;
					else if (row.tag is string) sName = (string)row.tag;
				}

                if (sName == "")
                {
                }
				else

					switch (sName)
					{
						case "ModbusPro.Datenpunktbeschreibung":
							newWert = MsGridUtils.GetRawValue(row.cells[2]);
							oldWert = config.DpktFile;
							if (newWert != oldWert)
							{
								// The chained assignment sets both flags together, because these
								// two values belong to the XML settings.
								config.m_bXmlModified = config.m_bModified = true;
							}
							// The value is assigned even when it is unchanged; only the flags
							// depend on the comparison.
							config.DpktFile = newWert;
							break;
						case "ModbusPro.Check-Dpkt":
							newWert = MsGridUtils.GetRawValue(row.cells[2]);
                            oldWert = config.CheckDpkt;
							if (newWert != oldWert)
							{
								config.m_bXmlModified = config.m_bModified = true;
							}
							config.CheckDpkt = newWert;
							break;
						// The tooltip saves only its two numeric cells. The symbol rows below also
						// save cells[2] into their "Wert" item.
						case "ModbusPro.Tooltip":
                            SavePropertyItem(pTooltip, "B", row.cells[0]);
                            SavePropertyItem(pTooltip, "H", row.cells[1]);
							break;
						case "ModbusPro.GeraetInfo":
							SavePropertyItem(pGeraetInfo, "X", row.cells[0]);
							SavePropertyItem(pGeraetInfo, "Y", row.cells[1]);
							break;
						case "ModbusPro.AusfallSymbol_24":
							SavePropertyItem(pAusfallSymbol, "X", row.cells[0]);
							SavePropertyItem(pAusfallSymbol, "Y", row.cells[1]);
							SavePropertyItem(pAusfallSymbol, "Wert", row.cells[2]);
							break;
						case "ModbusPro.WarnSymbol_24":
							SavePropertyItem(pWarnSymbol, "X", row.cells[0]);
							SavePropertyItem(pWarnSymbol, "Y", row.cells[1]);
							SavePropertyItem(pWarnSymbol, "Wert", row.cells[2]);
							break;
						case "ModbusPro.PauseSymbol_24":
							SavePropertyItem(pPauseSymbol, "X", row.cells[0]);
							SavePropertyItem(pPauseSymbol, "Y", row.cells[1]);
							SavePropertyItem(pPauseSymbol, "Wert", row.cells[2]);
							break;
					}
			}
			#endregion
		}

        /// <summary>
        /// Does nothing when prop is null, which covers rows drawn with defaults or empty cells.
        /// Otherwise it compares the raw cell text with the current item value, sets both flags on
        /// a change, and always writes the value back. For example, item "X" = "10" with cell text
        /// "12" sets both flags and makes X "12".
        /// </summary>
        private void SavePropertyItem(SaProperty prop, string itemName, 
            CGridCell cell)
        {
            if (prop == null) return;
            string newWert = MsGridUtils.GetRawValue(cell);
            string oldWert = prop.GetItemValue(itemName);
			if(newWert != oldWert) config.m_bModified = config.m_bXmlModified = true;
            prop.SetItemValue(itemName, newWert);
        }

		/// <summary>
		/// SaveData has to run before Close while the grids still hold the edited cells.
		/// </summary>
		private void m_ctrlOKButton_Click(object sender, EventArgs e)
		{
			SaveData();
			this.Close();
		}

		/// <summary>
		/// Closes without SaveData. Changes SearchResourceFile already made stay in config, namely
		/// a new XmlFile, the reloaded Geraet and the copied files.
		/// </summary>
		private void m_ctrlCancelButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		#endregion
        /// <summary>
        /// A double-click on any grid-1 cell starts the file search.
        /// </summary>
        private void msGrid1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			SearchResourceFile(sender, e);
		}

		/// <summary>
		/// A single click on grid 1 starts the search only for the right button.
		/// </summary>
		private void msGrid1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right) return;
			SearchResourceFile(sender, e);
		}

		private void msGrid1_beginCellEdit(object sender, CancelEventArgs e)
		{
		}

		private void msGrid1_endCellEdit(object sender, CancelEventArgs e)
		{
		}

		/// <summary>
		/// Finds the clicked cell and resolves its property name, which selects the dialog title,
		/// filter and starting folder. It then shows an OpenFileDialog prefilled with the current
		/// cell text and copies the chosen file into that folder if it lives elsewhere. Only the
		/// bare file name is written to the cell. Choosing a different device description also
		/// reloads config.Geraet and rebuilds grid 2.
		/// </summary>
		private void SearchResourceFile(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!(sender is CMSGrid)) return;
            CMSGrid grid = (CMSGrid)sender;

            int iRowIndex = -1;
            int iColIndex = -1;

            // The out indexes come back negative when the click misses a cell.
            int iFound = MsGridUtils.GetRowCellIndex(grid, e, out iRowIndex, out iColIndex);

            if (iRowIndex < 0 || iColIndex < 0)
            {
                selRow = null;
                selCell = null;
            }
            else
            {
                selRow = grid.rows[iRowIndex];
                selCell = selRow.cells[iColIndex];

                SaProperty prop = null;
                // Grid-1 rows always carry a SaProperty. A grid-2 string tag is wrapped in a new
                // SaProperty of that name so both grids share the switch below.
                if (selRow.tag is SaProperty)
                {                
					prop = (SaProperty)selRow.tag;
                }
                else
                {
                    // der 2. Grid hat eventuell 'strings' als Tags
					if (grid != msGrid2) return;
                    if (selRow.tag is string)  prop = new SaProperty((string)selRow.tag); 
                }
                if (prop == null) return;

                string title = "";
                string filter = "";
				string initDir = "";
				bool bStart = false;

                // Geraetetyp, Check-Dpkt and any name not listed, such as Bezeichnung, Tooltip or
                // GeraetInfo, return without opening a dialog.
                switch (prop.Name)
                {
					case "ModbusPro.Geraetetyp":
						return;
					case "ModbusPro.Geraetebeschreibung":
						title = LangUtils.Translate("ModbusPro.DlgGeraetebeschreibung");
						initDir = config.SrcPath;
						// The filter takes the form "label|pattern", which limits device
						// descriptions to HW*.xml files in config.SrcPath.
						filter = LangUtils.Translate("ModbusPro.Geraetebeschreibung") + " (*.xml)" + @"|HW*.xml";
						bStart = true;
						break;
					case "ModbusPro.Datenpunktbeschreibung":
						title = LangUtils.Translate("ModbusPro.DlgDatenpunktbeschreibung");
						initDir = config.SrcPath;
						filter = LangUtils.Translate("ModbusPro.Datenpunktbeschreibung") + " (*.xml)" + @"|MOD*.xml";
						bStart = true;
						break;
					case "ModbusPro.Check-Dpkt":
						return;
					case "ModbusPro.Geraetebild":
					case "ModbusPro.Geraetesymbol":
					case "ModbusPro.Fehlersymbol":
					case "ModbusPro.Ausfallsymbol":
					case "ModbusPro.Sperrsymbol":
					case "ModbusPro.AusfallSymbol_24":
					case "ModbusPro.WarnSymbol_24":
					case "ModbusPro.PauseSymbol_24":
						title = LangUtils.Translate("ModbusPro.DlgGrafik");
						// All image rows of both grids start in the SymbolPfad subfolder of
						// SrcPath, and that is also where outside files are copied.
						initDir = Path.Combine(config.SrcPath, config.SymbolPfad);
						filter = LangUtils.Translate(prop.Name) + " (*.jpg; *.png; *.bmp; *.gif; *.wmf)" + @"|*.jpg;*.png;*.bmp;*.gif;*.wmf";
						bStart = true;
						break;
					default:
						return;
                }

				if (!bStart) return;

				OpenFileDialog dlg = new OpenFileDialog();
				DialogResult answer = System.Windows.Forms.DialogResult.No;

				dlg.Title			= title;
				dlg.Filter			= filter;
				dlg.FilterIndex		= 1;

				// The current file name is in cells[0] for grid 1 and in cells[2] for grid 2,
				// matching the columns SaveData reads.
				if (sender == msGrid1) dlg.FileName = MsGridUtils.GetValue(selRow.cells[0]); 
				else                dlg.FileName = MsGridUtils.GetValue(selRow.cells[2]); 
				dlg.InitialDirectory  = initDir;
				dlg.RestoreDirectory  = true;

				answer = dlg.ShowDialog();
				// FileName is read before Dispose.
				string newFileName  = dlg.FileName;
				dlg.Dispose();
				if (answer != DialogResult.OK) return;

				// Only the bare name is kept, so the file must sit in initDir. That is why files
				// from other folders are copied there.
				string fileName     = Path.GetFileName(newFileName);
				string srcPath      = Path.GetDirectoryName(newFileName);

				// This is an exact string compare. With initDir "C:\Dev\Sym", choosing
				// "C:\Dev\Sym\a.png" skips the copy, while "D:\x\a.png" is copied to
				// "C:\Dev\Sym\a.png". A difference only in letter case also counts as another
				// folder.
				if (srcPath != initDir)
				{
                    try
                    {
                        string dstName = initDir + @"\" + fileName;
                        // Overwrites an existing file of the same name. On an IOException the
                        // error is shown and the grid and config keep their file.
                        File.Copy(newFileName, dstName, true);
                    }
                    catch (IOException ex)
                    {
                        // Returning here leaves the cell and config unchanged.
                        MessageBox.Show(LangUtils.Translate("ModbusPro.KopierFehler", newFileName, initDir, ex.Message), title);
                        return;
                    }
                }

				// Config takes this value only in SaveData, except for the device description
				// handled below.
				if (sender == msGrid1) MsGridUtils.SetValue(selRow.cells[0], fileName);
				else                MsGridUtils.SetValue(selRow.cells[2], fileName);

				// This compare ignores case, so choosing "hw01.XML" while XmlFile is "HW01.xml"
				// does not reload. The ToLower call needs config.XmlFile to be non-null.
				if (prop.Name == "ModbusPro.Geraetebeschreibung")
				{
					if (fileName.ToLower() != config.XmlFile.ToLower())
					{
						config.XmlFile = fileName;
						config.m_bModified = true;
						// The caches must be cleared before UpdateGrid2. Otherwise its lazy fetch
						// would keep showing the properties of the previous device file.
						pTooltip = pGeraetInfo = pAusfallSymbol = pWarnSymbol = pPauseSymbol = null;
						config.Geraet.Load(initDir + @"\" + fileName);
						UpdateGrid2();
					}
				}
            }
        }

		/// <summary>
		/// Grid-2 searches start only from cells[2], the file column. The hit test runs here and
		/// again inside SearchResourceFile.
		/// </summary>
		private void msGrid2_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            int iRowIndex = -1;
            int iColIndex = -1;
            MsGridUtils.GetRowCellIndex(msGrid2, e, out iRowIndex, out iColIndex);
            if (iColIndex != 2) return;
            SearchResourceFile(sender, e);
		}

		/// <summary>
		/// A single click on grid 2 needs both the file column and the right button.
		/// </summary>
		private void msGrid2_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            int iRowIndex = -1;
            int iColIndex = -1;
            MsGridUtils.GetRowCellIndex(msGrid2, e, out iRowIndex, out iColIndex);
            if (iColIndex != 2) return;
            if (e.Button != MouseButtons.Right) return;
            SearchResourceFile(sender, e);
		}

		private void msGrid2_beginCellEdit(object sender, CancelEventArgs e)
		{
		}

		private void msGrid2_endCellEdit(object sender, CancelEventArgs e)
		{
		}

		#region Windows Form Designer generated code

		private System.Windows.Forms.Button m_ctrlCancelButton;
		private System.Windows.Forms.Button m_ctrlOKButton;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private CMSGrid msGrid1;
		private CMSGrid msGrid2;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Releases the designer components container and then lets the base form dispose its
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the two tabs, the grids and the buttons. The texts set here are replaced in Load
		/// by translated captions. Both buttons carry a DialogResult, so ShowDialog returns OK or
		/// Cancel, and only the OK Click handler calls SaveData.
		/// </summary>
		private void InitializeComponent()
		{
			CNotifyList<CGridColumnHeader> cNotifyList1 = new CNotifyList<CGridColumnHeader>();
			CMSGridState cmsGridState1 = new CMSGridState();
			CNotifyList<CGridRow> cNotifyList2 = new CNotifyList<CGridRow>();
			CNotifyList<int> cNotifyList3 = new CNotifyList<int>();
			CNotifyList<CGridRow> cNotifyList4 = new CNotifyList<CGridRow>();
			CNotifyList<CGridColumnHeader> cNotifyList5 = new CNotifyList<CGridColumnHeader>();
			CMSGridState cmsGridState2 = new CMSGridState();
			CNotifyList<CGridRow> cNotifyList6 = new CNotifyList<CGridRow>();
			CNotifyList<int> cNotifyList7 = new CNotifyList<int>();
			CNotifyList<CGridRow> cNotifyList8 = new CNotifyList<CGridRow>();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormModbusProDetail));
			this.m_ctrlCancelButton = new System.Windows.Forms.Button();
			this.m_ctrlOKButton = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.msGrid1 = new CMSGrid();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.msGrid2 = new CMSGrid();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_ctrlCancelButton
			// 
			this.m_ctrlCancelButton.AccessibleName = "btnCancel1";
			this.m_ctrlCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_ctrlCancelButton.Location = new System.Drawing.Point(602, 363);
			this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
			this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 23);
			this.m_ctrlCancelButton.TabIndex = 8;
			this.m_ctrlCancelButton.Text = "Abbrechen";
			this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
			// 
			// m_ctrlOKButton
			// 
			this.m_ctrlOKButton.AccessibleName = "btnOK1";
			this.m_ctrlOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_ctrlOKButton.Location = new System.Drawing.Point(505, 363);
			this.m_ctrlOKButton.Name = "m_ctrlOKButton";
			this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 23);
			this.m_ctrlOKButton.TabIndex = 7;
			this.m_ctrlOKButton.Text = "OK";
			this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(12, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(749, 348);
			this.tabControl1.TabIndex = 9;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.msGrid1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(741, 322);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Allgemeine Einstellungen";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// msGrid1
			// 
			this.msGrid1.alternateRowBackColor = System.Drawing.Color.FromArgb(225, 225, 255);
			this.msGrid1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.msGrid1.columnHeaderHeight = 22;
			this.msGrid1.columnHeaders = cNotifyList1;
			this.msGrid1.drawBorder = true;
			this.msGrid1.focusedCellPosition = new System.Drawing.Point(-1, -1);
			this.msGrid1.gridState = cmsGridState1;
			this.msGrid1.highlightColor = System.Drawing.SystemColors.Highlight;
			this.msGrid1.highlightTextColor = System.Drawing.SystemColors.HighlightText;
			this.msGrid1.Location = new System.Drawing.Point(6, 6);
			this.msGrid1.multiselect = false;
			this.msGrid1.Name = "msGrid1";
			this.msGrid1.rowBackColor = System.Drawing.Color.LightYellow;
			this.msGrid1.rowHeadersWidth = 30;
			this.msGrid1.rowHeight = 22;
			this.msGrid1.rows = cNotifyList2;
			this.msGrid1.selectedRow = null;
			this.msGrid1.selectedRowIndex = -1;
			this.msGrid1.selectedRowIndexes = cNotifyList3;
			this.msGrid1.selectedRows = cNotifyList4;
			this.msGrid1.Size = new System.Drawing.Size(729, 310);
			this.msGrid1.TabIndex = 7;
			this.msGrid1.Text = "msGrid11";
			this.msGrid1.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
			this.msGrid1.toolTip = null;
			this.msGrid1.toolTipText = "";
			this.msGrid1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.msGrid1_MouseDoubleClick);
			this.msGrid1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid1_MouseClick);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.msGrid2);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(741, 322);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Einstellungen in HWxxx.XML";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// msGrid2
			// 
			this.msGrid2.alternateRowBackColor = System.Drawing.Color.FromArgb(225, 225, 255);
			this.msGrid2.BackColor = System.Drawing.SystemColors.ControlDark;
			this.msGrid2.columnHeaderHeight = 22;
			this.msGrid2.columnHeaders = cNotifyList5;
			this.msGrid2.drawBorder = true;
			this.msGrid2.focusedCellPosition = new System.Drawing.Point(-1, -1);
			this.msGrid2.gridState = cmsGridState2;
			this.msGrid2.highlightColor = System.Drawing.SystemColors.Highlight;
			this.msGrid2.highlightTextColor = System.Drawing.SystemColors.HighlightText;
			this.msGrid2.Location = new System.Drawing.Point(6, 6);
			this.msGrid2.multiselect = false;
			this.msGrid2.Name = "msGrid2";
			this.msGrid2.rowBackColor = System.Drawing.Color.LightYellow;
			this.msGrid2.rowHeadersWidth = 30;
			this.msGrid2.rowHeight = 22;
			this.msGrid2.rows = cNotifyList6;
			this.msGrid2.selectedRow = null;
			this.msGrid2.selectedRowIndex = -1;
			this.msGrid2.selectedRowIndexes = cNotifyList7;
			this.msGrid2.selectedRows = cNotifyList8;
			this.msGrid2.Size = new System.Drawing.Size(729, 310);
			this.msGrid2.TabIndex = 8;
			this.msGrid2.Text = "msGrid11";
			this.msGrid2.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
			this.msGrid2.toolTip = null;
			this.msGrid2.toolTipText = "";
			this.msGrid2.endCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid2_endCellEdit);
			this.msGrid2.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.msGrid2_MouseDoubleClick);
			this.msGrid2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid2_MouseClick);
			this.msGrid2.beginCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid2_beginCellEdit);
			// 
			// FormModbusProDetail
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(773, 389);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.m_ctrlCancelButton);
			this.Controls.Add(this.m_ctrlOKButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormModbusProDetail";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "FormModbusProDetail";
			this.Load += new System.EventHandler(this.FormModbusProDetail_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
